using UnityEngine;

public class ScrollExpander : MonoBehaviour
{
    /// <summary>
    /// Sets the height to the sum of the active children's heights.
    /// </summary>
    public void ForceExpand()
    {
        RectTransform rectTransform = (RectTransform)transform;
        float height = 0;
        foreach (RectTransform child in rectTransform)
        {
            if (child.gameObject.activeSelf)
            {
                height += child.sizeDelta.y;
            }
        }

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
    }
}
