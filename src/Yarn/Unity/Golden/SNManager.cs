/*
 * Builds and scrolls a social network feed in one of two modes chosen by isThreadList. In
 * thread-list mode, Awake starts a coroutine that runs each dialogue node for the current day, one
 * after another. In the other mode, Awake shrinks the board by a header height converted between
 * two canvases and keeps the content as wide as the Snap Canvas. Posts, thread cards, comments and
 * end markers are prefab instances, and comments go under a scene object named "Comments".
 * Coroutines scroll by moving this object's anchoredPosition; isAnimating and currentCoroutine let
 * callers watch and cancel a focus move.
 */
using System.Collections;
using System.Collections.Generic;
using Yarn.Unity.Golden;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

namespace Yarn.Unity.Golden {


public class SNManager : MonoBehaviour {
    public Transform cardPrefab;
    public Transform oldCardPrefab;
    public Transform commentPrefab;
    public Transform threadCardPrefab;
    /// <summary>
    /// Filled only by CreatePost, in creation order; MoveToCard indexes into it.
    /// </summary>
    public List<GameObject> cardList;
    public List<string> cardNames;
    public float spacing = 50f;
    [Tooltip("Percent of screen height traveled per second")]
    public float scrollSpeed = 2.5f;
    private IEnumerator moveCoroutine;

    public bool isThreadList = true;

    public GameObject focusTarget;

    public snCharacter[] snCharacters;
    public snapBG[] snapBackgrounds;
    /// <summary>
    /// Subtracted from the summed child height in UpdateContentMinHeight.
    /// </summary>
    public float scrollFixValue = 1790f;
    public bool isInitializing;

    /// <summary>
    /// Built in Awake from the inspector arrays; a later entry with the same name overwrites an
    /// earlier one.
    /// </summary>
    public Dictionary<string,snCharacter> characters;
    public Dictionary<string,snapBG> backgrounds;

    [Serializable]
    public struct snCharacter {
        public string name;
        public Sprite displayImage;
    }

    [Serializable]
    public struct snapBG {
        public string bg_name;
        public Sprite bgImage;
    }

    public string commentTestName;
    public string commentTestText;
    public bool isLocked;

    public Vector2 lockedPosition = new Vector2(0,0);


    private RectTransform currentRect;
    private Vector2 currentCanvasSize;

    private void Awake() {
        cardList = new List<GameObject>();
        cardNames = new List<string>();
        characters = new Dictionary<string,snCharacter>();
        backgrounds = new Dictionary<string, snapBG>();
        foreach(var snChar in snCharacters) {
            characters[snChar.name] = snChar;   
        }
        foreach(var snBG in snapBackgrounds) {
            backgrounds[snBG.bg_name] = snBG;
        }
        if(isThreadList) {
            InitializeThreadCards();
        }
        else {
            currentRect = gameObject.GetComponent<RectTransform>();
            float STATUS_BAR_HEIGHT = 0f;
            float SN_CANVAS_SCALE = GameObject.Find("Snap Canvas").GetComponent<Canvas>().scaleFactor;
            float SN_CANVAS_SCALE_ORIGINAL = GameObject.Find("Social Network Canvas").GetComponent<Canvas>().scaleFactor;

            /**
            Subtract from the size delta, so that it will never change no matter what the height is. By default the status bar is 0f
            */
            STATUS_BAR_HEIGHT = GameObject.Find("HeaderPanel").GetComponent<RectTransform>().rect.height;
            Debug.Log("Header Panel Height: " + GameObject.Find("HeaderPanel").GetComponent<RectTransform>().rect.height);
            Debug.Log("Status Bar Height: " + GameObject.Find("Status Bar").GetComponent<RectTransform>().rect.height);
            Debug.Log("SNC Header Height: " + GameObject.Find("SNC Header").GetComponent<RectTransform>().rect.height);
            Debug.Log("SN Canvas scale factor: " + GameObject.Find("Social Network Canvas").GetComponent<Canvas>().scaleFactor);
            Debug.Log("SNap scale factor: " + GameObject.Find("Snap Canvas").GetComponent<Canvas>().scaleFactor);
            Debug.Log("Scaled Header Panel Height: " + GameObject.Find("HeaderPanel").GetComponent<RectTransform>().rect.height * GameObject.Find("Social Network Canvas").GetComponent<Canvas>().scaleFactor);
            // Converts the header height from Social Network Canvas units into Snap Canvas units.
            // Scale factors 2 and 1 turn a 100-unit header into 200, which leaves a board of 1920
            // − 200 = 1720.
            float conversionRatio = (SN_CANVAS_SCALE_ORIGINAL/SN_CANVAS_SCALE);
            STATUS_BAR_HEIGHT = STATUS_BAR_HEIGHT * conversionRatio;
            GameObject.Find("SNSBoard").GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 1920f-STATUS_BAR_HEIGHT);
            snsBoardHeight = 1920f-STATUS_BAR_HEIGHT;
            // headerStandIn gets the same converted height that was taken off the board.
            headerStandIn.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, STATUS_BAR_HEIGHT);
        }

