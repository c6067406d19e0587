/*
 * Sways a button left and right around its starting position. The sway width is a fraction of its
 * parent panel's on-screen width.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackButtonAnimator : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 MoveVector = Vector3.left;
    public float MovePercent = 0.01f;
    public float MoveRange = 1f;
    public float MoveSpeed = 5f;

    // Start is called before the first frame update
    void Start()
    {
        startPosition = gameObject.transform.position;

        GameObject canvasPanel = gameObject.transform.parent.transform.gameObject;

        // The parent's rect width times its world x scale gives the width in world units. With
        // MovePercent 0.01 and a width of 1000, MoveRange is 10.
        float distToCenter = (canvasPanel.GetComponent<Image>().GetComponent<RectTransform>().rect.width);
        distToCenter *= canvasPanel.GetComponent<Image>().GetComponent<RectTransform>().transform.lossyScale.x;

        MoveRange = MovePercent * distToCenter;
        Debug.Log("Move range is: " + MoveRange);
    }

    // Update is called once per frame
    void Update()
    {
        // The sine of time since level load swings the offset between -MoveRange and +MoveRange
        // along the left vector from the start position.
        Vector3 pos = startPosition + MoveVector * (MoveRange * Mathf.Sin(Time.timeSinceLevelLoad * MoveSpeed));
        // y is read from the live transform rather than startPosition, so vertical moves made
        // elsewhere are kept.
        pos.y = gameObject.transform.position.y;
        gameObject.transform.position = pos;
    }
}
