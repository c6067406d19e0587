using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// Holds only empty Unity callbacks and a private PostCard struct.
    /// </summary>
    public class Card : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        void AddCard()
        {

        }

        [System.Serializable]
        private struct PostCard
        {
            public string cardName;
            public GameObject card;
        }
    }
}
