/*
 * A slide-to-unlock control. Each LateUpdate reads the first touch on iPhone and Android and the
 * left mouse button elsewhere. Dragging moves the button sideways between two limits taken from
 * its parent's width, and the prompt text fades as the button moves right. A release near the
 * right limit hides the button, plays this object's sound and, after one second, loads save data
 * and opens either the Start scene or VNScreen. A release anywhere else sends the button back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yarn.Unity.Golden;
using UnityEngine.SceneManagement;

public class Swipe : MonoBehaviour {

    IEnumerator swipingCoroutine;

    bool isSwiping = false;

    public GameObject swipeButton;

    private RectTransform swipeRect;

    public Text swipePromptText;

    /// <summary>
    /// Distance in anchored units from the right limit within which a release unlocks; with
    /// maxRight 550, a release at 530 is 20 away and unlocks.
    /// </summary>
    public float tolerance = 25f;
    private bool buttonTouched = false;

    private Vector2 currentInputPosition;

    CanvasGroup textCG;


    private float minLeft;
    private float maxRight;

    private Vector2 touchOrigin = -Vector2.one;

	void Awake () {
        swipeRect = swipeButton.GetComponent<RectTransform>();
        textCG = swipePromptText.gameObject.GetComponent<CanvasGroup>();
        // Limits are the button-centre positions that keep it inside its parent: half a button
        // width from the left, and the parent width minus half a button width on the right. A
        // 600-wide parent with a 100-wide button gives 50 to 550.
        minLeft = swipeRect.rect.width / 2;
        maxRight = swipeButton.transform.parent.GetComponent<RectTransform>().rect.width - swipeRect.rect.width / 2;
	}

    /// <summary>
    /// A hit is a point within a quarter of the button's width and height of its transform
    /// position.
    /// </summary>
    bool SwipeButtonHit(Vector2 inputPosition){
        Vector3 swipeButtonSize =  new Vector3(swipeButton.GetComponent<RectTransform>().rect.width, swipeButton.GetComponent<RectTransform>().rect.height, 0);
        Debug.Log("world size: " + swipeButtonSize);
        if((Mathf.Abs(inputPosition.x - swipeButton.transform.position.x) <= swipeButtonSize.x/4) && (Mathf.Abs(inputPosition.y - swipeButton.transform.position.y) <= swipeButtonSize.y/4)) {
            Debug.Log("Swipe button hit");
            Debug.Log("Input: "+inputPosition);
            Debug.Log("Swipe button: "+ swipeButton.transform.position);
            return true;
        }
        
        Debug.Log("Swipe button not hit");
        Debug.Log("Input: "+inputPosition);
        Debug.Log("Swipe button: "+ swipeButton.transform.position);
        return false;
    }
	
	void LateUpdate () {

        //Check if Input has registered more than zero touches
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            if (Input.touchCount > 0) {

                switch(Input.GetTouch(0).phase) {

                    case TouchPhase.Began:
                        // Any touch start arms the drag, and positions come from
                        // Input.mousePosition, not from the touch itself.
                        buttonTouched = true;
                        currentInputPosition =  Input.mousePosition;
                    break;

                    case TouchPhase.Moved:

                        if(buttonTouched) {
                            // Moves by the horizontal pointer change since last frame, then clamps
                            // the anchored x to the limits and pins y at 0.
                            swipeButton.transform.Translate(new Vector3(Input.mousePosition.x - currentInputPosition.x , 0, 0));
                            swipeRect.anchoredPosition = new Vector2(Mathf.Clamp(swipeRect.anchoredPosition.x, minLeft, maxRight), 0);
                            // The prompt fades toward the right; with limits 50 and 550, x 300
                            // gives alpha 250/500 = 0.5.
                            textCG.alpha = (maxRight - swipeRect.anchoredPosition.x) / (maxRight - minLeft);
                            currentInputPosition = Input.mousePosition;
                        }
                        
                    break;

                    case TouchPhase.Ended:
                        buttonTouched = false;

                        if(Mathf.Abs(swipeRect.anchoredPosition.x - maxRight) <= tolerance) {
                            Debug.Log("Screen unlocked");
                            swipeButton.GetComponent<Animator>().SetTrigger("HideButton");
                            // isSwiping is never cleared, so the scene change starts at most once.
                            if(!isSwiping) {
                                isSwiping = true;
                                Swiped();
                            }
                        }
                        else {
                            textCG.alpha = 1;
                            // A release short of the right end snaps the button back left and
                            // shows the prompt again.
                            swipeRect.anchoredPosition = new Vector2(minLeft, 0);
                        }
                        break;
                    default:
                        break;
                    }
                }
            }
        
        else if(Input.GetMouseButtonDown(0)) {
                        buttonTouched = true;
                        currentInputPosition =  Input.mousePosition;
                    }
                    else if(Input.GetMouseButton(0)) {
                        
                        if(buttonTouched) {
                            swipeButton.transform.Translate(new Vector3(Input.mousePosition.x - currentInputPosition.x , 0, 0));
                            swipeRect.anchoredPosition = new Vector2(Mathf.Clamp(swipeRect.anchoredPosition.x, minLeft, maxRight), 0);
                            textCG.alpha = (maxRight - swipeRect.anchoredPosition.x) / (maxRight - minLeft);
                            currentInputPosition = Input.mousePosition;
                        }
                    }
                    else if(Input.GetMouseButtonUp(0)) {

                        buttonTouched = false;

                        if(Mathf.Abs(swipeRect.anchoredPosition.x - maxRight) <= tolerance) {
                            swipeButton.GetComponent<Animator>().SetTrigger("HideButton");
                            Debug.Log("Screen unlocked");
                            if(!isSwiping) {
                                isSwiping = true;
                                Swiped();
                            }
                        }
                        else {
                            textCG.alpha = 1;
                            swipeRect.anchoredPosition = new Vector2(50, 0);
                        }
                    }
    }

    protected void Swiped() {
        swipingCoroutine = Swiping();
        StartCoroutine(swipingCoroutine);
        
    }

    IEnumerator Swiping() {

        AudioSource currAudio = gameObject.GetComponent<AudioSource>();
        currAudio.Play();

        yield return new WaitForSeconds(1f);

        SaveLoad.Load();
        bool skipMom = false;
        // If the first scene is among the visited VN nodes, the intro is skipped and Start loads;
        // otherwise the first scene is selected and VNScreen loads.
        foreach(var node in Game.current.visitedNodesVN) {
            if(node == ApplicationModel.FIRST_SCENE) {
                skipMom = true;
            }
        }
        if(skipMom) {
            SceneManager.LoadSceneAsync("Start");
            Debug.Log("Loading Start Screen");
            StopCoroutine(swipingCoroutine);
            yield break;
        }

        ApplicationModel.selectedScene = ApplicationModel.FIRST_SCENE;
        SceneManager.LoadSceneAsync("VNScreen");
        
        Debug.Log("Loading VNScreen");
        StopCoroutine(swipingCoroutine);
        yield break;
    }
}
