/*
 * Decides every frame whether the mouse cursor is free and visible or locked and hidden. It frees
 * the cursor whenever the GUI or input manager singleton is missing. It also frees it when
 * keyboard and mouse are the primary input and a control wheel, blocking UI, popup or debug
 * console is open. In every other case it locks the cursor, so gamepad play and plain play keep it
 * hidden.
 */
using TSInput;
using UnityEngine;

public class CursorHandler : MonoBehaviour
{
    private void Update()
    {
        if (!SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            EnableCursor();
            return;
        }

        if (!SingleSceneSingleton<TSInputManager>.Exists)
        {
            EnableCursor();
            return;
        }

        if (TSInputManager.IsPrimaryUsingKeyboardMouse() && IsDisplayingUI())
        {
            EnableCursor();
        }
        else
        {
            DisableCursor();
        }
    }

    /// <summary>
    /// Leaves the cursor free when this object goes away, so a locked, hidden cursor does not
    /// outlive the handler.
    /// </summary>
    private void OnDestroy()
    {
        EnableCursor();
    }

    private void EnableCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void DisableCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private bool IsDisplayingUI()
    {
        if (!SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            return false;
        }

        if (InGameGUIManager.IsShowingControlWheel())
        {
            return true;
        }

        if (InGameGUIManager.HasBlockingUI())
        {
            return true;
        }

        if (TSPopup.IsShowingPopup())
        {
            return true;
        }

        if (Opencoding.Console.DebugConsole.IsVisible)
        {
            return true;
        }

        return false;
    }

    private TSInputManager TSInputManager
    {
        get { return SingleSceneSingleton<TSInputManager>.Instance; }
    }

    private InGameGUIManager InGameGUIManager
    {
        get { return SingleSceneSingleton<InGameGUIManager>.Instance; }
    }
}
