/*
 * Each frame, sets this RectTransform's height from its direct child count. Each child adds
 * BUTTON_HEIGHT plus padding, and one more padding is added at the end, so three children at the
 * defaults give 3 × 170 + 20 = 530.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLogExpander : MonoBehaviour
{

    public float BUTTON_HEIGHT = 150f;
    public float PADDING_AJDUSTMENT = 20f;

    void Update()
    {
        RectTransform rectTransform = (RectTransform)transform;
        float height = 0;
        foreach (RectTransform child in rectTransform) {
            height += (BUTTON_HEIGHT + PADDING_AJDUSTMENT);
        }

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height + PADDING_AJDUSTMENT);
    }
}
