/*
 * Test harness for TSPopupManager. Keys F1 to F7 push popups of each kind at different priority
 * levels or remove them. The button callbacks only write to the log.
 */
using System;
using UnityEngine;
using FENRIREX;

public class TSPopupTestController : MonoBehaviour {

    #region Helper Enums

    /// <summary>
    /// Levels used as priority keys for the popup manager. F2 and F4 remove messages by the same
    /// level they were pushed with.
    /// </summary>
    public enum PopupPiority {
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6,
    }

    #endregion

    #region Inspector

    public TSStandardPopupViewHandler popupHandler;

    #endregion

    private TSPopupManager popupManager;

    private void Awake() {
        // Built in Awake from the inspector handler, so popupHandler must be assigned before the
        // object wakes, and Update relies on this manager.
        popupManager = new TSPopupManager(popupHandler);
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.F1)) {
            popupManager.PushMessage(PopupPiority.Level1, "Title 1", "Test message 1");
        }

        if (Input.GetKeyDown(KeyCode.F2)) {
            popupManager.RemoveMessage(PopupPiority.Level1);
        }

        if (Input.GetKeyDown(KeyCode.F3)) {
            popupManager.PushLoadingSpinnerMessage(PopupPiority.Level2, "Title 2");
        }

        if (Input.GetKeyDown(KeyCode.F4)) {
            popupManager.RemoveMessage(PopupPiority.Level2);
        }

        if (Input.GetKeyDown(KeyCode.F5)) {
            popupManager.PushSingleButtonMessage(PopupPiority.Level3, "Title 3", "Test message 3", "Press 1", () => {
                Debug.Log("Press 1");
            });
        }

        if (Input.GetKeyDown(KeyCode.F6)) {
            popupManager.PushOkAndCancelButtonsMessage(PopupPiority.Level4, "Title 4", "Test message 4", () => {
                Debug.Log("Ok");
            }, () => {
                Debug.Log("Cancel");
            });
        }

        if (Input.GetKeyDown(KeyCode.F7)) {
            // Labels and actions are paired by position: Retry, Next and Close map to the first,
            // second and third lambda.
            popupManager.PushMultipleButtonsMessage(PopupPiority.Level5, "Title 5", "Test message 5", new string[] { "Retry", "Next", "Close" }, new Action[] {
                () => {
                    Debug.Log("Retry");
                },
                () => {
                    Debug.Log("Next");
                },
                () => {
                    Debug.Log("Close");
                }
            });
        }
    }
}
