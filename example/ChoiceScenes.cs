/*
 * Builds two choice test scenes with one routine; only the dialogue file read from Data/ differs.
 * Each scene gets a DialogueManager set with playerTalking on, and two ChoiceButtons that hold a
 * reference to it and run ParseOption when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity.Golden;

/// <summary>
/// "Scene1" and "Scene2": a DialogueManager on a dialogue file and two ChoiceButtons.
/// </summary>
public static class ChoiceScenes
{
    public static void BuildScene1()
    {
        Build("Scene1.txt");
    }

    public static void BuildScene2()
    {
        Build("Scene2.txt");
    }

    /// <summary>
    /// This method is named Build, which hides the Build helper class inside ChoiceScenes, so every
    /// helper call has to spell it global::Build.
    /// </summary>
    static void Build(string dialogueFile)
    {
        DialogueManager box = new GameObject("DialogueManager", typeof(DialogueManager)).GetComponent<DialogueManager>();
        box.parser = new DialogueParser(global::Build.Data(dialogueFile));
        box.playerTalking = true;
        Transform canvas = global::Build.UI("Canvas", null, typeof(Canvas)).transform;
        Choice(box, canvas, "Choice 1", "Skip ahead", "line,2");
        Choice(box, canvas, "Choice 2", "Take the train", "scene,2");
    }

    /// <summary>
    /// The button is made with an empty label. SetText supplies the visible text, and the option
    /// string is stored as given for ParseOption to read on click.
    /// </summary>
    static void Choice(DialogueManager box, Transform canvas, string name, string text, string option)
    {
        Button button = global::Build.Button(name, canvas, "", null);
        ChoiceButton choice = button.gameObject.AddComponent<ChoiceButton>();
        choice.box = box;
        choice.SetText(text);
        choice.SetOption(option);
        button.onClick.AddListener(choice.ParseOption);
    }
}
