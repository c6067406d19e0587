/*
 * Appends name-and-line entries to the text log.
 */
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity;

public class TextLogManager : MonoBehaviour {

    public Transform textLogParentName;

    public GameObject textLogPrefab;

    public bool isRunning = false;

    public void AddTextLogEntry(string _name, string _quote) {
		GameObject logEntry = Instantiate(textLogPrefab, transform, false);
        // The prefab needs at least two Text components: the first found gets the name and the
        // second the quote, and then the entry is moved under textLogParentName.
        Text[] logTexts = logEntry.GetComponentsInChildren<Text>();
		logTexts[0].text = _name;
        logTexts[1].text = _quote;
		logEntry.transform.SetParent(textLogParentName, false);
    }
}
