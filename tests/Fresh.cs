using System.IO;

/// <summary>
/// Starts a test as a new player would: a new save folder, the story state at its start and the
/// host's first scene loaded.
/// </summary>
public static class Fresh
{
    public static string Start()
    {
        string saveFolder = Path.Combine(Path.GetTempPath(), "golden-tests", Path.GetRandomFileName());
        ApplicationModel.selectedScene = ApplicationModel.FIRST_SCENE;
        ApplicationModel.CURRENT_DAY = 1;
        Game.current = new Game();
        Program.Start(saveFolder);
        return saveFolder;
    }
}
