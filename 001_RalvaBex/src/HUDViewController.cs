/*
 * Controls which HUD panels are visible and whether the crosshair is shown. While the view is
 * shown it subscribes to the player group's enter events. It shows the always-on panels plus
 * either the on-foot set or the in-vehicle set. On disappearing it hides them all and
 * unsubscribes. LateUpdate sets the crosshair from the Tobii connection and the camera mode, and
 * SetControlWheel shows or hides the vehicle control wheel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public sealed class HUDViewController : TSViewController
{
    [SerializeField] private HUDControlWheelView controlWheel = null;

	/// <summary>
	/// Panels in the always list follow only shouldShowHUD; the other two lists also depend on
	/// whether the player is in a vehicle.
	/// </summary>
	[Header("HUD")]
    [SerializeField] private List<HUDViewBase> alwaysHUDViews = new List<HUDViewBase>();
    [SerializeField] private List<HUDViewBase> characterOnlyHUDViews = new List<HUDViewBase>();
    [SerializeField] private List<HUDViewBase> vehicleOnlyHUDViews = new List<HUDViewBase>();

    public HUDAlertView alertView;
    public Image crosshair;

	/// <summary>
	/// True between ViewWillAppear and ViewWillDisappear; enter events can't show panels while it
	/// is false.
	/// </summary>
	private bool shouldShowHUD;

    //---------------------
    // ##### PUBLIC #####
    //---------------------

    public sealed override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        // Set before the early return, so the flag is right even when no player group is ready
        // yet.
        shouldShowHUD = true;

        if (!SingleSceneSingleton<GameWorldManager>.Exists || PlayerGroup == null) {
            return;
        }

        // subscribe to in and out events
        PlayerGroup.OnCharacterInOut += OnCharacterInOut;
        PlayerGroup.OnVehicleInOut += OnVehicleInOut;

        UpdateHUDViews(PlayerGroup.IsPlayerInVehicle);
    }

    public sealed override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);

        shouldShowHUD = false;
        // With shouldShowHUD already cleared, every list is passed false and hidden.
        UpdateHUDViews(false);

        if (!SingleSceneSingleton<GameWorldManager>.Exists || PlayerGroup == null) {
            return;
        }

        // unsubscribe from in and out events
        PlayerGroup.OnCharacterInOut -= OnCharacterInOut;
        PlayerGroup.OnVehicleInOut -= OnVehicleInOut;
    }

    private void LateUpdate()
    {
        if (!SingleSceneSingleton<PlayerGroupManager>.Exists) {
            return;
        }

        if (PlayerGroup == null) {
            return;
        }

        // With no Tobii connection the crosshair is hidden. Otherwise it shows on foot and with a
        // first-person vehicle camera, and hides in third person. Other camera modes leave it as
        // it is.
        if (!Tobii.GameIntegration.Interop.IsConnected()) {
            EnableCrosshair(false);
        } else if (!PlayerGroup.IsPlayerInVehicle) {
            EnableCrosshair(true);
        } else if (PlayerGroup.IsPlayerInVehicle && PlayerGroup.vehicleCamera.CurrentMode == Mode.FirstPerson) {
            EnableCrosshair(true);
        } else if (PlayerGroup.IsPlayerInVehicle && PlayerGroup.vehicleCamera.CurrentMode == Mode.ThirdPerson) {
            EnableCrosshair(false);
        }
    }

    void OnDestroy()
    {
        if (!SingleSceneSingleton<GameWorldManager>.Exists || PlayerGroup == null) {
            return;
        }

        // unsubscribe from in and out events
        PlayerGroup.OnCharacterInOut -= OnCharacterInOut;
        PlayerGroup.OnVehicleInOut -= OnVehicleInOut;
    }

    //---------------------
    // ##### PRIVATE #####
    //---------------------

    private void UpdateHUDViews(bool isPlayerInVehicle) {
        if (!SingleSceneSingleton<GameWorldManager>.Exists || PlayerGroup == null) {
            return;
        }

        // show always HUD views
        UpdateHUDViewList(alwaysHUDViews, shouldShowHUD);

        // show the correct HUD views based on if the main character is alone or driving some vehicle
        UpdateHUDViewList(characterOnlyHUDViews, (shouldShowHUD && !isPlayerInVehicle));
        UpdateHUDViewList(vehicleOnlyHUDViews, (shouldShowHUD && isPlayerInVehicle));
    }

    private void UpdateHUDViewList(List<HUDViewBase> views, bool state) {
        for (int i = 0; i < views.Count; i++) {
            // Null list entries are skipped.
            if (views[i] != null) {
                if (state) {
                    views[i].Show();
                } else {
                    views[i].Hide();
                }
            }
        }
    }

    private void OnCharacterInOut(bool entered) {
        // Only enter events change the panels; exit events are ignored here.
        if (entered) {
            UpdateHUDViews(false);
        }
    }

    private void OnVehicleInOut(bool entered) {
        if (entered) {
            UpdateHUDViews(true);
        }
    }

    private void EnableCrosshair(bool state) {
        // Writes enabled only when it differs from the requested state.
        if (crosshair.enabled && !state) {
            crosshair.enabled = state;
        } else if (!crosshair.enabled && state) {
            crosshair.enabled = state;
        }
    }

    public void SetControlWheel(string vehicleIdentifier, bool active, bool heldDown)
    {
        if (controlWheel == null) {
            return;
        }

        if (active) {
            DataVehicle model = DataSheet.VehicleModel.GetById(vehicleIdentifier);
            // Falls back to the raw identifier when no vehicle model matches.
            string text =  (model != null ? model.nameKey : vehicleIdentifier);
            controlWheel.Show(text);
        } else if (!active) {
            // The Hide argument is true unless the wheel's action was activated manually.
            controlWheel.Hide(!controlWheel.activatedActionManually);
        }
    }

    public bool IsShowingControlWheel()
    {
        // Without a control wheel this reports that nothing is showing.
        if (controlWheel != null)
        {
            return controlWheel.isShowing;
        }
        return false;
    }

    private PlayerGroup PlayerGroup { get { return PlayerGroupManager.PlayerGroup; } }
}
