/*
 * Tests the social network scene: the day's thread cards built from story nodes, reading a thread
 * one comment per tap until it ends, option buttons, per-day threads with a stored name
 * substituted, and the layout of the Snap board and card container. Each test starts fresh, loads
 * SocialNetwork, drives it with clicks, taps and time steps, and reads state from scene objects
 * and from Game.current.visitedNodesSNS.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity.Golden;

/// <summary>
/// The social network: the day's thread feed, reading a thread, the Snap board, and the card and
/// comment panels.
/// </summary>
public class SocialNetworkTests
{
    static List<ThreadCard> Cards() => Program.ActiveComponents<ThreadCard>();

    /// <summary>
    /// Returns the text of each Comment under the "Comments" object, in hierarchy order.
    /// </summary>
    static List<string> Comments() =>
        GameObject.Find("Comments").GetComponentsInChildren<Comment>().Select(c => c.commentText.GetComponent<Text>().text).ToList();

    /// <summary>
    /// A card counts as unread while its unread border is active.
    /// </summary>
    static bool Unread(ThreadCard card) => card.unreadBorder.activeSelf;

    /// <summary>
    /// A thread has ended once an EndOfThread(Clone) object exists in the scene.
    /// </summary>
    static bool Ended() => GameObject.Find("EndOfThread(Clone)") != null;

    [Fact]
    public void TheDayNodesBecomeUnreadThreadCardsAndTheSplashHides()
    {
        Fresh.Start();
        Program.Execute("scene SocialNetwork");

        List<ThreadCard> cards = Cards();
        // Day 1 gives two cards in this order, and the first card shows Kai's name, post text and
        // icon.
        Assert.Equal(new[] { "Day1 Lost On Campus", "Day1 Club Fair" }, cards.Select(c => c.threadName));
        Assert.Equal("Kai", cards[0].characterName.text);
        Assert.Equal("First day on campus and I'm lost already. Anyone else?", cards[0].threadText.text);
        Assert.Equal("kai_icon", cards[0].characterDisplayPic.sprite.name);
        // Lines up to the options count; the node only making posts gives no card.
        Assert.Equal(new[] { "4", "2" }, cards.Select(c => c.nodeCount.text));
        Assert.All(cards, c => Assert.True(Unread(c)));
        // Loading the scene fires exactly one trigger, HideSplash, on the splash screen's
        // animator.
        Assert.Equal(new[] { "HideSplash" }, Player.Triggers(Program.FindActive<Animator>("SplashScreen")));
    }

    [Fact]
    public void AThreadComesOneCommentATapThenEndsAndStaysRead()
    {
        Fresh.Start();
        Program.Execute("scene SocialNetwork");

        // Opens the second card, Club Fair. One second of play time lets its first comment appear.
        Cards()[1].GetComponent<Button>().onClick.Invoke();
        Player.StepSeconds(1);
        Assert.Equal(new[] { "The club fair starts at three in the main hall." }, Comments());
        Assert.False(Ended());

        Program.Execute("tap");
        Assert.Equal(2, Comments().Count);
        Assert.False(Ended());

        Program.Execute("tap");
        Assert.True(Ended());
        // Finishing Club Fair clears only its own unread border and records it as a visited node.
        Assert.Equal(new[] { true, false }, Cards().Select(Unread));
        Assert.Equal(new[] { "Day1 Club Fair" }, Game.current.visitedNodesSNS);

        // Reloading the scene keeps the read state but starts with no comments shown.
        Program.Execute("scene SocialNetwork");
        Assert.Equal(new[] { true, false }, Cards().Select(Unread));
        Assert.Empty(Comments());
    }

    [Fact]
    public void OpeningAThreadClearsTheCommentsOfTheLastOne()
    {
        Fresh.Start();
        Program.Execute("scene SocialNetwork");
        Cards()[1].GetComponent<Button>().onClick.Invoke();
        Program.Execute("tap");
        Program.Execute("tap");

        // The click by name lands on the first card, whose opening comment replaces the two Club
        // Fair comments.
        Program.Execute("click ThreadCard(Clone)");

        Assert.Equal(new[] { "First day on campus and I'm lost already. Anyone else?" }, Comments());
    }

    [Fact]
    public void AnOptionShowsAsButtonsAndItsChoiceGoesOn()
    {
        Fresh.Start();
        Program.Execute("scene SocialNetwork");
        Program.Execute("click ThreadCard(Clone)");
        // Three taps bring the thread to its four lines, with no option buttons yet.
        for (int i = 0; i < 3; i++) Program.Execute("tap");
        Assert.Null(Program.FindActive<Button>("Option 1"));

        Program.Execute("tap");
        Assert.Equal("Sure, see you there", Program.FindActive<Text>("Option 1 Text").text);
        Assert.Equal("Maybe next time", Program.FindActive<Text>("Option 2 Text").text);
        // A tap while the options are showing adds no comment, so the count stays at four.
        Program.Execute("tap");
        Assert.Equal(4, Comments().Count);

        // Choosing the second option hides the buttons and appends its reply. The thread ends only
        // on the following tap.
        Program.Execute("click Option 2");
        Assert.Null(Program.FindActive<Button>("Option 1"));
        Assert.Equal("No worries, another day then.", Comments().Last());
        Assert.False(Ended());

        Program.Execute("tap");
        Assert.True(Ended());
        Assert.Equal(new[] { "Day1 Lost On Campus" }, Game.current.visitedNodesSNS);
    }

    [Fact]
    public void AnotherDayShowsItsOwnThreadsAndMCShowsTheStoredName()
    {
        Fresh.Start();
        // Switches to day 2 and stores $MC as Sam before saving, so the scene reads both when it
        // loads.
        ApplicationModel.CURRENT_DAY = 2;
        Game.current.variables.Add(new Game.StoryVariable { name = "$MC", value = "Sam" });
        SaveLoad.Save();

        Program.Execute("scene SocialNetwork");

        ThreadCard card = Assert.Single(Cards());
        Assert.Equal("Day2 Lab Reports", card.threadName);
        // The day 2 card shows the stored $MC value as the character name, and the Snap board gets
        // no posts that day.
        Assert.Equal("Sam", card.characterName.text);
        Assert.Empty(GameObject.Find("SnapBoard").GetComponent<SNManager>().cardList);
    }

    [Fact]
    public void TheSnapBoardFitsUnderTheHeaderFollowsTheCanvasAndGetsThePosts()
    {
        Fresh.Start();
        Program.Execute("scene SocialNetwork");

        SNManager board = GameObject.Find("SnapBoard").GetComponent<SNManager>();
        Assert.Equal(new Vector2(0, 1920 - 210), GameObject.Find("SNSBoard").GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new Vector2(0, 210), board.headerStandIn.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new[] { "Post(Clone)", "OldPost(Clone)" }, board.cardList.Select(c => c.name));
        Assert.All(board.cardList, c => Assert.Equal(board.transform, c.transform.parent));

        // After one step with the canvas resized to 720 wide, the board and the Snap scroll view
        // both take the new width.
        GameObject.Find("Snap Canvas").GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
        Player.Step();
        Assert.Equal(720, board.GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(720, GameObject.Find("Scroll View (Snap)").GetComponent<RectTransform>().sizeDelta.x);
    }

    [Fact]
    public void TheCardContainerStacksItsCardsAndTheCommentManagerAddsOne()
    {
        Fresh.Start();
        Program.Execute("scene SocialNetwork");

        CardContainer container = Program.FindActive<CardContainer>("CardContainer");
        // The three cards step down by 225 from y -25, and the container is 700 tall.
        Assert.Equal(new[] { -25f, -250f, -475f }, container.cards.Values.Select(c => c.card.GetComponent<RectTransform>().anchoredPosition.y));
        Assert.Equal(700, container.GetComponent<RectTransform>().sizeDelta.y);

        // Adding a comment puts exactly one Comment under the comment manager.
        Program.Execute("click Add Comment");
        Assert.Single(Program.FindActive<CommentManager>("CommentManager").GetComponentsInChildren<Comment>());
    }
}
