// Stand-in for Yarn Spinner (not on this machine): reads plain-text story nodes and plays them through the dialogue UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// Runs nodes written as header lines (title: Name), a --- line, the body and a === line.
    /// A body holds dialogue lines, <<set $x to VALUE>>, <<commands>>, [[Text|Node]] options
    /// and [[Node]] jumps. Nothing else of Yarn (no conditionals, functions or shortcuts).
    /// </summary>
    public class DialogueRunner : MonoBehaviour
    {
        public TextAsset[] sourceText;
        public VariableStorageBehaviour variableStorage;
        public DialogueUIBehaviour dialogueUI;
        public string startNode = "Start";
        public bool startAutomatically = true;

        // Null until Start has read the story, then the node names in file order.
        public List<string> allNodes { get; private set; }

        private Dictionary<string, List<string>> nodes;

        // The node running, from StartDialogue on; a jump moves it to the next node.
        public string currentNodeName { get; private set; }

        private bool stopped;

        void Start()
        {
            nodes = new Dictionary<string, List<string>>();
            List<string> names = new List<string>();
            foreach (TextAsset asset in sourceText)
            {
                string title = null;
                List<string> body = null;
                foreach (string rawLine in asset.text.Split('\n'))
                {
                    string line = rawLine.Trim();
                    if (body == null)
                    {
                        if (line.StartsWith("title:"))
                        {
                            title = line.Substring("title:".Length).Trim();
                        }
                        else if (line == "---")
                        {
                            body = new List<string>();
                        }
                    }
                    else if (line == "===")
                    {
                        nodes[title] = body;
                        names.Add(title);
                        body = null;
                    }
                    else
                    {
                        body.Add(line);
                    }
                }
            }
            allNodes = names;
            Debug.Log("DialogueRunner read " + names.Count + " nodes");

            if (startAutomatically)
            {
                StartDialogue(startNode);
            }
        }

        public void StartDialogue(string nodeName)
        {
            currentNodeName = nodeName;
            stopped = false;
            StartCoroutine(RunDialogue(nodeName));
        }

        // Ends the dialogue once the UI's current step returns; DialogueComplete still runs.
        public void Stop()
        {
            stopped = true;
        }

        private IEnumerator RunDialogue(string nodeName)
        {
            yield return dialogueUI.DialogueStarted();

            while (nodeName != null && !stopped)
            {
                currentNodeName = nodeName;
                List<string> body;
                // Yarn Spinner reports a missing node as an error; this stub logs it and ends the
                // dialogue, still running DialogueComplete.
                if (!nodes.TryGetValue(nodeName, out body))
                {
                    Debug.Log("DialogueRunner: no node named " + nodeName);
                    break;
                }
                Debug.Log("DialogueRunner: running node " + nodeName);

                string nextNode = null;
                List<string> optionTexts = new List<string>();
                List<string> optionNodes = new List<string>();

                foreach (string line in body)
                {
                    if (stopped)
                    {
                        break;
                    }
                    if (line.Length == 0 || line.StartsWith("//"))
                    {
                        continue;
                    }
                    if (line.StartsWith("[[") && line.EndsWith("]]"))
                    {
                        string link = line.Substring(2, line.Length - 4);
                        int bar = link.IndexOf('|');
                        if (bar < 0)
                        {
                            nextNode = link.Trim();
                        }
                        else
                        {
                            optionTexts.Add(link.Substring(0, bar).Trim());
                            optionNodes.Add(link.Substring(bar + 1).Trim());
                        }
                    }
                    else if (line.StartsWith("<<") && line.EndsWith(">>"))
                    {
                        string command = line.Substring(2, line.Length - 4).Trim();
                        if (command.StartsWith("set "))
                        {
                            SetVariable(command);
                        }
                        else if (!CallYarnCommand(command))
                        {
                            yield return dialogueUI.RunCommand(new Command(command));
                        }
                    }
                    else
                    {
                        yield return dialogueUI.RunLine(new Line(line));
                    }
                }

                if (optionTexts.Count > 0 && !stopped)
                {
                    int chosen = -1;
                    yield return dialogueUI.RunOptions(new Options(optionTexts), index => chosen = index);
                    nextNode = stopped ? null : optionNodes[chosen];
                }
                nodeName = nextNode;
            }

            yield return dialogueUI.DialogueComplete();
        }

        // <<set $name to VALUE>>, VALUE being a number, a "quoted string", true or false.
        private void SetVariable(string command)
        {
            string rest = command.Substring("set ".Length);
            int to = rest.IndexOf(" to ");
            string variableName = rest.Substring(0, to).Trim();
            string text = rest.Substring(to + " to ".Length).Trim();

            Value value;
            float number;
            if (text.StartsWith("\""))
            {
                value = new Value(text.Trim('"'));
            }
            else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                value = new Value(number);
            }
            else
            {
                // Yarn Spinner stores true and false as booleans; here they, and any other
                // unquoted text that is not a number, are kept as strings.
                value = new Value(text); // true or false
            }
            Debug.Log("DialogueRunner: " + variableName + " = " + value.AsString);
            variableStorage.SetValue(variableName, value);
        }

        // <<name Object args...>> calls the [YarnCommand("name")] method on the active GameObject
        // named Object, with args as strings. Returns false when there is no such object or method.
        private bool CallYarnCommand(string command)
        {
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
            {
                return false;
            }
            GameObject target = GameObject.Find(words[1]);
            if (target == null)
            {
                return false;
            }

            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo method in component.GetType().GetMethods(flags))
                {
                    foreach (YarnCommandAttribute attribute in method.GetCustomAttributes(typeof(YarnCommandAttribute), true))
                    {
                        if (attribute.commandString != words[0])
                        {
                            continue;
                        }
                        object[] arguments = new object[words.Length - 2];
                        Array.Copy(words, 2, arguments, 0, arguments.Length);
                        if (method.GetParameters().Length != arguments.Length)
                        {
                            Debug.Log("DialogueRunner: wrong argument count in <<" + command + ">>");
                            return true;
                        }
                        Debug.Log("DialogueRunner: <<" + command + ">> calls " + component.GetType().Name + "." + method.Name);
                        // Yarn Spinner runs a command method that returns an IEnumerator as a
                        // coroutine and waits for it; this stub discards whatever the method
                        // returns and goes straight on.
                        method.Invoke(component, arguments);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
