/*
 * Mission point of interest: the action is left entirely to the base class, and showing or hiding
 * the UI also writes a debug log line.
 */
using UnityEngine;

public class POIMission : PointOfInterest
{
    public override void PerformActionHandler()
    {
        base.PerformActionHandler();
    }

    public override void ShowUIElementHandler()
    {
        base.ShowUIElementHandler();
        Debug.Log("Display UI Element for mission!");
    }

    public override void DisableUIElementHandler()
    {
        base.DisableUIElementHandler();
        Debug.Log("Disable UI Element for mission!");
    }
}
