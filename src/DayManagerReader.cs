/*
 * Parses a schedule text asset into ScheduleLine records, one per line. Each line holds
 * comma-separated fields in the order node, class name, time, required node.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public struct ScheduleLine
{
    public string time;
    public string className;
    public string node;
    public string requiredNode;

    public ScheduleLine(string _node, string _className, string _time, string _requiredNode)
    {
        time = _time;
        className = _className;
        node = _node;
        requiredNode = _requiredNode;
    }
}

public class DayManagerReader
{

    public List<ScheduleLine> GetTodaySchedule(TextAsset scheduleSource)
    {
        string s = scheduleSource.text;
        // This splits on any newline form. A CRLF pair yields an empty entry between its two
        // characters, and the catch below drops that entry.
        string[] lines = Regex.Split(s, "\n|\r|\r\n");

        List<ScheduleLine> scheduleLines = new List<ScheduleLine>();

        for(int i = 0; i< lines.Length; i++)
        {
            string currLine = lines[i];
            string[] splits = currLine.Split(',');

            try{
                // Lines with fewer than four fields throw, are logged and are skipped. Fields past
                // the fourth are ignored.
                ScheduleLine SL = new ScheduleLine(splits[0], splits[1], splits[2], splits[3]);
                scheduleLines.Add(SL);
            }catch(System.IndexOutOfRangeException e)
            {
                Debug.Log(e);
            }
        }

        return scheduleLines;
    }
}
