/*
 * Fills one comment entry with its text, speaker name and picture. For the speaker MC, the name
 * comes from the $MC variable in GoldenVariableStorage when that value differs from Value.NULL;
 * otherwise MC is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    public class Comment : MonoBehaviour
    {
        public GameObject commentText;
        public GameObject characterName;
        public GameObject characterDisplayPic;

        public void setText(string newText)
        {
            commentText.GetComponent<Text>().text = newText;
        }

        public void setCharacter(string name, Sprite characterSprite)
        {
            // set texts
            string newName = name;
            if (name == "MC")
            {
                Debug.Log("Changing name");
                // The storage is looked up twice by FindObjectOfType. The name stays MC when $MC
                // compares equal to Value.NULL.
                if (FindObjectOfType<GoldenVariableStorage>().GetValue("$MC") != Value.NULL)
                {
                    newName = FindObjectOfType<GoldenVariableStorage>().GetValue("$MC").AsString;
                    Debug.Log(newName);
                }
                else
                {
                    Debug.Log("Change name failed");
                }

            }
            characterName.GetComponent<Text>().text = newName;

            // Set Sprite
            characterDisplayPic.GetComponent<Image>().sprite = characterSprite;
        }
    }
}
