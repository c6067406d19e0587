/*
 * Shows, hides and bobs a continue icon up and down inside its parent dialogue panel. The icon
 * starts hidden in Awake. Start derives the bob height from the panel's world height, and Update
 * moves the icon only while ShowContinueIcon has set it moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContinueIconManager : MonoBehaviour
{
    IEnumerator animateCoroutine;
    Vector3 startPosition;
    Vector3 MoveVector = Vector3.up;

    [Tooltip("Percent of DialoguePanel that icon bobs in centered on original position of icon")]
    public float MovePercent = 0.025f;
    public float MoveRange = 10f;
    public float MoveSpeed = 5f;

    bool moving;

    void Awake()
    {
        // Deactivating here delays Start until the icon is first shown, so startPosition is the
        // icon's position at that moment.
        gameObject.SetActive(false);
        moving = false;
    }

    void Start()
    {
        startPosition = gameObject.transform.position;

        GameObject dialoguePanel = gameObject.transform.parent.transform.gameObject;

        float distToCenter = (dialoguePanel.GetComponent<Image>().GetComponent<RectTransform>().rect.height);
        distToCenter *= dialoguePanel.GetComponent<Image>().GetComponent<RectTransform>().transform.lossyScale.y;

        // With MovePercent 0.025 and a panel 400 units tall in world terms, MoveRange is 10.
        MoveRange = MovePercent * distToCenter;
    }

    void Update()
    {
        if (moving)
        {
            Vector3 pos = startPosition + MoveVector * (MoveRange * Mathf.Sin(Time.timeSinceLevelLoad * MoveSpeed));
            // x comes from the live transform, so only y bobs.
            pos.x = gameObject.transform.position.x;
            gameObject.transform.position = pos;
        }
    }

    public void ShowContinueIcon()
    {
        gameObject.SetActive(true);
        moving = true;
    }

    public void HideContinueIcon()
    {
        gameObject.SetActive(false);
        moving = false;
    }
}
