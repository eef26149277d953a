/*
 * Shows this GameObject only while the player group is in the PlayerVehicle found among its
 * parents and the vehicle camera is not in first person. The check runs once after PlayerGroup
 * appears, then again on every camera mode change and every vehicle enter or exit. The handlers
 * are subscribed on PlayerGroup, so they still fire while this object is inactive and can switch
 * it back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Disables its GameObject if the first person mode is active for the <see cref="PlayerVehicle"/> the First Person Prefab Instance 
/// is attached to.
/// </summary>
public class FirstPersonObjectDisabler : MonoBehaviour
{
    PlayerVehicle playerVehicle;

    public void Awake() {
        this.playerVehicle = this.GetComponentInParent<PlayerVehicle>();
        if (this.playerVehicle == null)
        {
            // Removes only this component when no PlayerVehicle is above it; the GameObject stays
            // as it is.
            Destroy(this);
            return;
        }
    }

    public IEnumerator Start()
    {
        while (PlayerGroup == null)
        {
            yield return null;
        }

        PlayerGroup.vehicleCamera.onCameraModeChanged += OnCameraModeChanged;
        PlayerGroup.onPlayerEnterVehicle += OnEnterVehicle;
        PlayerGroup.onPlayerExitVehicle += OnExitVehicle;

        // Sets the correct state at once instead of waiting for the first event.
        CheckEnableDisable();
    }

    void OnExitVehicle(PlayerGroup playerGroup, PlayerVehicle playerVehicle)
    {
        CheckEnableDisable();
    }

    void OnEnterVehicle(PlayerGroup playerGroup, PlayerVehicle playerVehicle)
    {
        CheckEnableDisable();
    }

    void OnCameraModeChanged(Mode cameraMode)
    {
        CheckEnableDisable();
    }

    void CheckEnableDisable()
    {
        if (this.gameObject != null)
        {
            this.gameObject.SetActive(this.ShouldEnable());
        }
    }

    /// <summary>
    /// The checks run in order and the first match returns false: no manager, no vehicle, a
    /// different vehicle, or first-person mode.
    /// </summary>
    bool ShouldEnable()
    {
        if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            return false;
        }

        if (this.PlayerGroup.vehicle == null)
        {
            return false;
        }

        if (this.PlayerGroup.vehicle != this.playerVehicle)
        {
            return false;
        }

        if (this.PlayerGroup.vehicleCamera.CurrentMode == Mode.FirstPerson) 
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unsubscribes so the group no longer calls into this destroyed component. The guards cover
    /// the manager or group being gone already, for example during scene teardown.
    /// </summary>
    private void OnDestroy() {
        if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            return;
        }

        if (PlayerGroup == null) {
            return;
        }

        PlayerGroup.vehicleCamera.onCameraModeChanged -= OnCameraModeChanged;
        PlayerGroup.onPlayerEnterVehicle -= OnEnterVehicle;
        PlayerGroup.onPlayerExitVehicle -= OnExitVehicle;        
    }

    PlayerGroup PlayerGroup {
        get
        {
            return PlayerGroupManager.PlayerGroup;
        }
    }
}
