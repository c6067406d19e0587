// Stand-in for Unity's engine (not on this machine): assets and components as plain stored values.
// Nothing is drawn or heard; the host reads these values to print the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public bool LoadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    /// <summary>
    /// Clips never end by themselves: isPlaying stays true from Play until Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void PlayDelayed(float delay) => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    /// <summary>
    /// No animation runs; the triggers set are kept for the host to show.
    /// </summary>
    public class Animator : Behaviour
    {
        internal List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    /// <summary>
    /// Set by the host through Player.Press, Move and Release.
    /// </summary>
    public static class Input
    {
        internal static bool down;
        internal static bool held;
        internal static bool up;
        internal static List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform => Player.platform;

        public static string persistentDataPath => Player.persistentDataPath;

        public static void OpenURL(string url)
        {
            Player.openedURL = url;
        }
    }

    public static class Screen
    {
        public static int height => Player.screenHeight;
    }

    /// <summary>
    /// Appends to Player.log in persistentDataPath, as Unity's player does, so the console stays the
    /// screen's.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Player.Log(message);
        }
    }

    public class MissingReferenceException : Exception
    {
    }

    public class UnassignedReferenceException : Exception
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }
}
