/*
 * Builds the schedule screen. A DayManagerUI gets the day 1 and day 2 CSV files, the scroll
 * content as its parent for entries, and an entry prefab. One button per day carries a
 * DayButtonScript holding that manager and its day number, and it runs OnClickFunctionality on
 * click. The click source is created so the entry's Clicking component can find it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "ScheduleScreen": the classes of the day shown, buttons for days 1 and 2, and the entry prefab
/// that DayManagerUI fills in.
/// </summary>
public static class ScheduleScene
{
    public static void Build()
    {
        Transform canvas = global::Build.UI("Canvas", null, typeof(Canvas)).transform;
        global::Build.ClickSource();
        global::Build.Text("Title", canvas, "Schedule");
        DayManagerUI dayManager = global::Build.UI("DayManager", canvas, typeof(DayManagerUI)).GetComponent<DayManagerUI>();
        dayManager.sourceTextDay1 = global::Build.Data("Schedule.Day1.csv");
        dayManager.sourceTextDay2 = global::Build.Data("Schedule.Day2.csv");
        GameObject scrollView = global::Build.UI("Scroll View", canvas, typeof(ScrollRect));
        // The Content object under the scroll view carries a ScrollExpander and becomes the
        // manager's parent Transform.
        dayManager.parentName = global::Build.UI("Content", scrollView.transform, typeof(ScrollExpander)).transform;
        dayManager.ScheduleButtonPrefab = EntryPrefab();

        // Runs for days 1 and 2, giving buttons named "Day 1" and "Day 2". Each pass declares its
        // own dayButton, so each listener is bound to its own script.
        for (int day = 1; day <= 2; day++)
        {
            Button button = global::Build.Button("Day " + day, canvas, "Day " + day, null);
            DayButtonScript dayButton = button.gameObject.AddComponent<DayButtonScript>();
            dayButton.dayManager = dayManager;
            dayButton.dayNumber = day;
            button.onClick.AddListener(dayButton.OnClickFunctionality);
        }
    }

    /// <summary>
    /// The entry as DayManagerUI reads it: the icon first, then the class name and time texts.
    /// </summary>
    static GameObject EntryPrefab()
    {
        // The entry is built with no parent, so it stays a root object until Build.Prefab takes
        // it.
        GameObject entry = global::Build.UI("ScheduleButton", null, typeof(Image), typeof(Button), typeof(ScheduleEntry), typeof(Clicking));
        ((RectTransform)entry.transform).sizeDelta = new Vector2(1000, 150);
        entry.GetComponent<Clicking>().audioClip = global::Build.Clip("click");
        // The order of creation sets the child order: Icon, then ClassName, then Time. The icon's
        // BackButtonSprites holds one alternative sprite, named "history".
        GameObject icon = global::Build.UI("Icon", entry.transform, typeof(Image), typeof(BackButtonSprites));
        icon.GetComponent<Image>().sprite = global::Build.Sprite("class");
        icon.GetComponent<BackButtonSprites>().backButtonSprites = new[]
        {
            new BackButtonSprites.BackButtonSprite { name = "history", image = global::Build.Sprite("history") }
        };
        global::Build.Text("ClassName", entry.transform);
        global::Build.Text("Time", entry.transform);
        return global::Build.Prefab(entry);
    }
}
