/*
 * Builds the dialogue screen: a camera with a CameraShaker, a background with two sprites, a
 * container of characters, the sound objects, and one Canvas that carries the variable storage,
 * GoldenDialogueUI and DialogueRunner together. The UI is given every panel it drives: the
 * dialogue panel, options, header buttons, glossary, phone, text log and the name prompt prefab.
 * Several of these are built hidden. The runner reads Story.yarn.txt and starts automatically at
 * ApplicationModel.selectedScene. That value is read while the scene is built, so it has to be set
 * before VNScreen loads.
 */
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using Yarn.Unity.Golden;

/// <summary>
/// "VNScreen", the dialogue screen: the DialogueRunner plays ApplicationModel.selectedScene from
/// Story.yarn.txt through GoldenDialogueUI, over the background and the characters.
/// </summary>
public static class VNScreenScene
{
    public static void Build()
    {
        GameObject camera = new GameObject("Main Camera", typeof(CameraShaker));
        // At z -10 the camera sits in front of sprites at z 0 and looks along +z toward them.
        camera.transform.position = new Vector3(0, 0, -10);

        Background background = new GameObject("Background", typeof(SpriteRenderer), typeof(Background)).GetComponent<Background>();
        background.backgroundSprites = new[] { BackgroundSprite("bedroom"), BackgroundSprite("school") };
        // The renderer starts on the first entry, so "bedroom" is shown at first.
        background.GetComponent<SpriteRenderer>().sprite = background.backgroundSprites[0].image;

        Transform characters = new GameObject("Characters").transform;
        // Both characters go under one container, which the UI receives as characterContainer.
        AddCharacter("Kai", characters);
        AddCharacter("Mia", characters);

        // The sound handler's list holds two clips. The BGM source and the shared click source are
        // separate root objects.
        new GameObject("SoundSystem", typeof(SoundHandler)).GetComponent<SoundHandler>().audioList = new[] { global::Build.Clip("morning"), global::Build.Clip("school") };
        new GameObject("Audio Source_BGM", typeof(AudioSource));
        global::Build.ClickSource();

        // The storage, UI and runner share the Canvas object, so GetComponent on it finds each of
        // them.
        GameObject canvas = global::Build.UI("Canvas", null, typeof(Canvas), typeof(GoldenVariableStorage), typeof(GoldenDialogueUI), typeof(DialogueRunner));
        GoldenDialogueUI ui = canvas.GetComponent<GoldenDialogueUI>();
        ui.camerashaker = camera.GetComponent<CameraShaker>();
        ui.characterContainer = characters.gameObject;

        ui.blackUnderlay = global::Build.UI("BlackUnderlay", canvas.transform, typeof(Image));
        ui.dialogueContainer = global::Build.UI("DialogueContainer", canvas.transform);
        ui.dialoguePanel = global::Build.UI("DialoguePanel", ui.dialogueContainer.transform, typeof(Image));
        ((RectTransform)ui.dialoguePanel.transform).sizeDelta = new Vector2(1000, 400);
        ui.characterNameText = global::Build.Text("CharacterName", ui.dialoguePanel.transform);
        ui.lineText = global::Build.Text("LineText", ui.dialoguePanel.transform);
        ui.continueIcon = global::Build.UI("ContinueIcon", ui.dialoguePanel.transform, typeof(Image), typeof(ContinueIconManager)).GetComponent<ContinueIconManager>();

        // Indices 0 to 2 are written out as literals, so no loop variable is captured.
        ui.optionButtons = new System.Collections.Generic.List<Button>
        {
            global::Build.Button("Option 1", canvas.transform, "", () => ui.SetOption(0)),
            global::Build.Button("Option 2", canvas.transform, "", () => ui.SetOption(1)),
            global::Build.Button("Option 3", canvas.transform, "", () => ui.SetOption(2))
        };

        // The 1080-wide header holds the back, fast-forward, glossary and log buttons.
        GameObject header = global::Build.UI("Header", canvas.transform, typeof(Image));
        ((RectTransform)header.transform).sizeDelta = new Vector2(1080, 200);
        ui.backButton = global::Build.Button("BackButton", header.transform, "<", null).gameObject;
        ui.backButton.AddComponent<BackButtonAnimator>();
        ui.FFButton = global::Build.Button("FFButton", header.transform, ">>", ui.ToggleFastFoward).gameObject;
        // Sits inside FFButton and starts hidden.
        GameObject playImage = global::Build.UI("PlayImage", ui.FFButton.transform, typeof(Image));
        playImage.GetComponent<Image>().sprite = global::Build.Sprite("fastforward");
        playImage.SetActive(false);

        // The glossary panel and its header button both start hidden.
        ui.vnDictionary = global::Build.UI("Dictionary", canvas.transform, typeof(Image), typeof(Dictionary)).GetComponent<Dictionary>();
        ui.vnDictionary.wordText = global::Build.Text("Word", ui.vnDictionary.transform);
        ui.vnDictionary.partOfSpeechText = global::Build.Text("PartOfSpeech", ui.vnDictionary.transform);
        ui.vnDictionary.definitionText = global::Build.Text("Definition", ui.vnDictionary.transform);
        ui.vnDictionary.gameObject.SetActive(false);
        ui.DictionaryButton = global::Build.Button("DictionaryButton", header.transform, "Glossary", ui.vnDictionary.ToggleDictionary).gameObject;
        ui.DictionaryButton.SetActive(false);

        // The phone object also serves as phoneContainer. Its two bubble prefabs are each an Image
        // with a name and a text child, and they differ only in name.
        ui.currentPhone = global::Build.UI("Phone", canvas.transform, typeof(Image), typeof(Phone)).GetComponent<Phone>();
        ui.phoneContainer = ui.currentPhone.gameObject;
        ui.currentPhone.messageList = global::Build.UI("Messages", ui.currentPhone.transform).transform;
        ui.currentPhone.messagePrefab = Entry("Message", typeof(Image));
        ui.currentPhone.mcMessagePrefab = Entry("MCMessage", typeof(Image));
        ui.currentPhone.gameObject.SetActive(false);

        // The log button lives on the header so it can be reached while the log panel is hidden.
        // The close script is given the log manager, the panel to close, and the canvas.
        GameObject textLog = global::Build.UI("TextLog", canvas.transform, typeof(Image), typeof(TextLogCloseScript));
        TextLogCloseScript closeScript = textLog.GetComponent<TextLogCloseScript>();
        global::Build.Button("TextLogButton", header.transform, "Log", closeScript.OpenScreen);
        global::Build.Button("CloseTextLogButton", textLog.transform, "Close", closeScript.CloseScreen);
        ui.scrollRect = global::Build.UI("ScrollView", textLog.transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        // The Content object is both the TextLogManager and the parent Transform for log entries.
        GameObject content = global::Build.UI("Content", ui.scrollRect.transform, typeof(TextLogManager), typeof(TextLogExpander));
        ui.textLog = content.GetComponent<TextLogManager>();
        ui.textLog.textLogParentName = content.transform;
        ui.textLog.textLogPrefab = Entry("LogEntry");
        closeScript.textLogManager = ui.textLog;
        closeScript.objectToClose = textLog;
        closeScript.disabledParent = textLog.transform;
        closeScript.textLogCanvas = canvas.transform;
        textLog.SetActive(false);

        ui.InputCanvas = global::Build.UI("InputCanvas", canvas.transform);
        ui.inputParentName = ui.InputCanvas.transform;
        // The name prompt is built parentless and becomes InputPrefab. Its field and its OK
        // button, which calls ConfirmName, are its children.
        GameObject prompt = global::Build.UI("NamePrompt", null, typeof(Image), typeof(InputFieldScript));
        InputFieldScript inputScript = prompt.GetComponent<InputFieldScript>();
        inputScript.inputField = global::Build.UI("NameField", prompt.transform, typeof(InputField)).GetComponent<InputField>();
        global::Build.Button("ConfirmButton", prompt.transform, "OK", inputScript.ConfirmName);
        ui.InputPrefab = global::Build.Prefab(prompt);

        DialogueRunner runner = canvas.GetComponent<DialogueRunner>();
        runner.sourceText = new[] { global::Build.Data("Story.yarn.txt") };
        runner.variableStorage = canvas.GetComponent<GoldenVariableStorage>();
        runner.dialogueUI = ui;
        runner.startNode = ApplicationModel.selectedScene;
        runner.startAutomatically = true;
    }

    /// <summary>
    /// Each entry uses the same name for itself and its sprite, e.g. "school".
    /// </summary>
    static Background.BackgroundSprite BackgroundSprite(string name)
    {
        return new Background.BackgroundSprite { name = name, image = global::Build.Sprite(name) };
    }

    /// <summary>A character with the sprites of its poses, "Nt" (neutral) among them.</summary>
    static void AddCharacter(string name, Transform container)
    {
        Character character = global::Build.World(name, container, typeof(SpriteRenderer), typeof(Character)).GetComponent<Character>();
        // Sprites are named after character and pose, so Kai gets Kai_Nt, Kai_happy and Kai_sad.
        // The array length of 3 matches the three poses.
        character.characterSprites = new Character.CharacterSprite[3];
        string[] poses = { "Nt", "happy", "sad" };
        for (int i = 0; i < poses.Length; i++)
        {
            character.characterSprites[i] = new Character.CharacterSprite { pose = poses[i], image = global::Build.Sprite(name + "_" + poses[i]) };
        }
    }

    /// <summary>A prefab holding a name Text and then a text Text, as log entries and phone bubbles do.</summary>
    static GameObject Entry(string name, params System.Type[] components)
    {
        // Children are created name first, then text: Entry("LogEntry") holds LogEntryName and
        // then LogEntryText.
        GameObject entry = global::Build.UI(name, null, components);
        global::Build.Text(name + "Name", entry.transform);
        global::Build.Text(name + "Text", entry.transform);
        return global::Build.Prefab(entry);
    }
}
