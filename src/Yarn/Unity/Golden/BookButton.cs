/*
 * Opens a book in the reading canvas by triggering the ShowContents animation and filling the
 * title and body from this button's fields. hideContents only resets the title to Library. Every
 * target except BookContentObject is found by object name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    public class BookButton : MonoBehaviour
    {
        public GameObject BookContentObject;

        [TextArea(3, 10)]
        public string text;
        public string bookTitle;

        public void showContents()
        {
            GameObject.Find("CanvasReading").GetComponent<Animator>().SetTrigger("ShowContents");
            GameObject.Find("BookTitle").GetComponent<Text>().text = bookTitle;
            BookContentObject.transform.Find("Text").GetComponent<Text>().text = text;
        }

        public void hideContents()
        {
            GameObject.Find("BookTitle").GetComponent<Text>().text = "Library";
        }
    }
}
