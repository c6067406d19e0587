/*
 * Builds the day's schedule list. It picks the schedule asset for a day, reads it with
 * DayManagerReader, loads saved progress, and creates a button for each line whose required node
 * has been visited. Lines whose own node was also visited get the history sprite and grey colours.
 * DayButtonScript calls CreateUI to switch days and reads currentShownDay to highlight itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Yarn.Unity.Golden;

public class DayManagerUI : MonoBehaviour
{
    public GameObject ScheduleButtonPrefab;
    public TextAsset sourceTextDay1;
    public TextAsset sourceTextDay2;

    public int currentShownDay;

    public Transform parentName;

    // Start is called before the first frame update
    void Start()
    {
        currentShownDay = ApplicationModel.CURRENT_DAY;
        CreateUI(ApplicationModel.CURRENT_DAY);
    }

    private TextAsset FindSourceText(int day)
    {
        // Days other than 1 and 2 fall through to this newly created TextAsset.
        TextAsset output = new TextAsset();
        switch (day)
        {
            case 1:
                output = sourceTextDay1;
                break;
            case 2:
                output = sourceTextDay2;
                break;
        }
        return output;
    }

   private void ClearUI()
    {
        // Destroy is deferred to the end of the frame, so old children still exist while CreateUI
        // adds new ones in the same call.
        foreach(Transform child in parentName)
        {
            Destroy(child.gameObject);
        }

        return;
    }

    public void CreateUI(int day)
    {
        ClearUI();
        Debug.Log("Creating UI... for day " + day);
        DayManagerReader DMR = new DayManagerReader();
        List<ScheduleLine> todaySchedule = DMR.GetTodaySchedule(FindSourceText(day));

        // This runs before the loop, which reads Game.current.visitedNodesVN.
        SaveLoad.Load();

        currentShownDay = day;

        //for each visited node add the corresponding to schedule to display
        foreach (ScheduleLine SL in todaySchedule)
        {
            // A button is created once per matching visited entry, so a node listed twice creates
            // two buttons.
            foreach (string nodeID in Game.current.visitedNodesVN)
            {
                if (SL.requiredNode == nodeID)
                {
                    // The button is instantiated under this object, then reparented to parentName
                    // with worldPositionStays false so it takes layout-local placement.
                    GameObject newScheduleButton = Instantiate(ScheduleButtonPrefab, this.gameObject.transform, true);
                    newScheduleButton.transform.SetParent(parentName, false);

                    ScheduleEntry schedEntry = newScheduleButton.GetComponentInChildren<ScheduleEntry>();
                    schedEntry.Setup(SL.node, SL.className, SL.time, SL.requiredNode);

                    Text[] textComponents = newScheduleButton.GetComponentsInChildren<Text>();

                    // The prefab's first two Text children, in hierarchy order, are taken as the
                    // class name and the time.
                    textComponents[0].text = schedEntry.GetClassName();
                    textComponents[1].text = schedEntry.GetTime();

                    foreach (string vnID in Game.current.visitedNodesVN)
                    {
                        if(SL.node == vnID)
                        {
                            // A line whose own node was visited is marked done: the history sprite
                            // on the first child's BackButtonSprites, plus a grey label and grey
                            // normal button colour.
                            newScheduleButton.transform.GetChild(0).gameObject.GetComponent<BackButtonSprites>().ChangeButtonImage("history"); 
                            textComponents[0].color = Color.gray;
                            // ColorBlock is a struct, so it is copied, edited and assigned back to
                            // the Button.
                            ColorBlock cb = newScheduleButton.GetComponent<Button>().colors;
                            cb.normalColor = Color.gray;
                            newScheduleButton.GetComponent<Button>().colors = cb;
                        }
                    }

                }
            }
        }

    }
}
