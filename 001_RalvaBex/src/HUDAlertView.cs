using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// HUD alert view is a special HUD view that displays alert messages in a set of containers. This class is used to controll
/// the alert view.
/// </summary>
public sealed class HUDAlertView : HUDViewBase {
    #region Inspector
    [SerializeField]
    private List<HUDAlertViewContainer> messageContainers;
    #endregion

    #region Data
    private Dictionary<string, Coroutine> hideRoutines = new Dictionary<string, Coroutine>();
    #endregion

    /// <summary>
    /// Displays a message in a essential widget
    /// </summary>
    /// <param name="alertTextKey">the message to be displayed</param>
    /// <param name="timeInSeconds">the time in seconds that the message will be displayed, if se to -1 the message will be displayed indefinetly</param>
    public void ShowAlert(string alertTextKey, string sourceID = "", float timeInSeconds = 0f) {
        // Update message if already displayed
        for (var i = 0; i < messageContainers.Count; i++) {
            if (messageContainers[i].gameObject.activeInHierarchy && messageContainers[i].currentDisplayedKey == alertTextKey) {
              
                // Each alert key tracks its own hide timer, so starting or stopping it
                // affects only this alert.
                if (hideRoutines.TryGetValue(alertTextKey, out var oldRoutine) && oldRoutine != null) {
                    StopCoroutine(oldRoutine);
                }

                // A time of 0 or less shows the alert until DisableAlert is called; after a
                // restart it also cancels the old timer.
                if (timeInSeconds > 0f) {
                    hideRoutines[alertTextKey] = StartCoroutine(AutoHideAlert(alertTextKey, timeInSeconds));
                }
                return;
            }
        }

        // Find empty slot
        for (var i = 0; i < messageContainers.Count; i++) {
            // Fills the first inactive container; when all are active the alert is dropped with a
            // warning.
            if (!messageContainers[i].gameObject.activeInHierarchy) {
                messageContainers[i].sourceID = sourceID;
                messageContainers[i].SetText(alertTextKey);
                messageContainers[i].gameObject.SetActive(true);

                if (timeInSeconds > 0f) {
                    hideRoutines[alertTextKey] = StartCoroutine(AutoHideAlert(alertTextKey, timeInSeconds));
                }

                return;
            }
        }


        Debug.LogWarning("Trying to display an alert while there is no more room left.");
    }

    /// <summary>
    /// Coroutine that hides the displayed alert after a certain time.
    /// </summary>
    private IEnumerator AutoHideAlert(string alertTextKey, float timeInSeconds) {
        yield return new WaitForSeconds(timeInSeconds);
        DisableAlert(alertTextKey);
    }

    public bool IsShowingAlert(string sourceID) {
        // Matches cleared containers too, whose sourceID is empty, so an empty sourceID returns
        // true whenever one is cleared.
        return messageContainers.Exists(i => i.sourceID == sourceID);
    }

    /// <summary>
    /// Removes a message from the essential info view.
    /// </summary>
    public void DisableAlert(string alertTextKey) {
        for (var i = 0; i < messageContainers.Count; i++) {
            // Only the first container holding the key is cleared, active or not.
            if (messageContainers[i].currentDisplayedKey == alertTextKey) {
                messageContainers[i].sourceID = string.Empty;
                messageContainers[i].SetText(string.Empty);
                messageContainers[i].gameObject.SetActive(false);
                return;
            }
        }
    }

    /// <summary>
    /// Returns the number of containers currently holding a message.
    /// </summary>
    public int GetMessageAmount() {

        int lastDisplayed = 0;
        for (var i = 0; i < messageContainers.Count; i++) {
            // Counts by held key, not by active state; cleared containers hold an empty key and
            // are skipped.
            if (messageContainers[i].currentDisplayedKey != string.Empty && messageContainers[i].currentDisplayedKey != null) {
                lastDisplayed++;
            }
        }
        return lastDisplayed;
    }
}
