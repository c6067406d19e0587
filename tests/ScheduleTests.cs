/*
 * Tests the schedule screen: which classes appear for a day, how a played class is shown, the
 * round trip from an entry through the visual novel screen and back, how schedule text files
 * become entries, and which clip the click source plays. Each scene test first calls Fresh.Start,
 * marks the first scene as finished and saves, then loads ScheduleScreen through Program.Execute
 * and checks the active components by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The schedule screen: today's classes, the day buttons, the entries' round trip through the
/// dialogue screen, the schedule files and the click sound.
/// </summary>
public class ScheduleTests
{
    const string Entry = "ScheduleButton(Clone)";

    /// <summary>
    /// Adds the nodes to the visual novel progress and saves, so the save matches Game.current
    /// before the next scene is loaded.
    /// </summary>
    static void Finished(params string[] nodes)
    {
        Game.current.visitedNodesVN.AddRange(nodes);
        SaveLoad.Save();
    }

    static Text Label(string name) => Program.FindActive<Text>(name);

    /// <summary>
    /// Both cases list only Math at 9:00 AM. When Day1 Math is already finished, its name turns
    /// gray and its icon changes from "class" to "history".
    /// </summary>
    [Theory]
    [InlineData(false, "class")]
    [InlineData(true, "history")]
    public void TodayListsTheClassesWhoseRequiredNodeIsFinished(bool played, string icon)
    {
        Fresh.Start();
        Finished(ApplicationModel.FIRST_SCENE);
        if (played) Finished("Day1 Math");

        Program.Execute("scene ScheduleScreen");

        Assert.Single(Program.ActiveComponents<ScheduleEntry>());
        Assert.Equal("Math", Label("ClassName").text);
        Assert.Equal("9:00 AM", Label("Time").text);
        Assert.Equal(played, Label("ClassName").color.Equals(Color.gray));
        Assert.Equal(icon, Program.FindActive<Image>("Icon").sprite.name);
    }

    [Fact]
    public void AnEntryPlaysItsClassAndTheDayButtonsSwitchLists()
    {
        Fresh.Start();
        Finished(ApplicationModel.FIRST_SCENE);
        Program.Execute("scene ScheduleScreen");

        Program.Execute("click " + Entry);

        Assert.Equal("VNScreen", Player.loadedScene);
        Assert.Equal("Day1 Math", ApplicationModel.selectedScene);
        // Taps through the dialogue until the scene changes, stopping after ten taps so a stuck
        // dialogue fails the asserts instead of looping.
        for (int i = 0; i < 10 && Player.loadedScene == "VNScreen"; i++) Program.Execute("tap");
        Assert.Equal("ScheduleScreen", Player.loadedScene);
        Assert.Equal("Biology", Label("ClassName").text);
        // Back on the schedule screen, day 2 is the highlighted day and lists Biology.
        Assert.Equal(Color.white, Label("Day 2 Text").color);

        Program.Execute("click Day 1");

        Assert.Single(Program.ActiveComponents<ScheduleEntry>());
        Assert.Equal("Math", Label("ClassName").text);
        Assert.Equal(Color.gray, Label("ClassName").color);
        Assert.Equal(Color.white, Label("Day 1 Text").color);
        Assert.NotEqual(Color.white, Label("Day 2 Text").color);
    }

    /// <summary>
    /// A line becomes an entry only if it has four comma-separated fields. The two-field "Day1
    /// Art,Art" line is dropped, CRLF endings give two entries, and a fifth field is ignored.
    /// </summary>
    [Theory]
    [InlineData("Day1 Math,Math,9:00 AM,Day1 Prologue\nDay1 Art,Art\n", "Day1 Math,Math,9:00 AM,Day1 Prologue")]
    [InlineData("a,A,9,r\r\nb,B,10,a\r\n", "a,A,9,r;b,B,10,a")]
    [InlineData("a,A,9,r,extra", "a,A,9,r")]
    public void ScheduleFileGivesOneEntryPerFullLine(string file, string expected)
    {
        var read = new List<string>();
        foreach (ScheduleLine line in new DayManagerReader().GetTodaySchedule(new TextAsset(file)))
        {
            // Joins the four fields in file order so each case can be compared as one string.
            read.Add(line.node + "," + line.className + "," + line.time + "," + line.requiredNode);
        }

        Assert.Equal(expected, string.Join(";", read));
    }

    /// <summary>
    /// With no clip set, the source plays "click". A "swipe" clip left on the source is replayed
    /// unless the entry's overrideSound is set, in which case "click" plays.
    /// </summary>
    [Theory]
    [InlineData(null, false, "click")]
    [InlineData("swipe", false, "swipe")]
    [InlineData("swipe", true, "click")]
    public void AClickPlaysOnTheSharedClickSource(string leftClip, bool overrideSound, string played)
    {
        Fresh.Start();
        Finished(ApplicationModel.FIRST_SCENE);
        Program.Execute("scene ScheduleScreen");
        AudioSource clicks = Program.FindActive<AudioSource>("Audio Source_Clicks");
        if (leftClip != null) clicks.clip = global::Build.Clip(leftClip);
        Program.FindActive<Clicking>(Entry).overrideSound = overrideSound;

        Program.FindActive<Button>(Entry).onClick.Invoke();

        Assert.True(clicks.isPlaying);
        Assert.Equal(played, clicks.clip.name);
    }
}
