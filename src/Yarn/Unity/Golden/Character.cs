/*
 * One on-screen character driven by Yarn commands. setsprite changes the pose by name,
 * positionsprite moves it left, right or middle, and show and hide toggle the object. Awake builds
 * the pose table, takes the name from the GameObject and tries to start at pose Nt in the middle.
 * Pose and position remember their last value so repeats are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Yarn.Unity.Golden
{
    public class Character : MonoBehaviour
    {
        public string characterName;
        public CharacterSprite[] characterSprites;
        public Dictionary<string, Sprite> characterPoses;
        string currentPose;
        string currentPosition;
        private bool isAwake;

        public void Awake()
        {
            isAwake = true;
            // The Inspector value is overwritten by the GameObject's name.
            characterName = gameObject.name;
            Debug.Log("Is awake: " + characterName);
            characterPoses = new Dictionary<string, Sprite>();
            foreach (CharacterSprite s in characterSprites)
            {
                characterPoses[s.pose] = s.image;
            }
            currentPose = string.Empty;
            currentPosition = string.Empty;
            // A failure here, such as a missing Nt pose, is logged so Awake still finishes. If
            // UseSprite throws, SetSpritePosition is skipped too.
            try
            {
                UseSprite("Nt");
                SetSpritePosition("middle");
            }
            catch (System.Exception e)
            {
                Debug.Log("Can't set to neutral middle (probably MC)");
                Debug.Log(e);
            }
        }

        [YarnCommand("setsprite")]
        public void UseSprite(string spriteName)
        {
            List<string> ignoredNames = new List<string>();
            ignoredNames.Add(currentPose);
            ignoredNames.Add("None");

            // A request equal to the current pose or to None leaves the sprite unchanged.
            if (!ignoredNames.Contains(spriteName))
            {
                // An unknown pose throws KeyNotFoundException before currentPose changes.
                Sprite s = characterPoses[spriteName];
                GetComponent<SpriteRenderer>().sprite = s;
                currentPose = spriteName;
                Debug.Log("currentPose: " + currentPose + "| s.name: " + s.name);
            }
        }

        [YarnCommand("positionsprite")]
        public void SetSpritePosition(string position)
        {
            List<string> ignoredNames = new List<string>();
            ignoredNames.Add(currentPosition);
            ignoredNames.Add("None");

            if (!ignoredNames.Contains(position))
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();

                // Matching ignores case. left or l goes to x -1.5, right or r to 1.5, and middle
                // or n to 0, all at y -0.4.
                if (position.ToLower() == "left" || position.ToLower() == "l")
                {
                    sr.transform.position = new Vector3(-1.5f, -0.4f);
                }
                else if (position.ToLower() == "right" || position.ToLower() == "r")
                {
                    sr.transform.position = new Vector3(1.5f, -0.4f);
                }
                else if (position.ToLower() == "middle" || position.ToLower() == "n")
                {
                    sr.transform.position = new Vector3(0, -0.4f, 0);
                }
                // An unrecognised value moves nothing but still becomes currentPosition, so
                // repeating it is ignored.
                currentPosition = position;
            }
        }

        [YarnCommand("show")]
        public void ShowCharacter()
        {
            Debug.Log("Show character " + characterName);
            gameObject.SetActive(true);
        }

        [YarnCommand("hide")]
        public void HideCharacter()
        {
            Debug.Log("Hid character " + characterName);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// isAwake is set only in Awake, so this reports whether Awake has run.
        /// </summary>
        public bool IsAwake()
        {
            return isAwake;
        }

        [System.Serializable]
        public struct CharacterSprite
        {
            public string pose;
            public Sprite image;
        }
    }
}
