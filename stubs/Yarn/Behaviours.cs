// Stand-in for Yarn Spinner (not on this machine): the command attribute and the base classes a scene's dialogue UI and variable storage derive from.
using System;
using System.Collections;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// Marks a method that <<commandString ObjectName args...>> calls on the named object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class YarnCommandAttribute : Attribute
    {
        public string commandString;

        public YarnCommandAttribute(string commandString)
        {
            this.commandString = commandString;
        }
    }

    /// <summary>
    /// Shows the dialogue. The runner waits on each coroutine before going on.
    /// </summary>
    public abstract class DialogueUIBehaviour : MonoBehaviour
    {
        public abstract IEnumerator RunLine(Yarn.Line line);

        public abstract IEnumerator RunOptions(Yarn.Options optionsCollection, Yarn.OptionChooser optionChooser);

        public abstract IEnumerator RunCommand(Yarn.Command command);

        public virtual IEnumerator DialogueStarted()
        {
            yield break;
        }

        public virtual IEnumerator DialogueComplete()
        {
            yield break;
        }
    }

    /// <summary>
    /// Holds the story's $variables. GetValue gives Value.NULL for one never set.
    /// </summary>
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        public abstract Value GetValue(string variableName);

        public abstract void SetValue(string variableName, Value value);
    }
}
