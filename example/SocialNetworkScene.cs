/*
 * Builds the social network screen from several root objects: the thread list canvas, a Dialogue
 * object whose DialogueRunner feeds GoldenSNSUI, the Snap canvas with its board, a splash screen,
 * and the card and comment test panels. It makes two SNManagers: the thread list, and the board
 * with isThreadList set to false. Both hold the same character array and the same background
 * array. The UI is linked to both managers, and the runner does not start automatically. Each
 * prefab is built as a parentless object, sized with Size and passed through Build.Prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;
using Yarn.Unity.Golden;

/// <summary>
/// "SocialNetwork": the day's thread feed, the board where a thread's comments and the Snap posts
/// appear, the splash shown while the feed fills, and the card and comment test panels.
/// </summary>
public static class SocialNetworkScene
{
    public static void Build()
    {
        // This one array instance is given to both managers.
        var characters = new[]
        {
            new SNManager.snCharacter { name = "Kai", displayImage = global::Build.Sprite("kai_icon") },
            new SNManager.snCharacter { name = "Mina", displayImage = global::Build.Sprite("mina_icon") },
            new SNManager.snCharacter { name = "MC", displayImage = global::Build.Sprite("mc_icon") },
        };

        GameObject snCanvas = global::Build.UI("Social Network Canvas", null, typeof(Canvas));
        Size(snCanvas, 1080, 1920);
        GameObject header = global::Build.UI("HeaderPanel", snCanvas.transform);
        Size(header, 1080, 210);
        Size(global::Build.UI("Status Bar", header.transform), 1080, 60);
        Size(global::Build.Text("SNC Header", header.transform, "Threads").gameObject, 1080, 150);

        SNManager threadList = global::Build.UI("ThreadList", snCanvas.transform, typeof(SNManager)).GetComponent<SNManager>();
        threadList.snCharacters = characters;
        // It is empty, but the board below takes this very array instead of a copy.
        threadList.snapBackgrounds = new SNManager.snapBG[0];
        threadList.threadCardPrefab = ThreadCardPrefab();

        GameObject dialogue = new GameObject("Dialogue", typeof(DialogueRunner), typeof(GoldenSNSUI), typeof(GoldenVariableStorage));
        GoldenSNSUI ui = dialogue.GetComponent<GoldenSNSUI>();
        ui.threadList = threadList;
        ui.optionButtons = new List<Button>();
        for (int i = 0; i < 2; i++)
        {
            // A fresh copy on each pass means each lambda captures its own option, so the first
            // button passes 0 and the second passes 1. Capturing i instead would make both pass 2,
            // its value after the loop.
            int option = i;
            Button button = global::Build.Button("Option " + (i + 1), snCanvas.transform, "", () => ui.SetOption(option));
            // Both option buttons start hidden.
            button.gameObject.SetActive(false);
            ui.optionButtons.Add(button);
        }
        DialogueRunner runner = dialogue.GetComponent<DialogueRunner>();
        runner.sourceText = new[] { global::Build.Data("SocialNetwork.yarn.txt") };
        runner.variableStorage = dialogue.GetComponent<GoldenVariableStorage>();
        runner.dialogueUI = ui;
        runner.startAutomatically = false;

        GameObject snapCanvas = global::Build.UI("Snap Canvas", null, typeof(Canvas));
        Size(snapCanvas, 1080, 1920);
        GameObject snsBoard = global::Build.UI("SNSBoard", snapCanvas.transform);
        GameObject headerStandIn = global::Build.UI("HeaderStandIn", snsBoard.transform);
        GameObject scrollView = global::Build.UI("Scroll View (Snap)", snsBoard.transform);
        Size(scrollView, 1080, 1710);
        // Its name is the object of the story's <<createpost SnapBoard ...>> commands.
        SNManager board = global::Build.UI("SnapBoard", scrollView.transform, typeof(SNManager)).GetComponent<SNManager>();
        board.isThreadList = false;
        board.snCharacters = characters;
        board.snapBackgrounds = threadList.snapBackgrounds;
        board.headerStandIn = headerStandIn;
        // The board has separate prefabs for new posts, old posts and comments. The two post
        // prefabs are 1000 by 400 images with their own sprites.
        board.cardPrefab = ImagePrefab("Post", "snap_post");
        board.oldCardPrefab = ImagePrefab("OldPost", "snap_post_old");
        board.commentPrefab = CommentPrefab();
        // The end-of-thread marker is made parentless and sized 1000 by 100 before becoming a
        // prefab, and the board keeps the prefab's transform.
        Text marker = global::Build.Text("EndOfThread", null, "End of thread");
        Size(marker.gameObject, 1000, 100);
        board.endOfThreadMarkerPrefab = global::Build.Prefab(marker.gameObject).transform;
        // Adds an empty child named Comments under the board.
        global::Build.UI("Comments", board.transform);
        ui.board = board;

        global::Build.UI("SplashScreen", null, typeof(Animator));

        // CardContainer and CommentManager are separate root panels. The comment manager reuses
        // the board's comment prefab, and its button calls AddComment.
        global::Build.UI("CardContainer", null, typeof(CardContainer)).GetComponent<CardContainer>().cardPrefab = ImagePrefab("PostCard", "post_card");
        CommentManager comments = global::Build.UI("CommentManager", null, typeof(CommentManager)).GetComponent<CommentManager>();
        comments.commentPrefab = board.commentPrefab;
        global::Build.Button("Add Comment", comments.transform, "Add comment", comments.AddComment);
    }

    /// <summary>
    /// The thread card is a 1000 by 300 Button. Its ThreadCard gets text slots for the name, thread
    /// text and comment count, a picture Image, and an unread border with its own sprite. A click
    /// runs OpenThread.
    /// </summary>
    static Transform ThreadCardPrefab()
    {
        Button button = global::Build.Button("ThreadCard", null, "", null);
        ThreadCard card = button.gameObject.AddComponent<ThreadCard>();
        card.characterName = global::Build.Text("ThreadCharacter", button.transform);
        card.threadText = global::Build.Text("ThreadText", button.transform);
        card.nodeCount = global::Build.Text("CommentCount", button.transform);
        card.characterDisplayPic = global::Build.UI("ThreadPic", button.transform, typeof(Image)).GetComponent<Image>();
        card.unreadBorder = global::Build.UI("UnreadBorder", button.transform, typeof(Image));
        card.unreadBorder.GetComponent<Image>().sprite = global::Build.Sprite("unread_border");
        button.onClick.AddListener(card.OpenThread);
        Size(button.gameObject, 1000, 300);
        return global::Build.Prefab(button.gameObject).transform;
    }

    /// <summary>
    /// A 1000 by 240 comment whose name and text are handed over as GameObjects rather than Text
    /// components, along with a picture object.
    /// </summary>
    static Transform CommentPrefab()
    {
        Comment comment = global::Build.UI("Comment", null, typeof(Comment)).GetComponent<Comment>();
        comment.characterName = global::Build.Text("CommentName", comment.transform).gameObject;
        comment.commentText = global::Build.Text("CommentText", comment.transform).gameObject;
        comment.characterDisplayPic = global::Build.UI("CommentPic", comment.transform, typeof(Image));
        Size(comment.gameObject, 1000, 240);
        return global::Build.Prefab(comment.gameObject).transform;
    }

    /// <summary>
    /// For example, ImagePrefab("Post", "snap_post") gives a 1000 by 400 Image named Post that
    /// shows a sprite named snap_post.
    /// </summary>
    static Transform ImagePrefab(string name, string sprite)
    {
        GameObject go = global::Build.UI(name, null, typeof(Image));
        go.GetComponent<Image>().sprite = global::Build.Sprite(sprite);
        Size(go, 1000, 400);
        return global::Build.Prefab(go).transform;
    }

    /// <summary>
    /// Requires a RectTransform, so it is only used on objects made through Build.UI or Build.Text.
    /// </summary>
    static void Size(GameObject go, float width, float height)
    {
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }
}
