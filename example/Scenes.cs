using UnityEngine;

/// <summary>
/// The scenes of the game, as Unity's build settings list them; the lock screen comes first.
/// </summary>
public static class Scenes
{
    public const string First = "LockScreen";

    public static void Register()
    {
        Player.RegisterScene(First, LockScreenScene.Build);
        Player.RegisterScene("Start", StartScene.Build);
        Player.RegisterScene("Library", LibraryScene.Build);
        Player.RegisterScene("VNScreen", VNScreenScene.Build);
        Player.RegisterScene("ScheduleScreen", ScheduleScene.Build);
        Player.RegisterScene("SocialNetwork", SocialNetworkScene.Build);
        Player.RegisterScene("Scene1", ChoiceScenes.BuildScene1);
        Player.RegisterScene("Scene2", ChoiceScenes.BuildScene2);
    }
}
