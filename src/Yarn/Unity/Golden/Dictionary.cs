/*
 * Writes a word, its part of speech and its definition into three Text fields, and flips the panel
 * between hidden and shown, keeping isHidden and the object's active state in step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// The glossary panel for the word of the current line.
    /// </summary>
    public class Dictionary : MonoBehaviour
    {
        public bool isHidden = true;

        public Text wordText;

        public Text partOfSpeechText;

        public Text definitionText;

        public void SetText(string word, string partOfSpeech, string definition)
        {
            wordText.text = word;
            partOfSpeechText.text = partOfSpeech;
            definitionText.text = definition;
        }

        public void ToggleDictionary()
        {
            // isHidden starts true, so the first toggle activates the panel.
            isHidden = !isHidden;
            gameObject.SetActive(!isHidden);
        }
    }
}
