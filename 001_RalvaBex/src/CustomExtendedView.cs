/*
 * Applies eye- and head-tracking "extended view" to the camera it sits on, driven from OnPreCull
 * each time the camera renders. Outside a vehicle, or when the vehicle camera is in first person,
 * it rotates this transform and moves the HUD crosshair to where the unrotated aim point lands on
 * screen. In the third-person vehicle view it turns gaze position and head offsets into extra
 * rotation on vehicleCamera. Update switches the effect off while blocking UI or the control wheel
 * is shown, the global game state is false, or the mode is Off. SetSettings maps user
 * sensitivities onto the min/max ranges below.
 */
using System.Collections;
using UnityEngine;
using Tobii.Gaming;
using Rewired;
using UnityEngine.UI;

public class CustomExtendedView : ExtendedViewBase
{
    [SerializeField]
    VehicleCamera vehicleCamera;
    [SerializeField]
    PlayerCamera playerCamera;

    /// <summary>
    /// A user sensitivity of 0 gives the min value and 100 the max, linearly; the head pair below
    /// maps the same way.
    /// </summary>
    [SerializeField]
    private float minGazeViewSensitivityScale = 0.75f;

    [SerializeField]
    private float maxGazeViewSensitivityScale = 2.0f;

    [SerializeField]
    private float minHeadViewSensitivityScale = 0.45f;
    [SerializeField]
    private float maxHeadViewSensitivityScale = 0.85f;

    Image OptionalCrosshair;
    Vector3 _crosshairScreenPosition = default(Vector3);
    TobiiConfiguration.ExtendedViewMode viewMode;
    Camera _usedCamera;
    /// <summary>
    /// The last head-track values sent, so each frame passes only the change since the previous
    /// frame.
    /// </summary>
    float prevYaw = 0;
    float prevPitch = 0;
    /// <summary>
    /// Gaze is multiplied by this, so a gaze value of 0.5 becomes an offset of 5.
    /// </summary>
    float thirdPersonGazeMaxY = 10f;
    float thirdPersonGazeMaxX = 10f;
    float thirdPersonHeadMaxY = 180f;
    float thirdPersonHeadMaxX = 180f;

    public Vector2 gazePosition = default(Vector2);
    public Quaternion headRotation = default(Quaternion);

    private void Awake()
    {
        _usedCamera = GetComponent<Camera>();
    }

    /// <summary>
    /// Waits for the managers and for PlayerGroup before reading the view mode and crosshair. Until
    /// then, OnPreCull returns early while PlayerGroup is null, and UpdateCrosshair returns while
    /// the crosshair is null.
    /// </summary>
    IEnumerator Start()
    {      
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;

        yield return SingleSceneSingleton<PlayerGroupManager>.WaitForLoaded();

        // Polled once per frame, because the group can appear after PlayerGroupManager reports
        // loaded.
        while (this.PlayerGroup == null)
        {
            yield return null;
        }

        yield return SingleSceneSingleton<InGameGUIManager>.WaitForLoaded();
        yield return SingleSceneSingleton<SettingManager>.WaitForLoaded();

        viewMode = this.SettingManager.CurrentData.tobiiConfiguration.extendedViewMode;
        OptionalCrosshair = this.InGameGUIManager.GetHUDViewController().crosshair;
    }


    /// <summary>
    /// Example: eyeTrackingSensitivity 50 gives 0.75 + 1.25 × 0.5 = 1.375, with the gaze-only scale
    /// at 0.6875. Head sensitivity 50 gives 0.45 + 0.4 × 0.5 = 0.65.
    /// </summary>
    public void SetSettings(TobiiConfiguration config)
    {  
        // Scale between min and max values according to user setting        
        this.GazeViewSensitivityScale = minGazeViewSensitivityScale + (this.maxGazeViewSensitivityScale - this.minGazeViewSensitivityScale) * (config.eyeTrackingSensitivity / 100f);
        GazeViewSensitivityScaleGazeOnly = GazeViewSensitivityScale / 2;

        // Scale between min and max values according to user setting
        HeadViewSensitivityScale = HeadViewSensitivityScaleHeadOnly = minHeadViewSensitivityScale + (this.maxHeadViewSensitivityScale - this.minHeadViewSensitivityScale) * (config.headTrackingSensitivity / 100f);

        viewMode = config.extendedViewMode;
    }

    private void Update()
    {
        if (!SingleSceneSingleton<InGameGUIManager>.Exists) {
            return;
        }

        if (!SingleSceneSingleton<GameWorldManager>.Exists) {
            return;
        }

        IsEnabled = !(this.InGameGUIManager.HasBlockingUI() ||
                     !this.GameWorldManager.GlobalGameState ||
                      this.InGameGUIManager.IsShowingControlWheel() ||
                      viewMode == TobiiConfiguration.ExtendedViewMode.Off);
    }

//-------------------------------------------------------------------------------------OnOnDestroy
    private void OnDestroy() {
    }

