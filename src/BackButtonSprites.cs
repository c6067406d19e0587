/*
 * Maps names to sprites set in the Inspector and swaps the button's Image sprite by name. Awake
 * must run before ChangeButtonImage is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackButtonSprites : MonoBehaviour
{
    public BackButtonSprite[] backButtonSprites;
    public Dictionary<string, Sprite> backButtons;

    private void Awake()
    {
        backButtons = new Dictionary<string, Sprite>();
        foreach (BackButtonSprite s in backButtonSprites)
        {
            // Indexer assignment means a repeated name keeps the last sprite instead of throwing.
            backButtons[s.name] = s.image;
        }
    }

    public void ChangeButtonImage(string spriteName)
    {
        // An unknown name throws KeyNotFoundException.
        Sprite buttonSprite = backButtons[spriteName];
        this.gameObject.GetComponent<Image>().sprite = buttonSprite;
    }

    [System.Serializable]
    public struct BackButtonSprite
    {
        public string name;
        public Sprite image;
    }
}
