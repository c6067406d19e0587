using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Start", the home screen for a returning player: the link button opens the game's web page.
/// </summary>
public static class StartScene
{
    public const string Link = "https://www.example.com/";

    public static void Build()
    {
        Transform canvas = global::Build.UI("Canvas", null, typeof(Canvas)).transform;
        global::Build.ClickSource();
        global::Build.Text("Title", canvas, "Home");
        Button button = global::Build.Button("LinkButton", canvas, "Visit our website", null);
        linkButton link = button.gameObject.AddComponent<linkButton>();
        button.gameObject.AddComponent<Clicking>().audioClip = global::Build.Clip("click");
        button.onClick.AddListener(() => link.openBrowser(Link));
    }
}
