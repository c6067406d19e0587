/*
 * Runs the game as a console loop. Start resets the player and loads the lock screen. After that,
 * each typed line goes to Execute, which turns it into presses, clicks, typing or scene loads on
 * Player and then steps time. Screen then prints the result. Screen and FindActive both walk
 * ActiveComponents, so inactive objects are neither printed nor clickable. Player.openedURL is
 * shared between the two: Execute clears it and Screen reports it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: does Unity's part of starting the game. It builds the scenes, steps frames, takes
/// typed commands and prints what the screen shows.
/// </summary>
public static class Program
{
    public const float ScreenWidth = 1080;

    public static void Main(string[] args)
    {
        // The save folder is the first argument, or else a "save" folder beside the program.
        // Reading stops at end of input or at a line that trims to "quit".
        Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save"));
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Execute(line));
            Console.WriteLine(Screen());
        }
    }

    /// <summary>Starts the player on a save folder and loads the first scene.</summary>
    public static void Start(string dataPath)
    {
        // Reset runs first so nothing from an earlier run remains. The save path is set and the
        // scenes are registered before the first scene is loaded by name. One step runs before the
        // first screen is printed.
        Player.Reset();
        Directory.CreateDirectory(dataPath);
        Player.persistentDataPath = dataPath;
        Scenes.Register();
        SceneManager.LoadScene(Scenes.First);
        Player.Step();
    }

    /// <summary>
    /// Runs one typed command, then steps about a second of frames. Returns what went wrong, or "".
    /// </summary>
    public static string Execute(string command)
    {
        // Cleared here so that Screen reports only a URL opened by this command.
        Player.openedURL = null;
        // The command is split at the first space only, so "click Day 1" keeps "Day 1" as one
        // argument. An empty line gives an empty word and falls through to the help text.
        string[] words = command.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        // With ScreenWidth 1080 the centre x is 540. Taps and drags all use the centre's height.
        var centre = new Vector3(ScreenWidth / 2, Player.screenHeight / 2f, 0);
        switch (words[0])
        {
            case "tap":
                Player.Press(centre);
                Player.Step();
                Player.Release();
                Player.Step();
                break;
            case "drag":
                string[] xs = argument.Split(' ');
                // Both numbers are required and are parsed with the invariant culture, so a dot is
                // the decimal separator.
                float from = float.Parse(xs[0], CultureInfo.InvariantCulture);
                float to = float.Parse(xs[1], CultureInfo.InvariantCulture);
                Player.Press(new Vector3(from, centre.y, 0));
                Player.Step();
                // Five moves split the path evenly and end exactly on the target: "drag 100 600"
                // moves to 200, 300, 400, 500 and 600 before the release.
                for (int i = 1; i <= 5; i++)
                {
                    Player.Move(new Vector3(from + (to - from) * i / 5, centre.y, 0));
                    Player.Step();
                }
                Player.Release();
                Player.Step();
                break;
            case "click":
                Button button = FindActive<Button>(argument);
                if (button == null) return "No active button named " + argument;
                try
                {
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    // An exception from a listener is logged instead of thrown, so the loop goes
                    // on and the usual 1.1 second step still runs.
                    Debug.Log(e);
                }
                break;
            case "type":
                // Only the first InputField found gets the text. Nothing is confirmed or clicked
                // afterwards.
                InputField field = UnityEngine.Object.FindObjectOfType<InputField>();
                if (field == null) return "No input field";
                field.text = argument;
                break;
            case "scene":
                SceneManager.LoadScene(argument);
                break;
            case "wait":
                // Steps exactly the given seconds and returns early, which skips the extra 1.1
                // seconds the other commands get.
                Player.StepSeconds(float.Parse(argument, CultureInfo.InvariantCulture));
                return "";
            default:
                return "Commands: tap, drag X1 X2, click NAME, type TEXT, scene NAME, wait SECONDS, quit";
        }
        Player.StepSeconds(1.1f);
        return "";
    }

    /// <summary>The first active component of the type on an object with that name.</summary>
    public static T FindActive<T>(string name) where T : Component
    {
        // Names must match exactly. If several match, the first in hierarchy order wins, and null
        // means no active match.
        foreach (T component in ActiveComponents<T>())
        {
            if (component.name == name) return component;
        }
        return null;
    }

    /// <summary>Active components of the type in hierarchy order.</summary>
    public static List<T> ActiveComponents<T>()
    {
        var found = new List<T>();
        foreach (GameObject root in Player.SceneRoots)
        {
            // A root whose activeSelf is false is skipped entirely, and GetComponentsInChildren
            // also leaves out inactive children.
            if (root.activeSelf) found.AddRange(root.GetComponentsInChildren<T>());
        }
        return found;
    }

    /// <summary>
    /// The scene's name, the active texts, the sprites shown and where, the sounds playing, the
    /// animations triggered and a URL opened.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder("== " + Player.loadedScene + " ==\n");
        foreach (Text text in ActiveComponents<Text>())
        {
            // Empty texts are skipped. " (grey)" is added only when the colour equals Color.gray
            // exactly.
            if (text.text.Length == 0) continue;
            screen.Append(text.name + ": " + text.text + (text.color.Equals(Color.gray) ? " (grey)" : "") + "\n");
        }
        foreach (Button button in ActiveComponents<Button>())
        {
            screen.Append("[" + button.name + "] ");
        }
        // This newline ends the button row even when no button is active.
        screen.Append("\n");
        foreach (SpriteRenderer renderer in ActiveComponents<SpriteRenderer>())
        {
            if (renderer.sprite != null) screen.Append("sprite " + renderer.name + ": " + renderer.sprite.name + " at " + renderer.transform.position + "\n");
        }
        foreach (Image image in ActiveComponents<Image>())
        {
            if (image.sprite != null) screen.Append("image " + image.name + ": " + image.sprite.name + "\n");
        }
        foreach (AudioSource source in ActiveComponents<AudioSource>())
        {
            // A playing source without a clip is reported as "sound".
            if (source.isPlaying) screen.Append("playing " + source.name + ": " + (source.clip != null ? source.clip.name : "sound") + "\n");
        }
        foreach (Animator animator in ActiveComponents<Animator>())
        {
            IReadOnlyList<string> triggers = Player.Triggers(animator);
            // Only the last trigger Player recorded for the animator is shown.
            if (triggers.Count > 0) screen.Append("animation " + animator.name + ": " + triggers[triggers.Count - 1] + "\n");
        }
        if (Player.openedURL != null) screen.Append("opened " + Player.openedURL + "\n");
        return screen.ToString();
    }
}
