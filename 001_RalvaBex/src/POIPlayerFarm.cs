/*
 * Player farm point of interest whose handlers run the base behaviour and then only write a debug
 * log line for each event.
 */
using UnityEngine;

public class POIPlayerFarm : PointOfInterest
{
    public override void PerformActionHandler()
    {
        base.PerformActionHandler();
        Debug.Log("Perform action!");
    }

    public override void ShowUIElementHandler()
    {
        base.ShowUIElementHandler();
        Debug.Log("Display UI Element!");
    }

    public override void DisableUIElementHandler()
    {
        base.DisableUIElementHandler();
        Debug.Log("Disable UI Element!");
    }
}
