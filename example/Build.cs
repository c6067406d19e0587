using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helpers the scene builders use to make objects as Unity's scene files would hold them. Sprites
/// and clips are blank placeholders known by name only.
/// </summary>
public static class Build
{
    /// <summary>A UI object (with a RectTransform) under the parent.</summary>
    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        var go = new GameObject(name, types);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A world object (a plain Transform) under the parent.</summary>
    public static GameObject World(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A Button with an Image and a child Text holding its label.</summary>
    public static Button Button(string name, Transform parent, string label, UnityAction onClick)
    {
        Button button = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        Text(name + " Text", button.transform, label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>The shared click source that Clicking looks up by name.</summary>
    public static AudioSource ClickSource()
    {
        return new GameObject("Audio Source_Clicks", typeof(AudioSource)).GetComponent<AudioSource>();
    }

    /// <summary>A story or schedule file from Data/ beside the program.</summary>
    public static TextAsset Data(string fileName)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", fileName)));
    }

    public static GameObject Prefab(GameObject go)
    {
        return Player.MakePrefab(go);
    }
}
