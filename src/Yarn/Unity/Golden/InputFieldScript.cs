using UnityEngine;
using UnityEngine.UI;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// The name prompt: its confirm button stores a non-empty name as $MC and removes the prompt.
    /// </summary>
    public class InputFieldScript : MonoBehaviour
    {
        public InputField inputField;

        private bool stillRunning = true;

        public void ConfirmName()
        {
            if (inputField.text == string.Empty)
            {
                return;
            }
            FindObjectOfType<GoldenVariableStorage>().SetValue("$MC", new Value(inputField.text));
            stillRunning = false;
            Destroy(gameObject);
        }

        public bool getStillRunning()
        {
            return stillRunning;
        }
    }
}
