using System.Collections.Generic;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// The words a dialogue line's speaker part may hold besides names.
    /// </summary>
    public class ReservedWords
    {
        // The positions Character.SetSpritePosition knows.
        private List<string> positions = new List<string> { "left", "l", "right", "r", "middle", "n" };

        // The commands GoldenDialogueUI.RunCommand handles.
        private List<string> commands = new List<string> { "retainchars start", "retainchars stop", "update day", "shake", "get mc name", "hideall", "hidephone", "clearphone", "show", "hide" };

        public bool IsAPosition(string word)
        {
            return positions.Contains(word.ToLower());
        }

        public bool IsACommand(string word)
        {
            return commands.Contains(word);
        }
    }
}
