/*
 * Presents Yarn dialogue: each line is parsed into speaker, pose, position and text, character
 * sprites under a container are shown, hidden or dimmed, and the text is typed out either in the
 * dialogue box or as a phone message. RunLine then waits for a tap, a click or a fast-forward
 * timer before it returns. LateUpdate turns short taps or clicks into one of three things:
 * finishing the typing animation, closing the glossary panel, or setting keyPressed, which RunLine
 * polls. RunOptions fills option buttons and loops until SetOption clears the stored chooser, and
 * RunCommand handles text commands such as character retention, shaking, name entry and phone
 * control. The coroutines and the per-frame input handler coordinate only through shared flags:
 * keyPressed, textIsAnimating, isMessage, inputFieldIsRunning, waitingForExtraClick and
 * fastForward.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// Represents a visual Unity element for in-game dialogue with the player
    /// </summary>
    public class GoldenDialogueUI : DialogueUIBehaviour
    {
        /// <summary>
        /// Word lists used by ParseCharacterDetails to tell command names and position words apart;
        /// created in Awake.
        /// </summary>
        private ReservedWords reserve;

        /// <summary>
        /// Speaker of the previous line as RunLine resolved it. A change in this value decides
        /// whether the previous character is hidden or darkened, and ShowMessage reads it for the
        /// sender name. Awake resets it to empty, so the first line always counts as a change.
        /// </summary>
        private string currentCharacterName = "initial";

        public GameObject dialogueContainer;

        public GameObject phoneContainer;

        /// <summary>
        /// Seconds waited after each typed character. Each WaitForSeconds lasts at least one frame,
        /// so at 60 fps the 0.01 default gives about one character per frame.
        /// </summary>
        public float textSpeed = 0.01f;

        public Text lineText;
        
        public Text phoneLineText;

        public Text characterNameText;

        /// <summary>
        /// Text of the current line after variable substitution and glossary highlighting. The
        /// typing coroutines, the stop methods and the text log all read it.
        /// </summary>
        private string dialogue = string.Empty;

        /// <summary>
        /// Chooser delegate held while options are on screen; a non-null value keeps RunOptions
        /// waiting until SetOption invokes and clears it.
        /// </summary>
        private OptionChooser SetSelectedOption;

        public List<Button> optionButtons;

        public GameObject blackUnderlay;

        public GameObject dialoguePanel;

        public GameObject characterContainer;

        /// <summary>
        /// Character most recently shown or looked up. The next speaker change hides or darkens
        /// this one, and pose and position are applied to it.
        /// </summary>
        public Character currentCharacter;

        /// <summary>
        /// While this log reports isRunning, LateUpdate ignores all dialogue input.
        /// </summary>
        public TextLogManager textLog;

        public ScrollRect scrollRect;

        /// <summary>
        /// Set by LateUpdate on a qualifying tap or click and consumed by RunLine. While it is
        /// still true, LateUpdate takes no more input, so one press cannot count twice.
        /// </summary>
        private bool keyPressed;

        /// <summary>
        /// True while either typing coroutine runs; a tap then finishes the animation instead of
        /// advancing to the next line.
        /// </summary>
        private bool textIsAnimating;

        /// <summary>
        /// Handle of the running text-typing coroutine, kept so StopTextAnimation can stop that
        /// exact instance.
        /// </summary>
        private IEnumerator animateTextCoroutine;

        /// <summary>
        /// Handle of the running phone-message coroutine, used the same way by
        /// StopMessageAnimation.
        /// </summary>
        private IEnumerator animateMessageCoroutine;

        public CameraShaker camerashaker;

        public ContinueIconManager continueIcon;

        /// <summary>
        /// Toggled by the retainchars commands. When false, the previous speaker is hidden on a
        /// speaker change; when true, it stays on screen but is darkened.
        /// </summary>
        private bool retainCharacters;

        /// <summary>
        /// Mouse position sampled on the previous frame while the button is held, used to
        /// accumulate drag distance.
        /// </summary>
        private Vector3 currentMousePosition = new Vector3(0, 0, 0);

        /// <summary>
        /// Set by UI buttons so that the same press is not also read as dialogue input; LateUpdate
        /// skips the frame that sees it and clears it.
        /// </summary>
        private bool buttonClicked = false;

        /// <summary>
        /// Total pointer travel in pixels since the press began. A release counts as a tap only
        /// while this stays within dragTolerance times the screen height; with the 0.05 default on
        /// a 1080-pixel-high screen, up to 54 pixels still counts.
        /// </summary>
        private double distDragged = 0;

        public GameObject backButton;
        
        /// <summary>
        /// Fraction of Screen.height a press may travel and still count as a tap rather than a drag
        /// or scroll.
        /// </summary>
        public float dragTolerance = 0.05f;

        public GameObject InputPrefab;

        public GameObject InputCanvas;

        public Transform inputParentName;

        private IEnumerator collectNameCoroutine;

        /// <summary>
        /// True while the name-entry prefab is open; RunLine waits on it and LateUpdate ignores
        /// input.
        /// </summary>
        private bool inputFieldIsRunning;

        public Phone currentPhone;

        /// <summary>
        /// Set by requireClick; RunLine will not start the next line until a tap or click in
        /// LateUpdate clears it.
        /// </summary>
        public bool waitingForExtraClick;

        /// <summary>
        /// True when the current line goes to the phone, so taps stop the message animation instead
        /// of the text animation.
        /// </summary>
        private bool isMessage;
        public GameObject FFButton;

        /// <summary>
        /// When true, each line is shown in full at once and RunLine advances after
        /// fastForwardSpeed seconds without input.
        /// </summary>
        public bool fastForward = false;

        /// <summary>
        /// Seconds each line stays up during fast forward; 0.1 allows at most about ten lines per
        /// second.
        /// </summary>
        public float fastForwardSpeed = 0.1f;
        
        /// <summary>
        /// Glossary panel; while it is not hidden, a tap closes it instead of advancing the
        /// dialogue.
        /// </summary>
        public Dictionary vnDictionary;

        /// <summary>
        /// Shown only for lines that contain glossary markup.
        /// </summary>
        public GameObject DictionaryButton;

        /// <summary>
        /// Only dialogueContainer and blackUnderlay are null-checked here, so lineText, InputCanvas
        /// and characterContainer must be assigned in the scene.
        /// </summary>
        void Awake()
        {
            // Start by hiding the container, line and option buttons
            if (dialogueContainer != null) dialogueContainer.SetActive(false);
            if (blackUnderlay != null) blackUnderlay.SetActive(false);
            lineText.gameObject.SetActive(false);
            InputCanvas.SetActive(false);

            foreach (var button in optionButtons)
            {
                button.gameObject.SetActive(false);
            }
            foreach (Transform child in characterContainer.GetComponent<Transform>())
            {
                child.gameObject.SetActive(false);
            }

            // Lookup state is reset here, after every character child has been deactivated, so the
            // first line treats its speaker as new.
            reserve = new ReservedWords();
            currentCharacterName = string.Empty;
            retainCharacters = false;
            hideButtons();
        }

        // Used to set the boolean when buttons are clicked, to avoid registering the clicks as
        // being input for dialogue
        public void ButtonClicked()
        {
            buttonClicked = true;
        }

        // Used to toggle when the buttons are in play or not
        public void ButtonClicked(bool isTrue)
        {
            buttonClicked = isTrue;
        }

        /// <summary>
        /// Hides the dialogue box and holds the next RunLine until another tap or click clears
        /// waitingForExtraClick.
        /// </summary>
        public void requireClick ()
        {
            if (dialogueContainer != null) dialogueContainer.SetActive(false);
            waitingForExtraClick = true;
        }
        private void LateUpdate()
        {
            // All pointer handling is skipped while name entry or the text log is open, so touches
            // there never advance the dialogue.
            if(!inputFieldIsRunning && !textLog.isRunning)
            {
                // iOS and Android Support
                if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    if(!keyPressed && !buttonClicked)
                    {
                        if(Input.touchCount > 0)
                        {
                            // Only the first touch is read; extra fingers are ignored.
                            Touch input = Input.GetTouch(0);
                            switch (input.phase)
                            {
                                case TouchPhase.Began:
                                    Debug.Log("Touch began");
                                    // A new touch resets the accumulated distance so that each
                                    // gesture is measured on its own.
                                    distDragged = 0;
                                    break;

                                case TouchPhase.Moved:
                                    // Adds the straight-line length of this frame's movement; a
                                    // move of 3 by 4 pixels adds 5.
                                    distDragged += Math.Sqrt(Math.Pow(input.deltaPosition.x, 2) + Math.Pow(input.deltaPosition.y, 2));
                                    break;

                                case TouchPhase.Ended:
                                    Debug.Log("Touch ended");
                                    // Short touches act in priority order: finish typing first,
                                    // then close an open glossary, and only then advance.
                                    if(distDragged <= dragTolerance*Screen.height)
                                    {
                                        if(textIsAnimating)
                                        {
                                            if(!isMessage)
                                            {
                                                StopTextAnimation();
                                            }
                                            else
                                            {
                                                StopMessageAnimation();
                                            }
                                        }
                                        else
                                        {
                                            // With the glossary open, the tap only closes it and
                                            // keyPressed stays false, so the line does not
                                            // advance.
                                            if (!vnDictionary.isHidden)
                                            {
                                                vnDictionary.ToggleDictionary();
                                            }
                                            else
                                            {
                                                keyPressed = true;
                                                waitingForExtraClick = false;
                                            }
                                            Debug.Log("Movement within tolerance");
                                        }
                                    }
                                    break;

                            }
                            
                        }
                    }
                    else if(buttonClicked)
                    {
                        // Clearing the flag here means a button press blocks dialogue input for
                        // just the frame that sees it.
                        buttonClicked = false;
                    }
                }
                // PC Support
                else
                {
                    if(!keyPressed && !buttonClicked)
                    {
                        if(Input.GetMouseButtonDown(0))
                        {
                            // Mouse down starts a fresh measurement from the current pointer
                            // position.
                            distDragged = 0;
                            currentMousePosition = Input.mousePosition;
                        }
                        else if(Input.GetMouseButton(0))
                        {
                            // Adds the distance moved since the previous frame and moves the
                            // anchor forward, so a drag back to the start still counts its full
                            // path.
                            distDragged += Math.Sqrt(Math.Pow(Input.mousePosition.x - currentMousePosition.x, 2) + Math.Pow(Input.mousePosition.y - currentMousePosition.y, 2));
                            currentMousePosition = Input.mousePosition;
                        }
                        else if(Input.GetMouseButtonUp(0) && distDragged <= dragTolerance*Screen.height)
                        {
                            if(textIsAnimating)
                            {
                                if(!isMessage)
                                {
                                    StopTextAnimation();
                                }
                                else
                                {
                                    StopMessageAnimation();
                                }
                            }
                            else if (!vnDictionary.isHidden)
                            {
                                vnDictionary.ToggleDictionary();
                            }
                            else
                            {
                                keyPressed = true;
                                waitingForExtraClick = false;
                            }
                        }
                    }
                    else if (buttonClicked)
                    {
                        buttonClicked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds name, pose and position entries from the comma-separated speaker part, using
        /// "None" for whatever is not given. "Kai,happy" gives pose happy when happy is not a
        /// position word, while "Kai,left" gives position left. "Kai,left,happy" always reads as
        /// position then pose. A name that is a reserved command gets neutral and middle, and with
        /// four or more parts only the name entry is set.
        /// </summary>
        Dictionary<string, string> ParseCharacterDetails(string[] character_details)
        {
            string character_name = character_details[0];
            Dictionary<string, string> character_dict = new Dictionary<string, string>();
            character_dict["name"] = character_name;
            if (!reserve.IsACommand(character_name.Trim()))
            {
                // Please change convention for characters if the number of parameters exceeds 3
                //      e.g. character_details.Length == 2 is interpreted as an option parameter, but
                //      if there are more unintersted parameters like this in different instances
                //      they will really be differentiated by the position of this in the list
                switch (character_details.Length)
                {
                    case 1:
                        character_dict["pose"] = "None";
                        character_dict["position"] = "None";
                        break;
                    case 2: //It can either be a pose or a position
                        bool isPosition = reserve.IsAPosition(character_details[1].Trim());
                        if (!isPosition)
                        {
                            character_dict["pose"] = character_details[1].Trim();
                            character_dict["position"] = "None";
                        }
                        else
                        {
                            character_dict["pose"] = "None";
                            character_dict["position"] = character_details[1].Trim();
                        }
                        break;
                    case 3: //It will always be a position followed by a pose
                        character_dict["position"] = character_details[1].Trim();
                        character_dict["pose"] = character_details[2].Trim();
                        break;
                }
            }
            else
            {
                character_dict["pose"] = "neutral";
                character_dict["position"] = "middle";
            }
            return character_dict;
        }

        /// <summary>
        /// Show a line of dialogue, gradually
        /// </summary>
        /// <param name="line">Line to show.</param>
        /// <returns></returns>
        public override IEnumerator RunLine(Yarn.Line line)
        {
            // Dialogue does not continue while the player is typing a name.
            while (inputFieldIsRunning)
            {
                yield return null;
            }
            // Held here until the extra tap requested through requireClick arrives.
            while(waitingForExtraClick)
            {
                yield return null;
            }
            // Drops any press registered before this line, so that it cannot skip the new text
            // immediately.
            keyPressed = false;
            lineText.gameObject.SetActive(true);
            Debug.Log("Current RunLine lin: " + CheckVars(line.text));

            // The line must read as name[,position][,pose]: "text", optionally followed by a ";"
            // comment. For Kai,left,happy: "Hi" ; note, character_string is "Kai,left,happy" and
            // dialogue_text is "Hi". If the line does not match, the groups give empty strings. The
            // name then parses as empty and the text is blank.
            const string dialogue_pattern = "(?<character_string>.+):\\s*\"(?<dialogue_text>.*)\"(;.*|\\s*)";
            // Glossary markup reads {word|part of speech|definition}; {casa|noun|house} gives word
            // casa, part of speech noun and definition house. Only the first match in a line is
            // used.
            const string dictionary_pattern = "{(?<word_string>.+)\\|(?<part_of_speech>.+)\\|(?<definition>.+)}";

            Regex dialogue_matcher = new Regex(dialogue_pattern);
            Regex dictionary_matcher = new Regex(dictionary_pattern);
            // CheckVars replaces [variable] references before matching, so names and text may come
            // from stored variables.
            string character_string = dialogue_matcher.Match(CheckVars(line.text)).Groups["character_string"].Value;
            string dialogue_text = dialogue_matcher.Match(CheckVars(line.text)).Groups["dialogue_text"].Value;
            Match dictionary_match = dictionary_matcher.Match(CheckVars(line.text));
            if(dictionary_match.Success)
            {
                Debug.Log("MATCH FOUND");
                string dictionary_text = dictionary_match.Value;
                string dictionary_word = dictionary_match.Result("${word_string}").Trim();
                string dictionary_pos = dictionary_match.Result("${part_of_speech}").Trim();
                string dictionary_definition = dictionary_match.Result("${definition}").Trim();

                Debug.Log("Text: " + dictionary_text);
                Debug.Log("Word: " + dictionary_word);
                Debug.Log("POS: " + dictionary_pos);
                Debug.Log("Defintion: " + dictionary_definition);
                vnDictionary.SetText(dictionary_word, dictionary_pos, dictionary_definition);
                Debug.Log("Old Dialogue Text: " + dialogue_text);
                // Bolded and coloured format
                dialogue_text = dialogue_text.Replace(dictionary_text, "<b><color=#FABF2D>" + dictionary_word + "</color></b>");
                Debug.Log("New Dialogue Text: " + dialogue_text);
                DictionaryButton.SetActive(true);
            }
            else
            {
                Debug.Log("No match found");
                DictionaryButton.SetActive(false);
            } 

            // Set before ShowText or ShowMessage runs, because both of them and the typing
            // coroutines read this field.
            dialogue = dialogue_text;
            // Need to parse the character_string to get the pose and position specified
            // Use commas to delimit each element
            // There will always be the name (followed by an optional pose, and an optional position)
            string[] character_details = character_string.Split(',');
            // Lookups here sit outside the try block below, so a missing key is not caught.
            Dictionary<string, string> details_dict = ParseCharacterDetails(character_details);
            string character_name = details_dict["name"];
            string character_pose = details_dict["pose"];
            string character_position = details_dict["position"];
           
            // Reset for every line; the underscore handling below turns it back on for phone
            // lines.
            isMessage = false;

            try
            {
                Debug.Log("currentCharacterName " + currentCharacterName);
                Debug.Log("character_name " + character_name);
                var transform = characterContainer.GetComponent<Transform>();
                string currentCharacterNameString;
                // For a name with an underscore, the part after it is compared with the previous
                // speaker, so "Stranger_Kai" compares as "Kai".
                if(character_name.Split('_').Length > 1)
                {
                    currentCharacterNameString = character_name.Split('_')[1];
                }
                else
                {
                    currentCharacterNameString = character_name;
                }
                // Reacts only to a speaker change, and never when the previous speaker was
                // "Empty".
                if (currentCharacterNameString != currentCharacterName && currentCharacterName != "Empty")
                {
                    // Keep the characters in their last position (aka, don't hide them) if retainChars is False
                    if (retainCharacters == false)
                    {
                        try
                        {
                            currentCharacter.HideCharacter();
                        }
                        catch (Exception e)
                        {
                            Debug.Log("Error: " + e);
                        }
                    }
                    // OTHERWISE - darken the previous characters
                    else if(character_name != "MC" && character_name != "Empty" && currentCharacterNameString != currentCharacter.name)
                    {
                        Debug.Log(currentCharacterNameString + "!=" + currentCharacter.name + " Darkened " + currentCharacter.name);
                        currentCharacter.GetComponent<SpriteRenderer>().sortingOrder = 0;
                        currentCharacter.GetComponent<SpriteRenderer>().color = new Vector4(94/255f, 94/255f, 94/255f, 255/255f);
                    }
                }
                // The player becomes the stored $MC name plus "_MC", such as "Alex_MC", which the
                // underscore branch recognises so that no sprite is looked up. If $MC is unset,
                // the previous speaker name is kept.
                if (character_name == "MC")
                {
                    
                    if (GetComponentInParent<GoldenVariableStorage>().GetValue("$MC") != Value.NULL)
                    {
                        currentCharacterName = GetComponentInParent<GoldenVariableStorage>().GetValue("$MC").AsString + "_MC";
                    }
                }
                else
                {
                    currentCharacterName = character_name;
                    Debug.Log("currentCharacterName" + currentCharacterName);
                }
                // A second part of "message", in any case, routes the line to the phone;
                // "Kai_message" sends as "Kai" and sets isMessage.
                if(currentCharacterName.Split('_').Length > 1)
                {
                    if(currentCharacterName.Split('_')[1].ToLower() == "message")
                    {
                        Debug.Log("HERE");
                        currentCharacterName = character_name.Split('_')[0];
                        isMessage = true;
                        try
                        {
                            currentPhone.ShowPhone();
                            dialogueContainer.SetActive(false);
                        }
                        catch(Exception e)
                        {
                            Debug.Log(e);
                        }
                    }
                    else
                    {
                        try
                        {
                            if(currentCharacterName.Split('_')[1] != "MC")
                            {
                                // The part before the underscore is tried first as a child name.
                                // When Find returns null, the GetComponent call throws, and the
                                // catch falls back to the part after the underscore.
                                currentCharacter = transform.Find(currentCharacterName.Split('_')[0]).GetComponent<Character>();
                                currentCharacter.ShowCharacter();
                                currentCharacter.GetComponent<SpriteRenderer>().color = new Vector4(255/255f, 255/255f, 255/255f, 255/255f);
                                Debug.Log("WATCH OUT" + currentCharacter.name);
                                currentCharacter.GetComponent<SpriteRenderer>().sortingOrder = 1;
                            }
                        }
                        // If alias does not exist, just show the character specified
                        catch(Exception)
                        {
                            Debug.Log("ERROR: ALIASED CHARACTER NOT FOUND " + currentCharacterName);
                            try
                            {
                                currentCharacter = transform.Find(currentCharacterName.Split('_')[1]).GetComponent<Character>();
                                currentCharacter.ShowCharacter();
                                currentCharacter.GetComponent<SpriteRenderer>().color = new Vector4(255/255f, 255/255f, 255/255f, 255/255f);

                            }
                            catch(Exception)
                            {
                                Debug.Log("ERROR: ALIASED CHARACTER STILL NOT FOUND " + currentCharacterName.Split('_')[1]);
                            }
                        }
                        // From here on the field holds the part after the underscore, such as "MC"
                        // for the player, which the next line's speaker comparison uses.
                        currentCharacterName = currentCharacterName.Split('_')[1];
                    }
                }
                else
                {
                    try
                    {
                        // A name without an underscore is looked up directly, shown at full
                        // brightness and brought to the front with sorting order 1.
                        currentCharacter = transform.Find(currentCharacterName).GetComponent<Character>();
                        currentCharacter.ShowCharacter();
                        currentCharacter.GetComponent<SpriteRenderer>().color = new Vector4(255/255f, 255/255f, 255/255f, 255/255f);
                        currentCharacter.GetComponent<SpriteRenderer>().sortingOrder = 1;
                    }
                    catch(Exception)
                    {
                        Debug.Log("ERROR: CHARACTER NOT FOUND " + currentCharacterName);
                    }
                }
                // Pose and position go to currentCharacter. After a failed lookup, or on a player
                // line, that is still the previous character, and any exception lands in the outer
                // catch.
                if (currentCharacterName != "Empty")
                {
                    currentCharacter.UseSprite(character_pose);
                    currentCharacter.SetSpritePosition(character_position);
                }
            }
            catch (Exception ie)
            {
                // Errors in character staging are only logged, so the line's text is still shown.
                Debug.Log(ie);
            }

            // Show the text
            if(!isMessage)
            {
                dialogueContainer.SetActive(true);
                // The displayed name is the part before any underscore; ShowText replaces "mc"
                // with the stored player name.
                ShowText(character_name.Split('_')[0].Trim());
                if(fastForward)
                {
                    // The coroutine has already typed its first character; stopping it now shows
                    // the whole line at once.
                    StopTextAnimation();
                }
            }
            else
            {
                ShowMessage();
                if(fastForward)
                {
                    StopMessageAnimation();
                }
            }
            // Wait for any user input or if fast forwarding, wait for appropriate amount of time before continuing
            float timeSincePrevLine = 0;
            // Exits on a press, or once fast forward has run longer than fastForwardSpeed. At 60
            // fps with 0.1 that takes about 7 frames, and the timer only counts frames while fast
            // forward is on.
            while (!keyPressed && !(timeSincePrevLine > fastForwardSpeed && fastForward))
            {
                yield return null;
                if(fastForward)
                {
                    timeSincePrevLine += Time.deltaTime;
                }
            }
            // Consumes the press so that it does not also skip the next line.
            keyPressed = false;
            // Fast forward turned on mid-line leaves the line typing, so it is finished here
            if(textIsAnimating)
            {
                if(!isMessage)
                {
                    StopTextAnimation();
                }
                else
                {
                    StopMessageAnimation();
                }
            }

            // Hide the text again after the user input has been recognised
            lineText.gameObject.SetActive(false);

        }

        /// <summary>
        /// Show a list of options, and wait for the player to make a selection.
        /// </summary>
        /// <returns>An IEnumerator, so this method can be run as a coroutine.</returns>
        public override IEnumerator RunOptions(Yarn.Options optionsCollection, OptionChooser optionChooser)
        {
            // Display each option in a button, and make it visible
            int i = 0;
            foreach (string optionString in optionsCollection.options)
            {
                // Needs at least as many buttons as options; the index is not checked against the
                // button count.
                optionButtons[i].gameObject.SetActive(true);
                Debug.Log("OPTION BUTTON ON: " +optionButtons[i].gameObject.name);
                optionButtons[i].GetComponentInChildren<Text>().text = optionString;
                i++;
            }

            blackUnderlay.SetActive(true);
            dialoguePanel.SetActive(false);
            InputCanvas.SetActive(false);

            // Set up the coroutine to wait for the player's click, then continue execution.
            SetSelectedOption = optionChooser;

            // Wait until the player makes a selection
            while (SetSelectedOption != null)
            {
                // Cleared on every frame of the wait, so clicks made while choosing do not carry
                // into the next line.
                keyPressed = false;
                yield return null;
            }
            foreach (Button optionButton in optionButtons)
            {
                // Every button is hidden, including the ones this call never showed.
                optionButton.gameObject.SetActive(false);
                Debug.Log("OPTION BUTTON OFF: " + optionButton.name);
            }
            blackUnderlay.SetActive(false);
            dialoguePanel.SetActive(true);
            InputCanvas.SetActive(true);
        }

        /* this is set off by a unity component at the base of the option buttons to determin which one has been selected */
        public void SetOption(int selectedOption)
        {
            Debug.Log("Finding Option " + (selectedOption+1));
            // The chosen button is found by its object name "Option N", where N is the index plus
            // one, so index 0 finds "Option 1". Its label is logged with an empty speaker before
            // the chooser runs. The method works only while RunOptions is waiting, because the
            // delegate is null at other times.
            var selectedOptionGO = GameObject.Find("Option " + (selectedOption+1));
            var optionText = selectedOptionGO.GetComponentInChildren<Text>().text;

            textLog.AddTextLogEntry("", optionText);

            // Call the delegate to tell the dialogue system that we've
            // selected an option.
            SetSelectedOption(selectedOption);
            // Now remove the delegate so that the loop in RunOptions will exit
            SetSelectedOption = null;
        }

        // Toggles between fast forwarding or not
        public void ToggleFastFoward() 
        {
            // Flips the current state; the overload below sets it directly.
            fastForward = !fastForward;
            ToggleFFButtonImage(fastForward);
        }

        // Toggle fast forward when using normal space key
        public void ToggleFastForward(bool isTrue)
        {
            fastForward = isTrue;
            ToggleFFButtonImage(fastForward);
        }

        // To toggle the fast forwarded button sprite - Disable i and enable >>
        private void ToggleFFButtonImage(bool isTrue)
        {
            // The PlayImage child must exist under FFButton; it is visible exactly while fast
            // forward is on.
            GameObject playImage = FFButton.GetComponent<Transform>().Find("PlayImage").gameObject;
            playImage.SetActive(isTrue);
        }

        // Shakes the camera for special effects
        void ShakeScreen()
        {
            camerashaker.StartShakeAnimation();
        }

        // Shows the input field for the MC to type his name into
        private IEnumerator ShowInputField()
        {
            // Setting the flag first blocks RunLine and LateUpdate while the name is typed.
            inputFieldIsRunning = true;
            blackUnderlay.SetActive(true);
            dialoguePanel.SetActive(false);
            InputCanvas.SetActive(true);
            // Instantiate a prefab with the input field on it
            GameObject inputFieldObject = Instantiate(InputPrefab, this.gameObject.transform, true);
            inputFieldObject.transform.SetParent(inputParentName, false);
            // Polled each frame until the prefab's script reports that it is finished.
            while(inputFieldObject.GetComponent<InputFieldScript>().getStillRunning())
            {
                yield return null;
            }
            blackUnderlay.SetActive(false);
            dialoguePanel.SetActive(true);
            inputFieldIsRunning = false;
            InputCanvas.SetActive(false);
        }

        private void getMCName()
        {
            // StartCoroutine runs the coroutine up to its first yield, so inputFieldIsRunning is
            // already true when RunCommand returns and the next RunLine waits.
            collectNameCoroutine = ShowInputField();
            StartCoroutine(collectNameCoroutine);
        }

        private void UpdateDay()
        {
            // Keeps the larger of the stored $day and the global current day. With global 3 and
            // $day 5, the global becomes 5; with global 5 and $day 2, $day is rewritten to 5. The
            // number is cast to int, so 2.7 counts as 2.
            if(!(FindObjectOfType<GoldenVariableStorage>().GetValue("$day")).Equals(null))
            {
                int day = ((int)(FindObjectOfType<GoldenVariableStorage>().
                GetValue("$day")).AsNumber);
                if(ApplicationModel.CURRENT_DAY < day)
                {
                    Debug.Log(ApplicationModel.CURRENT_DAY + " < " + day + " ? ");
                    ApplicationModel.CURRENT_DAY = day;
                }
                else
                {
                    float value = ApplicationModel.CURRENT_DAY;
                    Value v = new Value(value);
                    FindObjectOfType<GoldenVariableStorage>().SetValue("$day", v);
                }
            }
        }

        private void hideButtons()
        {
            // The back button is hidden only in the first scene.
            if(ApplicationModel.selectedScene == ApplicationModel.FIRST_SCENE)
            {
                backButton.SetActive(false);
            }
        }

        /// <summary>
        /// Implementation of Yarn Command.
        /// </summary>
        public override IEnumerator RunCommand(Yarn.Command command)
        {
            // Do whatever you want here!  Suitable commands to implement
            // might include instructions to play sound effects, background
            // music, and so on.
            Debug.Log("Command: " + command.text);
            // Commands must match exactly. Anything else reaches the default branch, which splits
            // on spaces, so "show Kai" or "hide Kai" acts on the child named Kai. Every command
            // completes within the same frame.
            switch(command.text)
            {
                case "retainchars start":
                    Debug.Log("Start retaining characters on screen");
                    retainCharacters = true;
                    break;
                case "retainchars stop":
                    Debug.Log("Stop retaining characters");
                    retainCharacters = false;
                    break;
                case "update day":
                    UpdateDay();
                    break;
                case "shake":
                    ShakeScreen();
                    break;
                case "get mc name":
                    getMCName();
                    break;
                case "hideall":
                    // Deactivates every child directly, without calling HideCharacter;
                    // currentCharacter is left unchanged.
                    foreach (Transform child in characterContainer.GetComponent<Transform>())
                    {
                        child.gameObject.SetActive(false);
                    }
                    break;
                case "hidephone":
                    try
                    {
                        currentPhone.HidePhone();
                    }
                    catch(Exception e)
                    {
                        Debug.Log("Phone probably not instantiated");
                        Debug.Log(e);
                    }
                    break;
                case "clearphone":
                    try
                    {
                        currentPhone.ClearMessages();
                    }
                    catch(Exception ie)
                    {
                        Debug.Log("Phone probably not instantiated");
                        Debug.Log(ie);
                    }
                    break;
                default:
                    Debug.Log("Entering default block");
                    // A show or hide with no second word throws an index exception, which is
                    // caught and logged like a missing character.
                    if(command.text.Split(' ')[0] == "show")
                    {
                        try
                        {
                            var transform = characterContainer.GetComponent<Transform>();
                            // Also becomes currentCharacter, so the next speaker change hides or
                            // darkens it.
                            currentCharacter = transform.Find(command.text.Split(' ')[1]).GetComponent<Character>();
                            currentCharacter.ShowCharacter();
                        }
                        catch(Exception)
                        {
                            Debug.Log("Can't find character to show");
                        }
                    }
                    else if (command.text.Split(' ')[0] == "hide")
                    {
                        try
                        {
                            var transform = characterContainer.GetComponent<Transform>();
                            currentCharacter = transform.Find(command.text.Split(' ')[1]).GetComponent<Character>();
                            currentCharacter.HideCharacter();
                        }
                        catch(Exception)
                        {
                            Debug.Log("Can't find character to hide");
                        }
                    }
                    break;
            }
            yield break;
        }

        public override IEnumerator DialogueStarted()
        {
            Debug.Log("Dialogue starting!");
            // Saved data is loaded before any line runs.
            SaveLoad.Load();

            // Show the dialogue container during this time
            if (dialogueContainer != null) {
                dialogueContainer.SetActive(true);
                Debug.Log("Dialogue Container is active - True");
            }

            yield break;
        }

        public override IEnumerator DialogueComplete()
        {
            /// <summary>
            /// Run when the dialogue is complete.
            /// </summary>
            /// <returns>The complete.</returns>
            
            // start saving the game
            Debug.Log("Saving the game...");
            try
            {
                // Records the finished scene and saves before loading the schedule scene. Only
                // ArgumentException is caught, so other exceptions leave this coroutine.
                Game.AddFinishedScene();
                ApplicationModel.selectedScene = "ScheduleScreen";
                SaveLoad.Save();
                SceneManager.LoadSceneAsync(ApplicationModel.selectedScene, LoadSceneMode.Single);
            }
            catch(ArgumentException e)
            {
                Debug.Log("Unable to save because: " + e);
            }

            // Hide the dialogue container, since we're done showing dialogue.
            if (dialogueContainer != null) {
                dialogueContainer.SetActive(false);
                Debug.Log("Dialogue Container is active - false");
            }

            // Technically there is nothing to wait for; however you might want to add
            // transitions at the end of a conversation which take some time to complete.
            // You can do that here.
            yield return new WaitForSeconds(1f);

            Debug.Log("End Scene. Dialogue is complete.");

            // Requested again after the one-second delay; this also covers an exception in the try
            // block before its own load call.
            SceneManager.LoadSceneAsync("ScheduleScreen");
        }

        private void ShowText(string currentCharacterName)
        {
            // The underlay mirrors the phone's visibility, so the dialogue box is drawn over a
            // dimmed phone.
            if(currentPhone.phoneShown)
            {
                blackUnderlay.SetActive(true);
            }
            else
            {
                blackUnderlay.SetActive(false);
            }
            // "empty" in any case blanks the name; "mc" shows the stored player name when $MC is
            // set, otherwise the literal name.
            if (currentCharacterName.ToLower() != "empty")
            {
                if(currentCharacterName.ToLower() == "mc")
                {
                    if (GetComponentInParent<GoldenVariableStorage>().GetValue("$MC") != Value.NULL)
                    {
                        currentCharacterName = GetComponentInParent<GoldenVariableStorage>().GetValue("$MC").AsString;

                    }
                }
                characterNameText.text = currentCharacterName;
            }
            else
            {
                characterNameText.text = string.Empty;
            }
            animateTextCoroutine = StartTextAnimation();
            try
            {
                // An ArgumentException from starting the coroutine is swallowed, and the line is
                // still logged.
                StartCoroutine(animateTextCoroutine);
            }
            catch(ArgumentException)
            {
            }
            // The full line is logged as soon as typing starts, not when it finishes.
            textLog.AddTextLogEntry(characterNameText.text, dialogue);
            StartCoroutine(ScrollDown());
        }

        private IEnumerator ScrollDown()
        {
            // Waiting until the end of the frame lets the new log entry be laid out before the
            // scroll position is set; 0 is the bottom of the normalized range.
            yield return new WaitForEndOfFrame();
            scrollRect.gameObject.SetActive(true);
            scrollRect.verticalNormalizedPosition = -1F;
        }

        private void ShowMessage()
        {
            // Ensure that the black underlay is hidden while messages are shown
            blackUnderlay.SetActive(false);
            Debug.Log("currentCharacterName" + currentCharacterName);
            string messageName;
            bool isMC = false;
            // Reads the field, not a parameter, and a player line writes the stored name back into
            // it, so the next line's speaker comparison sees that name.
            if(currentCharacterName.ToLower() != "empty")
            {
                if(currentCharacterName.ToLower() == "mc")
                {
                    isMC = true;
                    if (GetComponentInParent<GoldenVariableStorage>().GetValue("$MC") != Value.NULL)
                    {
                        currentCharacterName = GetComponentInParent<GoldenVariableStorage>().GetValue("$MC").AsString;

                    }
                }
                Debug.Log("currentCharacterName" + currentCharacterName);

                messageName = currentCharacterName;
            }
            else
            {
                // A line from "Empty" is sent under the name "You".
                messageName = "You";
            }

            // Adds an empty bubble, which the animation then fills through UpdateMessage.
            currentPhone.AddMessage(messageName, string.Empty, isMC);
            animateMessageCoroutine = StartMessageAnimation();
            try
            {
                StartCoroutine(animateMessageCoroutine);
            }
            catch (ArgumentException e)
            {
                Debug.Log(e);
            }
            textLog.AddTextLogEntry(messageName, dialogue);
        }

        /// <summary>
        /// Types the line one character per textSpeed, copying rich-text tags whole so that markup
        /// is never half shown. For a tagged run, it writes the opening tags, the first letter and
        /// the closing tags, then inserts the remaining letters before the closing tags.
        /// "&lt;b&gt;hi&lt;/b&gt;!" therefore shows as "&lt;b&gt;h&lt;/b&gt;", then
        /// "&lt;b&gt;hi&lt;/b&gt;", then "&lt;b&gt;hi&lt;/b&gt;!".
        /// </summary>
        private IEnumerator StartTextAnimation()
        {
            StringBuilder sb = new StringBuilder();
            continueIcon.HideContinueIcon();
            textIsAnimating = true;
            for(int i = 0; i < dialogue.Length; i++)
            {
                if(dialogue[i] == '<')
                {
                    while(dialogue[i] == '<')
                    {
                        sb.Append('<');
                        while(dialogue[++i] != '>')
                        {
                            sb.Append(dialogue[i]);
                        }
                        sb.Append('>');
                        i++;
                    }
                    // Steps back one place because the loop above stops on the first character
                    // after the tags, which the next line reads with a pre-increment.
                    i--;
                    
                    sb.Append(dialogue[++i]);
                    string textBody = string.Empty;
                    // Insertion point for the remaining letters, just after the first letter and
                    // before the closing tags.
                    int textPosition = sb.Length;
                    while(dialogue[++i] != '<')
                    {
                        textBody += dialogue[i];
                    }
                    while(i < dialogue.Length && dialogue[i] == '<')
                    {
                        sb.Append('<');
                        while(dialogue[++i] != '>')
                        {
                            sb.Append(dialogue[i]);
                        }
                        sb.Append('>');
                        i++;
                    }
                    // Steps back again so that the for loop's increment lands on the first
                    // character after the closing tags.
                    i--;
                    lineText.text = sb.ToString();
                    yield return new WaitForSeconds(textSpeed);
                    for(int j = 0; j < textBody.Length; j++)
                    {
                        sb.Insert(textPosition+j, textBody[j]);
                        Debug.Log("String builder state: " + sb.ToString());
                        lineText.text = sb.ToString();
                        yield return new WaitForSeconds(textSpeed);
                    }
                }
                else
                {
                    sb.Append(dialogue[i]);
                    lineText.text = sb.ToString();
                    yield return new WaitForSeconds(textSpeed);
                }
            }
            textIsAnimating = false;
            continueIcon.ShowContinueIcon();
            yield break;
        }

        /// <summary>
        /// Types the message one character at a time, tags included, and ends with the full text so
        /// the bubble matches the dialogue.
        /// </summary>
        private IEnumerator StartMessageAnimation()
        {
            StringBuilder sb = new StringBuilder();
            continueIcon.HideContinueIcon();
            textIsAnimating = true;
            foreach(char c in dialogue)
            {
                sb.Append(c);
                currentPhone.UpdateMessage(sb.ToString());
                yield return new WaitForSeconds(textSpeed);
            }
            currentPhone.UpdateMessage(dialogue);
            textIsAnimating = false;
            continueIcon.ShowContinueIcon();
            yield break;
        }

        /// <summary>
        /// Stops the stored typing coroutine and shows the whole line. Both stop methods depend on
        /// ShowText or ShowMessage having set the handle first.
        /// </summary>
        private void StopTextAnimation()
        {
            StopCoroutine(animateTextCoroutine);
            lineText.text = dialogue;
            textIsAnimating = false;
            continueIcon.ShowContinueIcon();
            Debug.Log("Text animation stopped");
        }

        /// <summary>
        /// Same as StopTextAnimation, but completes the phone bubble instead of the dialogue box.
        /// </summary>
        private void StopMessageAnimation()
        {
            StopCoroutine(animateMessageCoroutine);
            currentPhone.UpdateMessage(dialogue);
            textIsAnimating = false;
            continueIcon.ShowContinueIcon();
            Debug.Log("Message animation stopped");
        }

        /// <summary>
        /// Replaces each [name] with ParseVariable's result, so "Hi [$MC]" with $MC stored as Alex
        /// becomes "Hi Alex". Text after an unclosed [ is gathered as a name and never written, so
        /// it drops out.
        /// </summary>
        private string CheckVars(string input)
        {
            string output = string.Empty;
            bool foundVar = false;
            string storageString = string.Empty;
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] == '[')
                {
                    foundVar = true;
                    storageString = string.Empty;
                }
                else if (input[i] == ']')
                {
                    foundVar = false;
                    output += ParseVariable(storageString);
                    storageString = string.Empty;
                }
                else if(foundVar)
                {
                    storageString += input[i];
                }
                else
                {
                    output += input[i];
                }
            }
            return output;
        }

        /// <summary>
        /// Returns a stored value as a string, so a stored $time takes precedence. An unset $time
        /// gives the seconds since startup, and any other unset name comes back as written, so
        /// [$unset] shows "$unset".
        /// </summary>
        private string ParseVariable (string varName)
        {
            if (GetComponentInParent<GoldenVariableStorage>().GetValue(varName) != Value.NULL)
            {
                return GetComponentInParent<GoldenVariableStorage>().GetValue(varName).AsString;

            }
            else if(varName == "$time")
            {
                return Time.time.ToString();
            }
            else
            {
                return varName;
            }
        }
    }
}
