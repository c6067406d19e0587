/*
 * Fills one feed card with its opening text, author name and picture, and count, and shows an
 * unread border until the card's node name appears among the visited nodes. Opening the card first
 * clears the comments held by the SNManager above it, then has the DialogueRunner start the node
 * named threadName.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// One thread in the social network feed. Its Button's click calls OpenThread.
    /// </summary>
    public class ThreadCard : MonoBehaviour
    {
        public Text threadText;
        public Text characterName;
        public Image characterDisplayPic;
        public Text nodeCount;
        public GameObject unreadBorder;

        public string threadName;

        public void setText(string newText)
        {
            threadText.text = newText;
        }

        /// <summary>
        /// "MC" shows the $MC story variable when it is set, as Comment does.
        /// </summary>
        public void setCharacter(string name, Sprite characterSprite)
        {
            string newName = name;
            // GoldenVariableStorage gives Value.NULL for a name it doesn't hold, so until the name
            // prompt stores $MC the card shows the literal "MC".
            if (name == "MC" && FindObjectOfType<GoldenVariableStorage>().GetValue("$MC") != Value.NULL)
            {
                newName = FindObjectOfType<GoldenVariableStorage>().GetValue("$MC").AsString;
            }
            characterName.text = newName;
            characterDisplayPic.sprite = characterSprite;
        }

        public void setThreadName(string newThreadName)
        {
            threadName = newThreadName;
        }

        public void setNodeCount(int count)
        {
            nodeCount.text = count.ToString();
        }

        public void UpdateUnreadBorder(List<string> visitedNodes)
        {
            // List.Contains compares exactly and case-sensitively, so "Intro" and "intro" count as
            // different nodes.
            unreadBorder.SetActive(!visitedNodes.Contains(threadName));
        }

        public void OpenThread()
        {
            Debug.Log("Opening thread " + threadName);
            // GetComponentInParent checks this card's own object first, then its ancestors;
            // RemoveComments runs before StartDialogue begins the node.
            GetComponentInParent<SNManager>().RemoveComments();
            FindObjectOfType<DialogueRunner>().StartDialogue(threadName);
        }
    }
}
