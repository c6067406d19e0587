/*
 * Tests the start flow: the lock screen swipe on desktop and Android, saved progress across a
 * restart, the link button, the library book panel, and the choice buttons of Scene1. Most tests
 * start fresh and drive the scenes with drag, tap, type and click commands through
 * Program.Execute. The lock screen tests set Player.platform first, so each input case runs for
 * both platforms.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity.Golden;

/// <summary>
/// The lock screen, the home screen, the library, the choice scenes and the saved progress.
/// </summary>
public class StartTests
{
    static RectTransform Knob() => (RectTransform)GameObject.Find("SwipeButton").transform;

    static float PromptAlpha() => GameObject.Find("SwipePrompt").GetComponent<CanvasGroup>().alpha;

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer)]
    [InlineData(RuntimePlatform.Android)]
    public void SwipeToTheEndUnlocksIntoTheFirstScene(RuntimePlatform platform)
    {
        Fresh.Start();
        Player.platform = platform;
        // Sets another scene first, so the test shows the unlock puts FIRST_SCENE back before
        // loading VNScreen.
        ApplicationModel.selectedScene = "ScheduleScreen";

        Program.Execute("drag 100 1000");

        Assert.Equal("VNScreen", Player.loadedScene);
        Assert.Equal(ApplicationModel.FIRST_SCENE, ApplicationModel.selectedScene);
    }

    [Theory]
    [InlineData(RuntimePlatform.LinuxPlayer)]
    [InlineData(RuntimePlatform.Android)]
    public void SwipeReleasedShortSnapsBackAndShowsThePrompt(RuntimePlatform platform)
    {
        Fresh.Start();
        Player.platform = platform;
        // Pressing at x 100 and moving to x 550 puts the knob at 500 and the prompt at half alpha.
        Player.Press(new Vector3(100, 960, 0));
        Player.Step();
        Player.Move(new Vector3(550, 960, 0));
        Player.Step();

        Assert.Equal(500, Knob().anchoredPosition.x);
        Assert.Equal(0.5f, PromptAlpha());

        // Two seconds after release, the knob is back at 50, the prompt is fully shown and the
        // lock screen is still loaded.
        Player.Release();
        Player.StepSeconds(2);

        Assert.Equal(50, Knob().anchoredPosition.x);
        Assert.Equal(1, PromptAlpha());
        Assert.Equal("LockScreen", Player.loadedScene);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        string saveFolder = Fresh.Start();
        Program.Execute("drag 100 1000");
        Program.Execute("tap");
        Program.Execute("tap");
        Program.Execute("type Sam");
        Program.Execute("click ConfirmButton");
        // Taps until the first option button appears, stopping after 30 taps.
        for (int i = 0; i < 30 && GameObject.Find("Option 1") == null; i++) Program.Execute("tap");
        Program.Execute("click Option 1");
        Program.Execute("tap");
        Assert.Equal("ScheduleScreen", Player.loadedScene);

        // A new Game started on the same save folder acts as a restart. Unlocking then loads
        // Start, because the saved progress already contains the first scene.
        Game.current = new Game();
        Program.Start(saveFolder);
        Program.Execute("drag 100 1000");

        Assert.Equal("Start", Player.loadedScene);
        Assert.Contains(ApplicationModel.FIRST_SCENE, Game.current.visitedNodesVN);
        Assert.Equal("Sam", Game.current.variables.Find(v => v.name == "$MC").value);
    }

    [Fact]
    public void LinkButtonOpensItsAddressWithTheClickSound()
    {
        Fresh.Start();
        Program.Execute("scene Start");

        Program.Execute("click LinkButton");

        // The link button opens StartScene.Link and plays the click clip on the shared click
        // source.
        Assert.Equal(StartScene.Link, Player.openedURL);
        AudioSource clicks = GameObject.Find("Audio Source_Clicks").GetComponent<AudioSource>();
        Assert.True(clicks.isPlaying);
        Assert.Equal("click", clicks.clip.name);
    }

    [Fact]
    public void BookShowsItsContentsAndClosingRestoresTheTitle()
    {
        Fresh.Start();
        Program.Execute("scene Library");

        Program.Execute("click Campus History");

        Assert.Equal("Campus History", GameObject.Find("BookTitle").GetComponent<Text>().text);
        Assert.StartsWith("The college", GameObject.Find("BookContent").GetComponentInChildren<Text>().text);
        // Opening a book fires ShowContents as the first trigger on the reading canvas. Closing it
        // restores the Library title.
        Assert.Equal("ShowContents", Player.Triggers(GameObject.Find("CanvasReading").GetComponent<Animator>())[0]);

        Program.Execute("click CloseBook");

        Assert.Equal("Library", GameObject.Find("BookTitle").GetComponent<Text>().text);
    }

    [Fact]
    public void ChoiceButtonsMoveTheLineOrLoadTheScene()
    {
        Fresh.Start();
        Program.Execute("scene Scene1");
        DialogueManager box = Object.FindObjectOfType<DialogueManager>();

        Program.Execute("click Choice 1");

        Assert.Equal(2, box.lineNum);
        Assert.False(box.playerTalking);
        Assert.Equal("Mom: Then have some breakfast before class.", box.parser.GetContent(2));
        Assert.Equal("", box.parser.GetContent(4));

        // Choice 2 loads Scene2 instead of moving the line.
        Program.Execute("click Choice 2");

        Assert.Equal("Scene2", Player.loadedScene);
    }
}
