/*
 * A day selector button: its label is white when its day is the one DayManagerUI shows and grey
 * otherwise. On click it rebuilds the schedule for its day and forces the scroll view to expand.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayButtonScript : MonoBehaviour
{
    public DayManagerUI dayManager;
    public int dayNumber;

    private void Awake()
    {
        // Update overrides this colour every frame using dayManager.currentShownDay.
        if (dayNumber == ApplicationModel.CURRENT_DAY)
        {
            gameObject.GetComponentInChildren<Text>().color = Color.white;
        }
    }


    private void Update()
    {
        if (dayNumber == dayManager.currentShownDay)
        {
            gameObject.GetComponentInChildren<Text>().color = Color.white;
        }
        else
        {
            string color = "#7A7A7AFF";
            Color newColor;
            // The hex literal parses to mid grey at full alpha.
            ColorUtility.TryParseHtmlString(color, out newColor);
            gameObject.GetComponentInChildren<Text>().color = newColor;
        }
    }

    public void OnClickFunctionality()
    {
        dayManager.CreateUI(dayNumber);
        FindObjectOfType<ScrollExpander>().ForceExpand();
    }
}
