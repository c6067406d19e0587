using System.Text.RegularExpressions;
using UnityEngine;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// Reads a dialogue file into lines, numbered from 0.
    /// </summary>
    public class DialogueParser
    {
        private string[] lines;

        public DialogueParser(TextAsset dialogueFile)
        {
            lines = Regex.Split(dialogueFile.text, "\r\n|\n|\r");
        }

        /// <summary>
        /// An empty string past the last line.
        /// </summary>
        public string GetContent(int lineNumber)
        {
            if (lineNumber < 0 || lineNumber >= lines.Length)
            {
                return string.Empty;
            }
            return lines[lineNumber];
        }
    }
}
