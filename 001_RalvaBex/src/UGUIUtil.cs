using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Selection through the current EventSystem; does nothing while there is none.
/// </summary>
public static class UGUIUtil
{
    public static void SetSelectedGameObject(GameObject selected)
    {
        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(selected);
    }
}
