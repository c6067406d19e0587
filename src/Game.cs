using System.Collections.Generic;

/// <summary>
/// The saved progress: story nodes finished on the dialogue screen, threads read on the social
/// network and the story variables kept by GoldenVariableStorage.
/// </summary>
[System.Serializable]
public class Game
{
    public static Game current = new Game();

    public List<string> visitedNodesVN = new List<string>();
    public List<string> visitedNodesSNS = new List<string>();
    public List<StoryVariable> variables = new List<StoryVariable>();

    public static void AddFinishedScene()
    {
        if (!current.visitedNodesVN.Contains(ApplicationModel.selectedScene))
        {
            current.visitedNodesVN.Add(ApplicationModel.selectedScene);
        }
    }

    [System.Serializable]
    public struct StoryVariable
    {
        public string name;
        public string value;
    }
}
