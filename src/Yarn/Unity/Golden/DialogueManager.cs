using UnityEngine;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// Holds the dialogue file's lines and the line the player is on, for ChoiceButton.
    /// </summary>
    public class DialogueManager : MonoBehaviour
    {
        public bool playerTalking;
        public int lineNum;
        public DialogueParser parser;
    }
}
