/*
 * Lays out post cards vertically inside a RectTransform and grows the container to fit them. Start
 * creates three cards. AddCard places each new card below the earlier ones by count, names it,
 * stores it in the cards dictionary and resizes the container. GetLastCardPos finds the lowest
 * card by world y, though AddCard only logs its result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    public class CardContainer : MonoBehaviour
    {
        public Transform cardPrefab;
        public float cardHeight;

        public Dictionary<string, PostCard> cards;

        public float cardSpacing;

        // Start is called before the first frame update
        void Start()
        {
            // Spacing and height set here replace any Inspector values.
            cards = new Dictionary<string, PostCard>();
            cardSpacing = 25;
            cardHeight = 200;

            AddCard("test");
            AddCard("testTwo");
            AddCard("testThree");
        }

        // Update is called once per frame
        void Update()
        {

        }

        public Vector3[] GetLastCardPos()
        {
            List<string> postCardNames = new List<string>(cards.Keys);
            // With no cards, the container's local origin is returned as the world point followed
            // by the local point, the same order as the other branch.
            if (postCardNames.Count == 0)
            {
                Vector3 pos = new Vector3(0, 0, 0);
                Vector3 globalPos = gameObject.GetComponent<RectTransform>().TransformPoint(pos);
                Vector3[] posAndGlobalPos = { globalPos, pos };
                return posAndGlobalPos;
            }
            else
            {
                Vector3 maxPos = new Vector3(0, 0, 0);
                string maxPosName = string.Empty;
                bool firstRun = true;
                foreach (string name in postCardNames)
                {
                    Vector3 currPos = cards[name].card.GetComponent<RectTransform>().position;
                    // The first card seeds the pick. After that, a smaller world y replaces it,
                    // and ties keep the earlier card.
                    if (firstRun)
                    {
                        maxPosName = name;
                        maxPos = currPos;
                        firstRun = false;
                    }
                    else if (currPos.y < maxPos.y)
                    {
                        maxPosName = name;
                        maxPos = currPos;
                    }
                }

                // Index 0 is the card's world position and index 1 its anchored position.
                Vector3[] posAndGlobalPos = { maxPos, cards[maxPosName].card.GetComponent<RectTransform>().anchoredPosition3D };
                return posAndGlobalPos;
            }
        }

        public void AddCard(string cardName)
        {
            // The names are captured before the new card is stored, so Count is the new card's
            // zero-based index.
            List<string> postCardNames = new List<string>(cards.Keys);
            Vector3[] posAndGlobalPos = GetLastCardPos();
            Debug.Log("currentposition: " + posAndGlobalPos[1]);

            Transform postItem = Instantiate(cardPrefab, this.gameObject.transform, true);

            RectTransform rt = postItem.gameObject.GetComponent<RectTransform>();
            // The offsets and the sizeDelta below both narrow the card by 100 on each side.
            rt.offsetMin = new Vector2(100, 0);
            rt.offsetMax = new Vector2(-100, 0);
            // Card n sits at y = -(spacing + (spacing + height) * n). With 25 and 200, cards land
            // at -25, -250 and -475.
            rt.anchoredPosition3D = new Vector3(0, -(cardSpacing + (cardSpacing + cardHeight) * postCardNames.Count), 0);

            rt.localScale = new Vector3(1, 1, 1);
            rt.sizeDelta = new Vector2(-200, cardHeight);
            postItem.gameObject.name = cardName;
            // Re-adding an existing name replaces its dictionary entry, but the earlier card
            // object stays in the hierarchy.
            cards[cardName] = new PostCard(cardName, postItem.gameObject);

            List<string> newLength = new List<string>(cards.Keys);
            // The height covers every card plus one trailing spacing. Three cards give 225 * 3 +
            // 25 = 700.
            float newHeight = ((cardSpacing + cardHeight) * newLength.Count) + cardSpacing;
            Debug.Log("New height: " + newHeight);

            float currHeight = gameObject.GetComponent<RectTransform>().rect.height;

            // delta is only logged. The size set below is the full newHeight.
            float delta = newHeight - currHeight;
            Debug.Log("Delta : " + delta);
            // Height becomes newHeight when the container's y anchors coincide. An x of 0 keeps
            // the width equal to the anchors' span.
            gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight);
        }

        [System.Serializable]
        public struct PostCard
        {
            public string cardName;
            public GameObject card;

            public PostCard(string _cardName, GameObject _card)
            {
                this.cardName = _cardName;
                this.card = _card;
            }
        }
    }
}
