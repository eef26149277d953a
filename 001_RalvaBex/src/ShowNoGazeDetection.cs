/*
 * Shows an icon and text when the eye tracker is connected but reports no recent gaze point, and
 * only while extended view or clean UI is enabled in the current settings.
 */
using UnityEngine;
using Tobii.Gaming;
using Tobii.GameIntegration;

public class ShowNoGazeDetection : MonoBehaviour
{
    public GameObject Icon;
    public GameObject Text;

    private SettingManager SettingManager
    {
        get
        {
            return SingleSceneSingleton<SettingManager>.Instance;
        }
    }

    private void Update()
    {
        // A recent gaze point, a missing tracker or missing settings all hide the warning before
        // any setting is read.
        if (TobiiAPI.GetGazePoint().IsRecent() || !Interop.IsConnected() || !SingleSceneSingleton<SettingManager>.Exists || this.SettingManager.CurrentData == null)
        {
            ShowGraphic(false);
        }
        else if (this.SettingManager.CurrentData.tobiiConfiguration.extendedViewMode != TobiiConfiguration.ExtendedViewMode.Off || this.SettingManager.CurrentData.tobiiConfiguration.cleanUIEnabled)
        {
            ShowGraphic(true);
        }
        else
        {
            ShowGraphic(false);
        }
    }

    private void ShowGraphic(bool isVisible)
    {
        Icon.SetActive(isVisible);
        Text.SetActive(isVisible);
    }
}
