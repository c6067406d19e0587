// Stand-in for Yarn Spinner (not on this machine): the line, options, command and value types the dialogue UI and variable storage use.
using System.Collections.Generic;
using System.Globalization;

namespace Yarn
{
    public class Line
    {
        public string text;

        public Line(string text)
        {
            this.text = text;
        }
    }

    public class Options
    {
        // The option texts, in the order they appear in the node.
        public List<string> options;

        public Options(List<string> options)
        {
            this.options = options;
        }
    }

    public class Command
    {
        public string text;

        public Command(string text)
        {
            this.text = text;
        }
    }

    // Called by the UI with the index of the option the player picked.
    public delegate void OptionChooser(int selectedOptionIndex);

    /// <summary>
    /// A story variable's value, kept as its text: numbers print plainly ("2") and a string
    /// holding a number reads back as that number (invariant culture).
    /// </summary>
    public class Value
    {
        // The one value an unset variable has; compare with == or !=.
        public static readonly Value NULL = new Value(null);

        private readonly string text;

        public Value(string text)
        {
            this.text = text;
        }

        public Value(float number)
        {
            text = number.ToString(CultureInfo.InvariantCulture);
        }

        public string AsString
        {
            get { return text; }
        }

        // Text that isn't a number reads as 0.
        public float AsNumber
        {
            get
            {
                float number;
                float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                return number;
            }
        }
    }
}
