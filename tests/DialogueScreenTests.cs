using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;
using Yarn.Unity.Golden;

/// <summary>
/// The dialogue screen playing the prologue, and the rules its lines and commands rest on.
/// </summary>
public class DialogueScreenTests
{
    /// <summary>
    /// The ?. gives null instead of throwing when no Text is found, which is what the Assert.Null
    /// checks on LineText rely on.
    /// </summary>
    static string Shown(string name) => Program.FindActive<Text>(name)?.text;

    static bool Active(string name) => GameObject.Find(name) != null;

    static SpriteRenderer Sprite(string name) => Program.FindActive<SpriteRenderer>(name);

    /// <summary>
    /// Collects the text of every Text with that name, so the text log's name and text columns come
    /// back as parallel lists.
    /// </summary>
    static List<string> Logged(string part) => Program.ActiveComponents<Text>().FindAll(t => t.name == part).ConvertAll(t => t.text);

    static string Variable(string name) => Game.current.variables.Find(v => v.name == name).value;

    /// <summary>Plays the prologue up to its line number, naming the player Sam.</summary>
    static void ToLine(int line)
    {
        Fresh.Start();
        Program.Execute("scene VNScreen");
        // ToLine(1) stops with the first line still typing, before any tap.
        if (line == 1) return;
        Program.Execute("tap");
        Program.Execute("type Sam");
        Program.Execute("click ConfirmButton");
        // Each further tap moves one line: ToLine(6) taps four times (i = 2 to 5) after
        // confirming.
        for (int i = 2; i < line; i++) Program.Execute("tap");
    }

    static void QuickTap()
    {
        // A press and a release one frame apart, so the tap lands while a line is still typing,
        // where a single frame counts.
        Player.Press(new Vector3(540, 960, 0));
        Player.Step();
        Player.Release();
        Player.Step();
    }

    [Fact]
    public void LinesTypeTheTextAndShowTheSpeaker()
    {
        Fresh.Start();
        SceneManager.LoadScene("VNScreen");
        Player.Step(10);
        // Ten frames have typed the first ten characters but not yet the whole line.
        Assert.Equal("Your alarm", Shown("LineText").Substring(0, 10));
        Assert.NotEqual("Your alarm rings. It is the first day of school.", Shown("LineText"));
        Assert.False(Active("ContinueIcon"));

        // A tap during typing completes the line rather than moving to the next one.
        QuickTap();
        Assert.Equal("Your alarm rings. It is the first day of school.", Shown("LineText"));
        Assert.Equal("", Shown("CharacterName"));
        // The continue icon moves over frames, so its height ten frames later differs.
        float y = GameObject.Find("ContinueIcon").transform.position.y;
        Player.Step(10);
        Assert.NotEqual(y, GameObject.Find("ContinueIcon").transform.position.y);

        ToLine(6);
        Assert.Equal("Kai", Shown("CharacterName"));
        Assert.Equal("Kai_happy", Sprite("Kai").sprite.name);
        // -1.5 and 1.5 are the left and right places, matching the left and R speaker parts in
        // SpeakerPartsGiveNamePositionAndPose.
        Assert.Equal(-1.5f, Sprite("Kai").transform.position.x);
        Program.Execute("tap");
        Program.Execute("tap");
        Assert.Equal("Stranger", Shown("CharacterName"));
        Assert.Equal(1.5f, Sprite("Mia").transform.position.x);
        Program.Execute("tap");
        Program.Execute("tap");
        Assert.Equal("Mia", Shown("CharacterName"));
        Assert.Null(Sprite("Kai"));
        Program.Execute("tap");
        Assert.Equal("The bell rings loudly.", Shown("LineText"));
        Assert.Equal("", Shown("CharacterName"));
    }

    [Fact]
    public void GlossaryWordIsHighlightedAndOpensFromItsButton()
    {
        ToLine(10);
        // A glossary word is shown wrapped in bold and colour tags.
        Assert.Equal("I'm Mia. We study <b><color=#FABF2D>cells</color></b>.", Shown("LineText"));

        Program.Execute("click DictionaryButton");
        Assert.Equal("cells", Shown("Word"));
        Assert.Equal("noun", Shown("PartOfSpeech"));
        Assert.Equal("the smallest units of life", Shown("Definition"));

        // The first tap only closes the dictionary; the line stays until the next tap.
        Program.Execute("tap");
        Assert.False(Active("Dictionary"));
        Assert.StartsWith("I'm Mia.", Shown("LineText"));
        Program.Execute("tap");
        Assert.Equal("The bell rings loudly.", Shown("LineText"));
        Assert.False(Active("DictionaryButton"));
    }