    /// <summary>
    /// Runs just before this camera culls, so the rotation set here is used for the current frame's
    /// render.
    /// </summary>
    private void OnPreCull()
    {
        if (this.PlayerGroup == null) {
            return;
        }

        if (!this.PlayerGroup.IsPlayerInVehicle || this.PlayerGroup.vehicleCamera.CurrentMode == global::Mode.FirstPerson) {
            this.HandleFirstPersonView();
        }
        else
        {
            this.HandleThirdPersonView();
        }

    }

    /// <summary>
    /// Converts the pixel offset from screen centre into canvas units. Example: screen width 1920,
    /// canvas width 3840 and screen x 1200 give (1200 − 960) × 2 = 480.
    /// </summary>
    void UpdateCrosshair()
    {
        if (this.OptionalCrosshair == null) {
            return;
        }

        var _parentCanvas = this.OptionalCrosshair.GetComponentInParent<Canvas>();       
        this.OptionalCrosshair.rectTransform.anchoredPosition = new Vector2((_crosshairScreenPosition.x - Screen.width * 0.5f) * (_parentCanvas.GetComponent<RectTransform>().sizeDelta.x / Screen.width), (_crosshairScreenPosition.y - Screen.height * 0.5f) * (_parentCanvas.GetComponent<RectTransform>().sizeDelta.y / Screen.height));
    }    

    void HandleFirstPersonView()
    {
        // Taken before any rotation: a point one unit ahead of the unrotated camera marks where
        // the player is aiming.
        var firstPersonFocalPoint = this._usedCamera.transform.position + this._usedCamera.transform.forward;

        // Keep track of localRotation so we can restore it after update
        var prevLocalRotation = transform.localRotation;

        // The steps must stay in this order: update without extended view, rotate, then update
        // with it. Projecting the earlier focal point afterwards leaves the crosshair on the real
        // aim while the view turns.
        UpdateCameraWithoutExtendedView(this._usedCamera);

        this.Rotate(this.transform, 1.0F, default(Vector3), true);

        UpdateCameraWithExtendedView(this._usedCamera);

        this._crosshairScreenPosition = this._usedCamera.WorldToScreenPoint(firstPersonFocalPoint);
        this.UpdateCrosshair();

        // Restore localRotation
        StartCoroutine(ResetCameraLocal(prevLocalRotation, transform));


    }

    void HandleThirdPersonView() {
        gazePosition = GetGazeViewTarget();

        headRotation = TobiiAPI.GetHeadPose().IsRecent() ? TobiiAPI.GetHeadPose().Rotation : Quaternion.identity;
        float pitchOffset = headRotation.y;
        float yawOffset = -headRotation.x;

        // Reads the current settings directly rather than the viewMode field.
        var isHeadTrackingActive = this.SettingManager.CurrentData.tobiiConfiguration.extendedViewMode == TobiiConfiguration.ExtendedViewMode.Headtracking;


        // Dead zone: gaze within ±0.35 horizontally or ±0.25 vertically counts as centred and adds
        // no offset.
        if (gazePosition.x > -0.35f && gazePosition.x < 0.35f) {
            gazePosition.x = 0;
        }

        if (gazePosition.y > -0.25f && gazePosition.y < 0.25f) {
            gazePosition.y = 0;
        }

        // Normalize gaze so center is at zero
        var gazeTargetX = thirdPersonGazeMaxX * gazePosition.x;
        var gazeTargetY = thirdPersonGazeMaxY * gazePosition.y;

        // Factor target offset with head movement/rotation
        float headTrackX = isHeadTrackingActive ? HeadYawOffset * HeadViewSensitivityScale * 3 : 0;
        float headTrackY = isHeadTrackingActive ? HeadPitchOffset * HeadViewSensitivityScale * 3 : 0;

        // Example: a head-track X of 3 last frame and 4 now gives a delta yaw of 1.
        var deltaYawOffset = headTrackX - prevYaw;
        var deltaPitchOffset = headTrackY - prevPitch;
        prevPitch = headTrackY;
        prevYaw = headTrackX;

        vehicleCamera.LerpToTargetExtraRotation(-gazeTargetY, gazeTargetX, deltaPitchOffset, deltaYawOffset, this.GazeViewSensitivityScale);
    }

    GameWorldManager GameWorldManager {
        get
        {
            return SingleSceneSingleton<GameWorldManager>.Instance;
        }
    }

    InGameGUIManager InGameGUIManager {
        get
        {
            return SingleSceneSingleton<InGameGUIManager>.Instance;
        }
    }

    PlayerGroupManager PlayerGroupManager {
        get
        {
            return SingleSceneSingleton<PlayerGroupManager>.Instance;
        }
    }

    PlayerGroup PlayerGroup {
        get
        {
            return global::PlayerGroupManager.PlayerGroup;
        }
    }

    SettingManager SettingManager {
        get
        {
            return SingleSceneSingleton<SettingManager>.Instance;
        }
    }
}
