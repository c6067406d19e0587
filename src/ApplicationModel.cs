/*
 * Static fields shared across scenes: the scene to load, the opening scene, the default route and
 * the current day.
 */
using UnityEngine;
using Yarn;

public class ApplicationModel
{
    public static string selectedScene = "Day1 Prologue";
    public static string FIRST_SCENE = "Day1 Prologue";
    public static string DEFAULT_CHOSEN_ROUTE = "Day1";
    public static int CURRENT_DAY = 1;
}
