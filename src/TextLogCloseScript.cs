/*
 * Opens and closes the text log by switching disabledParent on or off and setting
 * textLogManager.isRunning to match.
 */
using UnityEngine;

public class TextLogCloseScript : MonoBehaviour
{

    public GameObject objectToClose;

    public TextLogManager textLogManager;

    public Transform textLogCanvas;

    public Transform disabledParent;
    
    public void CloseScreen()
    {
        disabledParent.gameObject.SetActive(false);
        textLogManager.isRunning = false;
        Debug.Log("Text Log Closed");
    }

    public void OpenScreen() {
        Debug.Log("Text Log Opened");
        disabledParent.gameObject.SetActive(true);


        Vector3 currentPosition = textLogManager.gameObject.transform.position;
        // Opening puts the manager back at world y 0 and keeps its x and z.
        currentPosition.y = 0;
        textLogManager.gameObject.transform.position = currentPosition;
        textLogManager.isRunning = true;
    }
}
