/*
 * Drives the social network from Yarn dialogue in two modes set by initializing. While
 * initializing, a run counts a node's lines, keeps its first speaker and text, stops at the first
 * options and then hands these to threadList as a thread card. Otherwise each line becomes a
 * comment on board, scrolled to and held until a tap, options wait on optionButtons until
 * SetOption is called, and completion records the thread as read. DialogueStarted runs first,
 * loading the save and resetting the thread's name and count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// Dialogue UI of the social network. While initializing, each day node becomes a thread card;
    /// otherwise an opened thread's lines come as comments, one tap at a time.
    /// </summary>
    public class GoldenSNSUI : DialogueUIBehaviour
    {
        public bool initializing;

        public string currentDay;

        public SNManager threadList;

        public SNManager board;

        public List<Button> optionButtons;

        private string threadName;

        private int numberOfLines;

        private string firstCharacter;

        private string firstText;

        private OptionChooser SetSelectedOption;

        void Awake()
        {
            // With CURRENT_DAY 3 this gives "Day3".
            currentDay = "Day" + ApplicationModel.CURRENT_DAY;
        }

        public override IEnumerator DialogueStarted()
        {
            // Replaces Game.current with the saved progress, or a new Game when no save exists, so
            // the read-thread check at completion sees saved state.
            SaveLoad.Load();
            threadName = GetComponent<DialogueRunner>().currentNodeName;
            // Reset each run so a count from an earlier node does not carry over.
            numberOfLines = 0;
            yield break;
        }

        public override IEnumerator RunLine(Yarn.Line line)
        {
            // Same form as the dialogue screen's lines: Name[,position][,pose]: "text"
            Match match = Regex.Match(line.text, "(?<character_string>.+):\\s*\"(?<dialogue_text>.*)\"(;.*|\\s*)");
            // For Mia,left,happy: "Hi there" only "Mia" is kept as the speaker, with "Hi there" as
            // the text.
            string characterName = match.Result("${character_string}").Split(',')[0].Trim();
            string text = match.Result("${dialogue_text}");

            if (initializing)
            {
                if (numberOfLines == 0)
                {
                    firstCharacter = characterName;
                    firstText = text;
                }
                // Only lines before the first options are counted, since RunOptions stops the
                // runner in this mode.
                numberOfLines++;
                yield break;
            }

            Transform comment = board.AddComment(characterName, text);
            if (board.isAnimating)
            {
                // A running scroll is stopped before the move to the new comment starts.
                board.StopMoveCoroutine();
            }
            board.MoveToObject(comment.gameObject);

            // The frame that opened the thread or picked an option does not count as a tap.
            yield return null;
            while (!Input.GetMouseButtonUp(0))
            {
                yield return null;
            }
        }

        public override IEnumerator RunOptions(Yarn.Options optionsCollection, OptionChooser optionChooser)
        {
            if (initializing)
            {
                GetComponent<DialogueRunner>().Stop();
                yield break;
            }

            // optionButtons needs at least as many buttons as the node offers options; button i
            // shows option i.
            for (int i = 0; i < optionsCollection.options.Count; i++)
            {
                optionButtons[i].gameObject.SetActive(true);
                optionButtons[i].GetComponentInChildren<Text>().text = optionsCollection.options[i];
            }
            SetSelectedOption = optionChooser;
            // SetOption calls the chooser and clears it, which ends this wait.
            while (SetSelectedOption != null)
            {
                yield return null;
            }
            foreach (Button optionButton in optionButtons)
            {
                optionButton.gameObject.SetActive(false);
            }
        }

        public void SetOption(int selectedOption)
        {
            Debug.Log("Option " + (selectedOption + 1) + " chosen");
            SetSelectedOption(selectedOption);
            SetSelectedOption = null;
        }

        public override IEnumerator RunCommand(Yarn.Command command)
        {
            Debug.Log("Command: " + command.text);
            yield break;
        }

        public override IEnumerator DialogueComplete()
        {
            if (initializing)
            {
                // A node without lines, such as one only making Snap posts, gives no card.
                if (numberOfLines > 0)
                {
                    threadList.AddThreadCard(firstCharacter, firstText, threadName, numberOfLines);
                }
                threadList.isInitializing = false;
                yield break;
            }

            board.AddEndOfThreadMarker();
            // A thread is recorded only once, however often it is reread.
            if (!Game.current.visitedNodesSNS.Contains(threadName))
            {
                Game.current.visitedNodesSNS.Add(threadName);
            }
            // UpdateUnread saves the progress before it reads it.
            threadList.UpdateUnread();
        }
    }
}
