/*
 * Holds a dialogue choice as a "kind,value" string, and ParseOption applies it to the
 * DialogueManager. For example, "line,12" sets lineNum to 12, and "scene,3" loads Scene3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Yarn.Unity.Golden
{
    public class ChoiceButton : MonoBehaviour
    {
        public string option;
        public DialogueManager box;

        public void SetText(string newText)
        {
            GetComponentInChildren<Text>().text = newText;
        }

        public void SetOption(string newOption)
        {
            option = newOption;
        }

        public void ParseOption()
        {
            // An option without a comma throws IndexOutOfRangeException on the next line. A
            // non-numeric line value throws in int.Parse.
            string currOption = option.Split(',')[0];
            string value = option.Split(',')[1];

            // playerTalking is cleared for every kind. An unrecognised kind changes nothing else.
            box.playerTalking = false;

            if (currOption == "line")
            {
                box.lineNum = int.Parse(value);
                Debug.Log("Moving to new line: "+ box.lineNum);
                Debug.Log("on next line:" + box.parser.GetContent(box.lineNum + 1));
            }
            else if (currOption == "scene")
            {
                SceneManager.LoadScene("Scene" + value);
            }
        }
    }
}
