using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScheduleEntry : MonoBehaviour
{
    private string node;
    private string className;
    private string time;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(PlayClass);
    }

    public void Setup(string _node, string _className, string _time, string _requiredNode)
    {
        node = _node;
        className = _className;
        time = _time;
    }

    public string GetClassName()
    {
        return className;
    }

    public string GetTime()
    {
        return time;
    }

    /// <summary>
    /// Opens the class node on the dialogue screen, which comes back here at the node's end.
    /// </summary>
    void PlayClass()
    {
        Debug.Log("Playing class " + node);
        ApplicationModel.selectedScene = node;
        SceneManager.LoadSceneAsync("VNScreen");
    }
}
