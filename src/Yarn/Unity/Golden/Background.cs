/*
 * Holds named background sprites. The Yarn command setsprite swaps the SpriteRenderer's sprite by
 * name, using a lookup table that Awake builds from the Inspector array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    public class Background : MonoBehaviour
    {
        public BackgroundSprite[] backgroundSprites;
        public Dictionary<string, Sprite> backgrounds;

        void Awake()
        {
            backgrounds = new Dictionary<string, Sprite>();
            foreach (BackgroundSprite s in backgroundSprites)
            {
                // Duplicate names keep the last sprite.
                backgrounds[s.name] = s.image;
            }
        }

        [YarnCommand("setsprite")]
        public void ChangeBackground(string spriteName)
        {
            Debug.Log("Changing background to: " + spriteName);
            // An unknown name throws KeyNotFoundException, so the sprite is left unchanged.
            Sprite backgroundSprite = backgrounds[spriteName];
            this.gameObject.GetComponent<SpriteRenderer>().sprite = backgroundSprite;
        }

        [System.Serializable]
        public struct BackgroundSprite
        {
            public string name;
            public Sprite image;
        }
    }
}
