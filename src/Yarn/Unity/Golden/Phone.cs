using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// The phone overlay that Name_message lines type into, one bubble per message.
    /// </summary>
    public class Phone : MonoBehaviour
    {
        public bool phoneShown;

        public Transform messageList;

        public GameObject messagePrefab;

        public GameObject mcMessagePrefab;

        private Text currentMessage;

        public void ShowPhone()
        {
            gameObject.SetActive(true);
            phoneShown = true;
        }

        public void HidePhone()
        {
            gameObject.SetActive(false);
            phoneShown = false;
        }

        public void ClearMessages()
        {
            foreach (Transform child in messageList)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// The bubble's first Text shows the name, its second the message.
        /// </summary>
        public void AddMessage(string name, string text, bool isMC)
        {
            GameObject message = Instantiate(isMC ? mcMessagePrefab : messagePrefab, messageList, false);
            Text[] texts = message.GetComponentsInChildren<Text>();
            texts[0].text = name;
            currentMessage = texts[1];
            currentMessage.text = text;
        }

        public void UpdateMessage(string text)
        {
            currentMessage.text = text;
        }
    }
}