    [Fact]
    public void NamePromptHoldsTheLinesUntilANameIsConfirmed()
    {
        ToLine(1);
        Program.Execute("tap");
        // Confirming with no name typed leaves the prompt open, and the following tap does not
        // move the story on.
        Program.Execute("click ConfirmButton");
        Program.Execute("tap");
        Assert.True(Active("ConfirmButton"));
        // Null, not empty: no active LineText is found while the prompt is up.
        Assert.Null(Shown("LineText"));

        Program.Execute("type Sam");
        Program.Execute("click ConfirmButton");
        Assert.False(Active("ConfirmButton"));
        Assert.Equal("Sam", Shown("CharacterName"));
        Assert.Equal("I'm Sam. Time to get up.", Shown("LineText"));
        Assert.Equal("Sam", Variable("$MC"));
    }

    [Fact]
    public void MessageLinesTypeIntoPhoneBubbles()
    {
        ToLine(3);
        Assert.Equal("Mom", Shown("MessageName"));
        Assert.Equal("Good luck today, Sam!", Shown("MessageText"));
        // The dialogue box is hidden while the phone shows messages.
        Assert.False(Active("DialogueContainer"));
        Program.Execute("tap");
        Assert.Equal("Sam", Shown("MCMessageName"));
        Program.Execute("tap");
        // FindLast reads the newest bubble carrying a MessageName.
        Assert.Equal("You", Program.ActiveComponents<Text>().FindLast(t => t.name == "MessageName").text);

        Program.Execute("tap");
        Assert.False(Active("Phone"));
        // The closed phone is reached through the Canvas transform, whose Find also returns
        // inactive children; its Messages must have been emptied.
        Assert.Equal(0, GameObject.Find("Canvas").transform.Find("Phone").Find("Messages").childCount);
        Assert.Equal("Kai", Shown("CharacterName"));
    }

    [Fact]
    public void PickingAnOptionLogsItAndJumps()
    {
        ToLine(14);
        Assert.True(Active("Option 1"));
        Assert.True(Active("Option 2"));
        // This choice offers two options, so no third button is shown.
        Assert.False(Active("Option 3"));

        Program.Execute("click Option 2");
        Assert.False(Active("Option 1"));
        Assert.Equal("Good choice. This way.", Shown("LineText"));
        Transform log = GameObject.Find("Canvas").GetComponent<GoldenDialogueUI>().textLog.transform;
        // The line after the choice is the last log entry, so the picked option is the one before
        // it.
        Assert.Equal("Walk with Mia", log.GetChild(log.childCount - 2).Find("LogEntryText").GetComponent<Text>().text);
    }

    [Fact]
    public void CommandsChangeTheScene()
    {
        ToLine(6);
        Assert.Equal("school", Sprite("Background").sprite.name);
        Assert.Equal("school", Program.FindActive<AudioSource>("Audio Source_BGM").clip.name);
        Program.Execute("tap");
        Assert.Equal("Kai_sad", Sprite("Kai").sprite.name);
        // A command moved Kai from the left place to the centre.
        Assert.Equal(0f, Sprite("Kai").transform.position.x);
        Program.Execute("tap");
        // The speaker who is not talking is dimmed to 94/255 in red, while Mia, who speaks, stays
        // at 1.
        Assert.Equal(94 / 255f, Sprite("Kai").color.r);
        Assert.Equal(1f, Sprite("Mia").color.r);
        Program.Execute("tap");
        Assert.Equal(94 / 255f, Sprite("Mia").color.r);
        Program.Execute("tap");
        Assert.Null(Sprite("Kai"));

        Transform camera = GameObject.Find("Main Camera").transform;
        QuickTap();
        Player.Step(10);
        // The camera shakes after this line and is back at (0, 0, -10) within a second.
        Assert.NotEqual(new Vector3(0, 0, -10), camera.position);
        Player.StepSeconds(1);
        Assert.Equal(new Vector3(0, 0, -10), camera.position);

        Program.Execute("tap");
        Assert.Equal("Mia", Shown("CharacterName"));
        Program.Execute("tap");
        Assert.Null(Sprite("Mia"));
        // The end of this stretch also stops the music.
        Assert.False(Program.FindActive<AudioSource>("Audio Source_BGM").isPlaying);
    }

