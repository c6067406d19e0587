/*
 * Builds the lock screen: a clock text, a prompt text given a CanvasGroup, and a 1000 by 100 track
 * holding a 100 by 100 knob with an Animator. A separate Swipe object carries the "unlock" clip on
 * its own AudioSource and is handed the knob and the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lock screen, the first scene: a knob to swipe along its track, with the prompt above it.
/// </summary>
public static class LockScreenScene
{
    public static void Build()
    {
        Transform canvas = global::Build.UI("Canvas", null, typeof(Canvas)).transform;
        global::Build.Text("Clock", canvas, "7:30");
        Text prompt = global::Build.Text("SwipePrompt", canvas, "Swipe to unlock");
        prompt.gameObject.AddComponent<CanvasGroup>();

        GameObject track = global::Build.UI("SwipeTrack", canvas, typeof(Image));
        ((RectTransform)track.transform).sizeDelta = new Vector2(1000, 100);
        GameObject knob = global::Build.UI("SwipeButton", track.transform, typeof(Image), typeof(Animator));
        RectTransform knobRect = (RectTransform)knob.transform;
        knobRect.sizeDelta = new Vector2(100, 100);
        // The knob is placed 50 units from its anchor, which is half of its own 100 width.
        knobRect.anchoredPosition = new Vector2(50, 0);

        GameObject swipeObject = new GameObject("Swipe", typeof(AudioSource));
        swipeObject.GetComponent<AudioSource>().clip = global::Build.Clip("unlock");
        Swipe swipe = swipeObject.AddComponent<Swipe>();
        swipe.swipeButton = knob;
        swipe.swipePromptText = prompt;
    }
}
