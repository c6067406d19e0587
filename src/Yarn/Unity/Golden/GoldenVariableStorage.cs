using UnityEngine;

namespace Yarn.Unity.Golden
{
    /// <summary>
    /// Keeps the story's $variables in Game.current, so they outlive the scene and are saved with
    /// the progress.
    /// </summary>
    public class GoldenVariableStorage : VariableStorageBehaviour
    {
        public override Value GetValue(string variableName)
        {
            foreach (Game.StoryVariable variable in Game.current.variables)
            {
                if (variable.name == variableName)
                {
                    return new Value(variable.value);
                }
            }
            return Value.NULL;
        }

        public override void SetValue(string variableName, Value value)
        {
            Debug.Log("Set " + variableName + " to " + value.AsString);
            Game.current.variables.RemoveAll(v => v.name == variableName);
            Game.current.variables.Add(new Game.StoryVariable { name = variableName, value = value.AsString });
        }
    }
}
