/*
 * Detects a double click using shared static state. A click counts as double only when the same
 * GameObject was clicked last and under 0.2 s of unscaled time has passed since then. Any other
 * click records the object and time and returns false.
 */
using UnityEngine;

public static class DoubleClickChecker
{
    private const float timeInterval = 0.2f;

    private static GameObject latestClickedObject;
    private static float latestClickTimestamp;

    public static bool OnClick(GameObject clickedObject)
    {
        if (clickedObject != latestClickedObject)
        {
            latestClickedObject = clickedObject;
            latestClickTimestamp = Time.unscaledTime;
            return false;
        }
        // A stored time of exactly zero is treated as no earlier click, so this call only records
        // the time.
        if (latestClickTimestamp == 0f)
        {
            latestClickTimestamp = Time.unscaledTime;
            return false;
        }
        // Unscaled time keeps detection working while the game is paused or time-scaled. Example:
        // clicks at 5.00 and 5.15 give 0.15 < 0.2, which is true.
        float elapsedTime = Time.unscaledTime - latestClickTimestamp;
        bool isDoubleClick = elapsedTime < timeInterval;
        // Updated after every click on the same object, so a third quick click also counts as a
        // double click.
        latestClickTimestamp = Time.unscaledTime;
        return isDoubleClick;
    }
}