    [Fact]
    public void TheLatestOfTwoPlayCommandsMadeDuringAFadePlays()
    {
        ToLine(1);
        SoundHandler sound = GameObject.Find("SoundSystem").GetComponent<SoundHandler>();
        AudioSource music = Program.FindActive<AudioSource>("Audio Source_BGM");
        sound.playMusic("school");
        sound.playMusic("morning");
        // Two seconds cover the fade, so only the later of the two requests is playing afterwards.
        Player.StepSeconds(2);
        Assert.Equal("morning", music.clip.name);

        sound.playMusic("school");
        sound.playMusic("rain");
        Player.StepSeconds(2);
        Assert.Equal("temp", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void FastForwardAdvancesWithoutTaps()
    {
        ToLine(2);
        Program.Execute("click FFButton");
        Assert.True(Active("PlayImage"));
        Program.Execute("wait 3");
        Assert.True(Active("Option 1"));

        // A second click turns fast-forward off again.
        Program.Execute("click FFButton");
        Assert.False(Active("PlayImage"));
    }

    [Fact]
    public void FastForwardTurnedOnMidLineFinishesThatLineFirst()
    {
        ToLine(6);
        QuickTap();
        Player.Step(5);
        Assert.StartsWith("Class", Shown("LineText"));
        // Invoked straight through onClick, so no tap or extra frames are spent that would finish
        // the line first.
        GameObject.Find("FFButton").GetComponent<Button>().onClick.Invoke();
        Player.Step(10);
        // Within ten frames the typed line finishes and fast-forward moves on to the next one.
        Assert.Equal("Kai, is this the new student?", Shown("LineText"));
    }

    [Fact]
    public void TextLogListsTheLinesAndBlocksInputWhileOpen()
    {
        ToLine(2);
        Program.Execute("click TextLogButton");
        // One entry for each line shown so far, with an empty name for narration.
        Assert.Equal(new[] { "", "Sam" }, Logged("LogEntryName"));
        Assert.Equal(new[] { "Your alarm rings. It is the first day of school.", "I'm Sam. Time to get up." }, Logged("LogEntryText"));
        // Two entries give a content height of 2 × 170 + 20 = 360.
        Assert.Equal(2 * 170 + 20, ((RectTransform)GameObject.Find("Content").transform).sizeDelta.y);

        Program.Execute("tap");
        Program.Execute("click CloseTextLogButton");
        Assert.False(Active("TextLog"));
        Assert.Equal("I'm Sam. Time to get up.", Shown("LineText"));
        Program.Execute("tap");
        Assert.Equal("Mom", Shown("MessageName"));
    }

    [Fact]
    public void TheFirstSceneHidesTheBackButtonAndItsEndOpensTheSchedule()
    {
        string saveFolder = Fresh.Start();
        Program.Execute("scene VNScreen");
        // The first scene, picked by default after Fresh.Start, hides the back button.
        Assert.False(Active("BackButton"));

        ToLine(14);
        Program.Execute("click Option 1");
        Assert.Equal("Great, follow me!", Shown("LineText"));
        Program.Execute("tap");
        // Option 1 reaches the end of the prologue, which loads ScheduleScreen, records the first
        // scene as visited and writes savedGames.xml.
        Assert.Equal("ScheduleScreen", Player.loadedScene);
        Assert.Contains(ApplicationModel.FIRST_SCENE, Game.current.visitedNodesVN);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Player.persistentDataPath, "savedGames.xml")));
    }

    [Fact]
    public void LaterScenesShowTheBackButton()
    {
        Fresh.Start();
        // Picking another scene before loading is what makes the back button appear.
        ApplicationModel.selectedScene = "Day1 Math";
        Program.Execute("scene VNScreen");
        Assert.True(Active("BackButton"));
    }

    /// <summary>The scene's dialogue UI with the runner held back, for lines given by the test.</summary>
    static GoldenDialogueUI Ui()
    {
        Fresh.Start();
        SceneManager.LoadScene("VNScreen");
        // Must be cleared before the first Step, when the runner's Start would otherwise begin
        // startNode.
        GameObject.Find("Canvas").GetComponent<DialogueRunner>().startAutomatically = false;
        Player.Step();
        return GameObject.Find("Canvas").GetComponent<GoldenDialogueUI>();
    }

    [Theory]
    [InlineData("Kai: \"Hi\"", "Kai_Nt", 0f)]
    [InlineData("Kai,left: \"Hi\"", "Kai_Nt", -1.5f)]
    [InlineData("Kai,sad: \"Hi\"", "Kai_sad", 0f)]
    [InlineData("Kai,R,happy: \"Hi\" ; a note", "Kai_happy", 1.5f)]
    public void SpeakerPartsGiveNamePositionAndPose(string line, string sprite, float x)
    {
        GoldenDialogueUI ui = Ui();
        // A line reads Name, then optional parts after commas, a colon, the quoted text and an
        // optional ; note that is dropped; with no pose the sprite is Kai_Nt and with no position
        // x is 0.
        ui.StartCoroutine(ui.RunLine(new Yarn.Line(line)));
        Player.StepSeconds(1);

        Assert.Equal("Kai", Shown("CharacterName"));
        Assert.Equal("Hi", Shown("LineText"));
        Assert.Equal(sprite, Sprite("Kai").sprite.name);
        Assert.Equal(x, Sprite("Kai").transform.position.x);
    }

    [Fact]
    public void ALineWithoutASpeakerShowsBlankAndWaits()
    {
        GoldenDialogueUI ui = Ui();
        ui.StartCoroutine(ui.RunLine(new Yarn.Line("The bell rings.")));
        Player.StepSeconds(1);

        // A line not written as speaker plus quoted text types nothing, yet still waits with the
        // continue icon.
        Assert.Equal("", Shown("LineText"));
        Assert.True(Active("ContinueIcon"));
    }

    [Theory]
    [InlineData("Empty: \"[$MC] waves\"", "Sam waves")]
    [InlineData("Empty: \"[$nobody] waves\"", "$nobody waves")]
    public void BracketedVariablesAreReplacedByTheirValues(string line, string shown)
    {
        GoldenDialogueUI ui = Ui();
        ui.GetComponent<GoldenVariableStorage>().SetValue("$MC", new Yarn.Value("Sam"));
        ui.StartCoroutine(ui.RunLine(new Yarn.Line(line)));
        Player.StepSeconds(1);

        Assert.Equal(shown, Shown("LineText"));
    }

    [Fact]
    public void GlossaryWordIsTypedInsideItsTags()
    {
        GoldenDialogueUI ui = Ui();
        ui.StartCoroutine(ui.RunLine(new Yarn.Line("Mia: \"A {cell|noun|unit of life}.\"")));
        var typed = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            typed.Add(Shown("LineText"));
            Player.Step();
        }

        // One character is typed each frame and the glossary tags are kept around the typed part,
        // so the markup is whole on every frame; the first sample already shows A.
        Assert.Equal(new[] { "A", "A ", "A <b><color=#FABF2D>c</color></b>", "A <b><color=#FABF2D>ce</color></b>",
            "A <b><color=#FABF2D>cel</color></b>", "A <b><color=#FABF2D>cell</color></b>", "A <b><color=#FABF2D>cell</color></b>." },
            typed.GetRange(0, 7));
        // The dictionary is filled with the glossary word while the line types.
        Assert.Equal("cell", ui.vnDictionary.wordText.text);
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(3, 3)]
    public void UpdateDayOnlyMovesTheDayForward(int dayBefore, int dayAfter)
    {
        Fresh.Start();
        ApplicationModel.selectedScene = "Day1 Math";
        ApplicationModel.CURRENT_DAY = dayBefore;
        Program.Execute("scene VNScreen");
        Program.Execute("tap");
        Program.Execute("tap");

        Assert.Equal(dayAfter, ApplicationModel.CURRENT_DAY);
        Assert.Equal(dayAfter.ToString(), Variable("$day"));
    }
}
