// Stand-in for Unity's UI, events, scene management and event system (not on this machine): plain
// stored values, no drawing or layout.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition = 1;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minHeight;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// Scenes are the host's builders, registered with Player.RegisterScene.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.LoadScene(sceneName);

        /// <summary>
        /// Unity returns an AsyncOperation here; this stub returns nothing.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Player.pendingScene = sceneName;

        /// <summary>
        /// The mode is ignored, so Additive does the same as Single here, while Unity keeps the
        /// open scenes loaded for Additive.
        /// </summary>
        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode) => Player.pendingScene = sceneName;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
