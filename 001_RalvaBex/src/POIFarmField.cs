using UnityEngine;

/// <summary>
/// Handles a POI that is supposed to open the farm field data panel.
/// </summary>
public class POIFarmField : PointOfInterest
{
    // <summary>
    /// Handles the action to performe when the player interacts with this POI.
    // </summary>
    public override void PerformActionHandler()
    {
        // Only logs beyond the base behaviour.
        base.PerformActionHandler();
        Debug.Log("Perform action!");
    }

    // <summary>
    /// Displays the UI of this POI.
    // </summary>
    public override void ShowUIElementHandler()
    {
        base.ShowUIElementHandler();
        Debug.Log("Display UI Element!");
    }

    // <summary>
    /// Disables the UI of this POI.
    // </summary>
    public override void DisableUIElementHandler()
    {
        base.DisableUIElementHandler();
        Debug.Log("Disable UI Element!");
    }
}