        UpdateContentWidth();
        // Update compares the current canvas size with this value to decide when to refit the
        // width.
        currentCanvasSize = GetCanvasSize();

    }

    private Vector2 GetCanvasSize() {
        RectTransform snCanvasRect =  GameObject.Find("Snap Canvas").GetComponent<RectTransform>();
        return new Vector2(snCanvasRect.rect.width, snCanvasRect.rect.height);
    }


    private void Update() {
        if(!isThreadList && currentCanvasSize != GetCanvasSize()) {
            UpdateContentWidth();
        }
    }

    /// <summary>
    /// Jumps, without animation, to the card at index. Index 0 uses the first card's top edge; any
    /// other index uses the previous card's bottom edge plus spacing, so offsetMin.y −800 with
    /// spacing 50 gives 850. It first waits until the content is taller than that offset.
    /// </summary>
    private IEnumerator MoveToCard(int index) {

        RectTransform currentRect = gameObject.GetComponent<RectTransform>();
        
        Vector2 currentPosition = currentRect.anchoredPosition;

        float newOffset = 0;
        if(index > 0) {
            GameObject card = cardList[index - 1];
            RectTransform cardRect = card.GetComponent<RectTransform>();
            newOffset = -(cardRect.offsetMin.y - spacing);    
        }
        else {
            GameObject card = cardList[0];
            RectTransform cardRect = card.GetComponent<RectTransform>();
            newOffset = -(cardRect.offsetMax.y);
        }

        while(newOffset > currentRect.rect.height) {
            yield return null;
        }

        currentRect.anchoredPosition = new Vector2(currentPosition.x, newOffset);
    }

    private IEnumerator MoveToCommentsCoroutine() {
        RectTransform currentRect = gameObject.GetComponent<RectTransform>();
        Vector2 newPosition = currentRect.anchoredPosition + new Vector2(0,1840);

        // The step is 1840 units, capped so the position never goes past the content height minus
        // 1840.
        if (newPosition.y > currentRect.rect.height - 1840) {
            newPosition = new Vector2(currentRect.anchoredPosition.x, currentRect.rect.height - 1840);
        }

        while (currentRect.anchoredPosition.y - newPosition.y != 0) {

        // Each frame moves by scrollSpeed times the content height per second, clamped to the
        // remaining distance so it lands exactly on the target.
        currentRect.anchoredPosition += new Vector2(0, Mathf.Clamp(scrollSpeed * currentRect.rect.height* Time.deltaTime, 0, newPosition.y - currentRect.anchoredPosition.y));
        
            if (currentRect.anchoredPosition.y == newPosition.y) {
                yield break;
            }
            yield return null;
        }
        
        currentRect.anchoredPosition = newPosition;
        yield break;
    }


    public bool isAnimating = false;

    public Coroutine currentCoroutine;

    private IEnumerator FocusOnElementCoroutine(GameObject targetObject) {
        isAnimating = true;
        RectTransform currentRect = gameObject.GetComponent<RectTransform>();
        Vector2 currentPosition = currentRect.anchoredPosition;

        // A freshly built element reports zero height until layout runs, so this waits at least
        // one frame for a real height, and reads the position only once it is laid out.
        while (targetObject.GetComponent<RectTransform>().rect.height == 0) {
            Debug.Log("HEIGHT STILL AT 0");
            yield return null;
        }

        Vector2 newPosition = targetObject.GetComponent<RectTransform>().position;
        // The target's world position is converted into this object's local space; only y is used,
        // and x stays where it was.
        newPosition = new Vector2(currentPosition.x, transform.InverseTransformPoint(newPosition).y);
        
        Debug.Log("Old height: " + -newPosition.y);

        Debug.Log("Target Object height: " + targetObject.GetComponent<RectTransform>().rect.height);
        
        float targetHeight = -newPosition.y + targetObject.GetComponent<RectTransform>().rect.height;

        Debug.Log("TARGET HEIGHT: " + targetHeight);

        // The content grows when the target's bottom edge lies below its current height.
        if(targetHeight > gameObject.GetComponent<RectTransform>().rect.height) {
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(currentRect.rect.width, targetHeight);

        }

        // The scroll target puts the element's bottom edge at the bottom of a board snsBoardHeight
        // tall. Local y −3000, height 400 and board 1710 give 3000 − 1710 + 400 = 1690.
        newPosition = new Vector2(newPosition.x, (-newPosition.y - snsBoardHeight + targetObject.GetComponent<RectTransform>().rect.height));
            
            
        // Moves at scrollSpeed × 500 units per second (1250 at the default) in either direction,
        // clamped to the remaining gap, and snaps to the target once within 1 unit.
        while(Mathf.Abs(currentRect.anchoredPosition.y - newPosition.y) > 1f) {
            float positionDelta = newPosition.y - currentRect.anchoredPosition.y;
            if(positionDelta > 0) {
                currentRect.anchoredPosition += new Vector2(0, Mathf.Clamp(scrollSpeed * 500 * Time.deltaTime, 0, positionDelta));    
            }
            else {
                currentRect.anchoredPosition += new Vector2(0, Mathf.Clamp(-scrollSpeed * 500 * Time.deltaTime, positionDelta, 0));    
            }
            if (currentRect.anchoredPosition.y == newPosition.y) {
                Debug.Log("Breaking 1");
                isAnimating = false;
                yield break;
            }
            yield return null;

        }
        
        currentRect.anchoredPosition = newPosition;
        Debug.Log("Breaking 2");
        isAnimating = false;
        yield break;


    }

    public void MoveToObject() {
        // Keeping the handle lets StopMoveCoroutine cancel the move.
        currentCoroutine = StartCoroutine(FocusOnElementCoroutine(focusTarget));
    }
    public void MoveToObject(GameObject target) {
        currentCoroutine = StartCoroutine(FocusOnElementCoroutine(target));
    }

    private void MoveToComments() {
        StartCoroutine(MoveToCommentsCoroutine());
    }
    public void StopMoveCoroutine() {
        StopCoroutine(currentCoroutine);
        // A stopped coroutine never reaches its own reset, so the flag is cleared here.
        isAnimating = false;
    }

    [YarnCommand("createpost")]
    public void CreatePost(string cardName, string style) {
        UpdateContentWidth();
        Transform cardChoice = cardPrefab;
        if(style == "old") {
            cardChoice = oldCardPrefab;
        }
        Transform card = Instantiate(cardChoice, transform, false);
        cardList.Add(card.gameObject);
    }

    public Transform endOfThreadMarkerPrefab;

    public Transform AddEndOfThreadMarker() {

        try {
            // On any exception this logs and returns null instead of throwing.
            Transform endOfThreadMarker = Instantiate(endOfThreadMarkerPrefab, GameObject.Find("Comments").transform, false);
            return endOfThreadMarker;
        }
        catch {
            Debug.Log("Error occured while adding end of thread marker");
            return null;
        }
    }

    public Transform AddComment(string characterName, string commentText) {
        try {
            // An unknown character name throws at the dictionary lookup after the comment already
            // exists with its text, so that instance stays in the scene while null is returned.
            Transform comment = Instantiate(commentPrefab, GameObject.Find("Comments").transform, false);
            comment.GetComponent<Comment>().setText(commentText);
            comment.GetComponent<Comment>().setCharacter(characterName, characters[characterName].displayImage);
            return comment;
        }
        catch {
            return null;
        }
    }

    public void AddThreadCard(string characterName, string text, string threadName, int numberOfNodes) {
        try {
            // Exceptions are swallowed; as in AddComment, an unknown character leaves a card that
            // has only its text set.
            Transform threadCard = Instantiate(threadCardPrefab, transform, false);
            threadCard.GetComponent<ThreadCard>().setText(text);
            threadCard.GetComponent<ThreadCard>().setCharacter(characterName, characters[characterName].displayImage);
            threadCard.GetComponent<ThreadCard>().setThreadName(threadName);
            threadCard.GetComponent<ThreadCard>().setNodeCount(numberOfNodes);

        }
        catch(Exception) {

        }
    }

    public void RemoveComments() {
        Transform commentParent = GameObject.Find("Comments").transform;
        List<Transform> toErase = new List<Transform>();
        // Children are copied into a list first and then destroyed.
        foreach(int i in Enumerable.Range(0, commentParent.childCount)) {
            toErase.Add(commentParent.GetChild(i)); 
        }
        foreach(Transform comment in toErase) {
            Destroy(comment.gameObject);
        }

    }

    public void UpdateContentMinHeight() {
        float heightOfChildren = 0;
        foreach(int i in Enumerable.Range(0, transform.childCount)) {
            heightOfChildren += transform.GetChild(i).gameObject.GetComponent<RectTransform>().rect.height;
        }
        // The minimum height is the children's total minus scrollFixValue, floored at zero: 3000
        // with the default 1790 gives 1210, and 1000 gives 0.
        gameObject.GetComponent<LayoutElement>().minHeight = Mathf.Clamp(heightOfChildren - scrollFixValue, 0f, heightOfChildren);
    }

    public GameObject headerStandIn;

    public IEnumerator InitializeThreadCardsCoroutine() {

        // The UI's initializing flag stays set for the whole run.
        FindObjectOfType<GoldenSNSUI>().initializing = true;

        DialogueRunner dialogueRunnerObject = FindObjectOfType<DialogueRunner>();

        // Waits until the dialogue runner has filled its node list.
        while(dialogueRunnerObject.allNodes == null) {
            yield return null;
        }

        var nodeNames = dialogueRunnerObject.allNodes;

        string currentDay = FindObjectOfType<GoldenSNSUI>().currentDay;

        foreach(string nodename in nodeNames) {

            // Only nodes whose names contain the current day run, one at a time; each waits for
            // isInitializing to go back to false, and this class itself only ever sets it to true.
            if(nodename.Contains(currentDay)) {
                Debug.Log("node: "+nodename);

                isInitializing = true;

                dialogueRunnerObject.StartDialogue(nodename);

                while(isInitializing) {
                    yield return null;
                }
            }
        }
        FindObjectOfType<GoldenSNSUI>().initializing = false;

        // After every node has run, unread borders are refreshed and then the splash screen is
        // hidden.
        UpdateUnread();
        
        GameObject.Find("SplashScreen").GetComponent<Animator>().SetTrigger("HideSplash");
    }

    // Called at the start of the scene
    public void InitializeThreadCards() {
        StartCoroutine(InitializeThreadCardsCoroutine());
    }


    public void UpdateContentWidth() {

        // Only the Snap view resizes: both the content and "Scroll View (Snap)" take the Snap
        // Canvas width and keep their own heights.
        if(!isThreadList) {
            RectTransform snCanvasRect =  GameObject.Find("Snap Canvas").GetComponent<RectTransform>();
            currentRect = gameObject.GetComponent<RectTransform>();
            currentRect.sizeDelta = new Vector2(snCanvasRect.rect.width, currentRect.rect.height);
            
            RectTransform scrollRect = GameObject.Find("Scroll View (Snap)").GetComponent<RectTransform>();
            scrollRect.sizeDelta = new Vector2(snCanvasRect.rect.width, scrollRect.sizeDelta.y);
        }
    }


    /// <summary>
    /// Visible board height; Awake replaces it in the Snap view, and FocusOnElementCoroutine aligns
    /// targets to it.
    /// </summary>
    public float snsBoardHeight = 1710f;

    public void UpdateUnread() {
        // Saves, then reads the visited SNS nodes from Game.current.
        SaveLoad.Save();
        var doneNodes = Game.current.visitedNodesSNS;

        List<Transform> children = new List<Transform>();

        foreach(Transform child in transform) {
            children.Add(child);
        }

        Debug.Log("==================");
        Debug.Log("Number of cardlist transforms: " + children.Count);
        Debug.Log("Visited Nodes: " + doneNodes);
        foreach(var done in doneNodes) {
            Debug.Log(done);
        }

        foreach(Transform child in children) {
            // Only children whose names contain "ThreadCard" receive the visited list to update
            // their unread border.
            if(child.gameObject.name.Contains("ThreadCard")) {
                child.GetComponent<ThreadCard>().UpdateUnreadBorder(doneNodes);
            }
        }

    }


}
}
