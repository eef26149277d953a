/*
 * Controls the in-vehicle camera in third-person mode, orbiting a vehicle pivot, or in
 * first-person mode, placed at the vehicle's first-person pivot. Update checks that the singletons
 * exist, keeps the pivot's pitch and roll fixed, handles mode switching, then calls the handler
 * for the current mode. Third person combines look input, head and gaze offsets from
 * LerpToTargetExtraRotation, zoom from the mouse wheel or controller zoom levels, and a sphere
 * cast that pulls the camera in front of obstacles. UpdatePlayerCarInfo must supply a pivot before
 * Update, Reset or AddRotation run, since each of them uses it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;
using FENRIREX;

public class VehicleCamera : MonoBehaviour
{
    public PlayerGroup owner;

    [SerializeField]
    private float minDistance = 5f;

    [SerializeField]
    private float maxDistance = 20f;

    [SerializeField]
    private float controllerRotationSpeed = 3f;

    /// <summary>
    /// Current camera-to-pivot distance; each frame it eases toward targetDistance, or toward a
    /// smaller value when an obstacle is hit.
    /// </summary>
    [SerializeField]
    private float distance = 4f;

    [SerializeField]
    private float minimumThirdPersonY = 7f;

    [SerializeField]
    private float maximumThirdPersonY = 85f;

    [SerializeField]
    private float minimumFirstPersonY = -60f;

    [SerializeField]
    private float maximumFirstPersonY = 60f;

    public Transform pivot;

    [SerializeField]
    private float[] zoomLevels;

    private float rotationFirstPersonY;

    private float rotationFirstPersonX;

    [SerializeField]
    private Transform rotationPoint;

    [SerializeField]
    private float controllerRotateModifierFP;

    private float lookYAxis;

    private float lookXAxis;

    private float currentRotationAngleY;

    private float currentRotationAngleX;

    /// <summary>
    /// Set only while the player is in a vehicle, so it keeps its last value otherwise; when true,
    /// look input is ignored.
    /// </summary>
    private bool shouldBlockCameraMovement;

    private Quaternion pivotStartRotation;

    /// <summary>
    /// Euler angles written to rotationPoint in third person; its yaw is eased toward the pivot's
    /// yaw each frame.
    /// </summary>
    private Vector3 rotationPointRotation;

    private RaycastHit hit;

    [SerializeField]
    private LayerMask collisionLayers;

    private float wantedRotationAngleX;

    private float wantedRotationAngleY;

    private float targetDistance;

    /// <summary>
    /// Used when the camera is farther out than allowed, so it pulls in toward an obstacle quickly;
    /// the backward speed eases it out slowly.
    /// </summary>
    private float forwardLerpSpeed = 30f;

    private float backwardLerpSpeed = 1f;

    private int zoomIndex = 1;

    /// <summary>
    /// Gaze offsets, copied from the eased gaze values: X is added to rotationPoint's yaw and Y to
    /// the camera's pitch.
    /// </summary>
    private float extraRotationX;

    private float extraRotationY;

    private float extraGazeRotationX;

    private float extraGazeRotationY;

    /// <summary>
    /// Head offsets: X is added to yaw when there is no horizontal look input, and Y is added to
    /// pitch after clamping.
    /// </summary>
    private float extraHeadRotationX;

    private float extraHeadRotationY;

    private Mode currentMode = Mode.ThirdPerson;

    [SerializeField]
    private CustomExtendedView extendedView;

    [SerializeField]
    private List<float> distances = new List<float>();

    public Mode CurrentMode
    {
        get
        {
            return currentMode;
        }
    }

    private GameWorldManager GameWorldManager
    {
        get
        {
            return SingleSceneSingleton<GameWorldManager>.Instance;
        }
    }

    private InGameGUIManager InGameGUIManager
    {
        get
        {
            return SingleSceneSingleton<InGameGUIManager>.Instance;
        }
    }

    private PlayerGroupManager PlayerGroupManager
    {
        get
        {
            return SingleSceneSingleton<PlayerGroupManager>.Instance;
        }
    }

    private PlayerGroup PlayerGroup
    {
        get
        {
            return PlayerGroupManager.PlayerGroup;
        }
    }

    private Rewired.Player PlayerInput
    {
        get
        {
            return SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer();
        }
    }

    public event CameraModeEvent onCameraModeChanged;

    public delegate void CameraModeEvent(Mode cameraMode);

    private void TriggerCameraModeEvent(Mode cameraMode)
    {
        if (this.onCameraModeChanged != null)
        {
            this.onCameraModeChanged(cameraMode);
        }
    }

    private void Awake()
    {
        rotationPointRotation = rotationPoint.eulerAngles;
        // The target starts halfway between the distance limits until zoom input or a zoom level
        // replaces it.
        targetDistance = (minDistance + maxDistance) / 2f;
        float distanceRange = maxDistance - minDistance;
        // Example: min 5 and max 20 give a step of 3.75, so the distances are 5, 8.75, 12.5, 16.25
        // and 20.
        float stepSize = distanceRange / 4f;
        float stepOffset = 0f;
        for (int i = 0; i < 5; i++)
        {
            stepOffset = stepSize * i;
            distances.Add(stepOffset + minDistance);
        }
    }

    public void UpdatePlayerCarInfo()
    {
        if (owner.vehicle != null)
        {
            pivot = owner.vehicle.cameraPivot;
            // Stored so Update can keep the pivot's pitch and roll taken from this rotation while
            // the vehicle turns.
            pivotStartRotation = pivot.rotation;
            rotationPoint.SetParent(pivot);
        }
    }

    private void Update()
    {
        if (PlayerInput == null ||
            !SingleSceneSingleton<PlayerGroupManager>.Exists ||
            !SingleSceneSingleton<TSInput.TSInputManager>.Exists ||
            !SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            return;
        }

        // Only the pivot's current yaw is kept; the x and z values come from the rotation stored
        // in UpdatePlayerCarInfo.
        pivot.eulerAngles = new Vector3(pivotStartRotation.x, pivot.eulerAngles.y, pivotStartRotation.z);

        if (this.PlayerGroup.IsPlayerInVehicle)
        {
            // With a controller, front loader control takes over the sticks, so camera look is
            // blocked.
            shouldBlockCameraMovement = (this.PlayerGroup.vehicle.vehicleMovement.isControllingFrontloader && SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController());
        }
        if (this.InGameGUIManager.HasBlockingUI())
        {
            return;
        }
        // With a controller, this press toggles modes only while zoomIndex is 0; in third person
        // the same press also advances zoomIndex in ThirdPersonHandling during the same frame.
        if (PlayerInput.GetButtonDown("VehicleSwitchCam") && ( !SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController() || zoomIndex == 0))
        {
            SwitchViewMode();
        }
        if (owner.vehicle == null || !this.GameWorldManager.GlobalGameState)
        {
            return;
        }
        if (currentMode == Mode.ThirdPerson)
        {
            ThirdPersonHandling();
        }
        else if (CurrentMode == Mode.FirstPerson)
        {
            FirstPersonHandling();
        }
    }

    public void SwitchViewMode()
    {
        // Reset runs before the toggle, so its third-person branch applies when leaving third
        // person.
        Reset();
        if (currentMode == Mode.FirstPerson)
        {
            currentMode = Mode.ThirdPerson;
        }
        else
        {
            currentMode = Mode.FirstPerson;
        }
        TriggerCameraModeEvent(currentMode);
        if (SingleSceneSingleton<PlayerGroupManager>.Exists && this.PlayerGroup.IsPlayerInVehicle)
        {
            // Changing view always drops front loader control, which also clears the controller
            // camera block on the next update.
            this.PlayerGroup.vehicle.vehicleMovement.isControllingFrontloader = false;
        }
    }

    private void FirstPersonHandling()
    {
        if ((SingleSceneSingleton<InGameGUIManager>.Exists && this.InGameGUIManager.HasBlockingUI()))
        {
            return;
        }
        if (SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState && !this.InGameGUIManager.IsShowingControlWheel() && !shouldBlockCameraMovement)
        {
            if (!SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController())
            {
                lookYAxis = PlayerInput.GetAxis("CharacterLookY");
                lookXAxis = PlayerInput.GetAxis("CharacterLookX");
            }
            else
            {
                lookYAxis = PlayerInput.GetAxis("CharacterLookY") * controllerRotateModifierFP * Time.deltaTime;
                lookXAxis = PlayerInput.GetAxis("CharacterLookX") * controllerRotateModifierFP * Time.deltaTime;
            }
        }
        else
        {
            lookYAxis = 0f;
            lookXAxis = 0f;
        }
        bool showingPopup = TSPopup.IsShowingPopup();

        if (!showingPopup && PlayerInput.GetButtonDown("VehicleResetCam"))
        {
            Reset();
        }
        else if (!showingPopup)
        {
            // Pitch is clamped to the first-person limits while yaw accumulates without bounds.
            rotationFirstPersonY = rotationFirstPersonY + lookYAxis;
            rotationFirstPersonY = Mathf.Clamp(rotationFirstPersonY, minimumFirstPersonY, maximumFirstPersonY);
            rotationFirstPersonX += lookXAxis;
            // Zeroing rotationPoint's local rotation stops third-person easing from turning the
            // first-person view.
            rotationPoint.localEulerAngles = Vector3.zero;
            base.transform.position = owner.vehicle.cameraPivotFirstPerson.position;
            base.transform.localEulerAngles = new Vector3(-rotationFirstPersonY, rotationFirstPersonX, 0f);
        }
    }

    private void ThirdPersonHandling()
    {
        float lookInputX = 0f;
        float lookInputY = 0f;

        if (!shouldBlockCameraMovement)
        {
            lookInputX = PlayerInput.GetAxis("VehicleLookX");
            lookInputY = PlayerInput.GetAxis("VehicleLookY");
        }

        // Yaw and pitch start from the camera's actual angles, so look input is applied relative
        // to where the camera points now.
        currentRotationAngleY = base.transform.eulerAngles.y;
        currentRotationAngleX = base.transform.eulerAngles.x;

        bool showingPopup = TSPopup.IsShowingPopup();
        if (!showingPopup && PlayerInput.GetButtonDown("VehicleResetCam"))
        {
            Reset();
        }
        else
        {
            if (!showingPopup && !shouldBlockCameraMovement)
            {
                if (SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController())
                {
                    // Inputs within 0.2 of zero are treated as no input; controller input is
                    // scaled by speed and deltaTime, while mouse input is used as is.
                    if (lookInputY > 0.2f || lookInputY < -0.2f)
                    {
                        wantedRotationAngleX -= lookInputY * controllerRotationSpeed * Time.deltaTime;
                    }
                }
                else if (!SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController() && !this.InGameGUIManager.IsShowingControlWheel())
                {
                    if (lookInputY > 0.2f || lookInputY < -0.2f)
                    {
                        wantedRotationAngleX -= lookInputY;
                    }
                }
            }
            // Example: wanted 80 minus mouse input -10 gives 90, which clamps to 85 before the
            // head offset is added; the sum becomes both the wanted and current pitch.
            wantedRotationAngleX = (currentRotationAngleX = Mathf.Clamp(wantedRotationAngleX, minimumThirdPersonY, maximumThirdPersonY) + extraHeadRotationY);

            bool lookingX = (lookInputX > 0.2f || lookInputX < -0.2f) && !showingPopup && !shouldBlockCameraMovement;
            if (SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController() && lookingX)
            {
                wantedRotationAngleY = currentRotationAngleY + lookInputX * controllerRotationSpeed * Time.deltaTime;
            }
            else if (!SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController() && !this.InGameGUIManager.IsShowingControlWheel() && lookingX)
            {
                wantedRotationAngleY = currentRotationAngleY + lookInputX;
            }
            else
            {
                // With no horizontal look, yaw drifts by the head offset each frame.
                wantedRotationAngleY = currentRotationAngleY + extraHeadRotationX;
            }

            currentRotationAngleY = wantedRotationAngleY;
        }

        if (!SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController())
        {
            // Scrolling forward shortens the distance; the clamp below keeps it between
            // minDistance and maxDistance.
            targetDistance -= PlayerInput.GetAxis("VehicleMouseZoom");
        }
        else
        {
            if (PlayerInput.GetButtonDown("VehicleSwitchCam"))
            {
                // The modulo wraps the index back to 0 after the last zoom level.
                zoomIndex = (zoomIndex + 1) % zoomLevels.Length;

                if (SingleSceneSingleton<PlayerGroupManager>.Exists && this.PlayerGroup.IsPlayerInVehicle)
                {
                    this.PlayerGroup.vehicle.vehicleMovement.isControllingFrontloader = false;
                }
                if (zoomIndex >= 0)
                {
                    targetDistance = zoomLevels[zoomIndex];
                    distance = targetDistance;
                }
            }
            float zoomLevel = zoomLevels[zoomIndex];
            if (zoomLevel < 0f)
            {
                // A negative level switches to first person, so this third-person handler stops
                // running from the next frame.
                SwitchViewMode();
            }
            else
            {
                // Rewritten every frame from the current level, so a controller never zooms
                // between levels.
                targetDistance = zoomLevel;
            }
        }
        targetDistance = Mathf.Clamp(targetDistance, minDistance, maxDistance);

        bool obstacleHit = false;
        // Casts a sphere of radius 1 from the pivot toward the camera, up to maxDistance, ignoring
        // triggers.
        if (Physics.SphereCast(pivot.position, 1f, (base.transform.position - pivot.position).normalized, out hit, maxDistance, collisionLayers, QueryTriggerInteraction.Ignore))
        {
            // Snapping the hit to a step distance stops small changes in hit distance from shaking
            // the camera.
            float stepDistance = distanceToStepDistance(hit.distance);
            float allowedDistance = Mathf.Min(targetDistance, stepDistance);
            if (distance <= allowedDistance)
            {
                distance = Mathf.Lerp(distance, allowedDistance, backwardLerpSpeed * Time.deltaTime);
            }
            else
            {
                // Example: at 60 frames per second the factor is about 0.5, so a distance of 16
                // with 12.5 allowed becomes 14.25.
                distance = Mathf.Lerp(distance, allowedDistance, forwardLerpSpeed * Time.deltaTime);
            }
            obstacleHit = true;
        }
        if (!obstacleHit)
        {
            // With nothing in the way, the camera eases to the target at a fixed rate of 5 per
            // second.
            distance = Mathf.Lerp(distance, targetDistance, 5f * Time.deltaTime);
        }

        Quaternion cameraRotation = Quaternion.Euler(currentRotationAngleX + extraRotationY, currentRotationAngleY, 0f);
        Vector3 cameraOffset = new Vector3(0f, 0f, -distance);
        // The camera sits distance units behind the pivot along its rotated back axis.
        Vector3 position = cameraRotation * cameraOffset + pivot.position;
        base.transform.rotation = cameraRotation;
        base.transform.position = position;
        rotationPointRotation.x = rotationPoint.eulerAngles.x;
        if (!(lookInputX > 0.2f) && !(lookInputX < -0.2f))
        {
            // rotationPoint's yaw follows the pivot slowly at rate 2, or at rate 15 while
            // horizontal look input is past the dead zone.
            rotationPointRotation.y = Mathf.LerpAngle(rotationPointRotation.y, pivot.eulerAngles.y + extraRotationX, 2f * Time.deltaTime);
        }
        else
        {
            rotationPointRotation.y = Mathf.LerpAngle(rotationPointRotation.y, pivot.eulerAngles.y + extraRotationX, 15f * Time.deltaTime);
        }

        rotationPointRotation.z = rotationPoint.eulerAngles.z;
        rotationPoint.eulerAngles = rotationPointRotation;
    }

    public void AddRotation(float x, float y)
    {
        // A zero offset returns before any transform is written.
        if (x == 0f && y == 0f)
        {
            return;
        }
        currentRotationAngleY = (wantedRotationAngleY = wantedRotationAngleY + x * Time.deltaTime);
        // Offsets are scaled by deltaTime, and the pitch is clamped to the third-person limits;
        // the camera is placed at once, without gaze offsets.
        currentRotationAngleX = (wantedRotationAngleX = Mathf.Clamp(wantedRotationAngleX + y * Time.deltaTime, minimumThirdPersonY, maximumThirdPersonY));
        Quaternion cameraRotation = Quaternion.Euler(currentRotationAngleX, currentRotationAngleY, 0f);
        Vector3 cameraOffset = new Vector3(0f, 0f, -distance);
        Vector3 position = cameraRotation * cameraOffset + pivot.position;
        base.transform.rotation = cameraRotation;
        base.transform.position = position;
    }

    public void LerpToTargetExtraRotation(float gazeX, float gazeY, float headX, float headY, float gazeSpeedModifier)
    {
        // The axes cross over: gazeY drives the yaw offset and gazeX the pitch offset, and pitch
        // eases at half the speed.
        extraGazeRotationX = Mathf.LerpAngle(extraGazeRotationX, gazeY, gazeSpeedModifier * Time.deltaTime);
        extraGazeRotationY = Mathf.LerpAngle(extraGazeRotationY, gazeX, gazeSpeedModifier / 2f * Time.deltaTime);
        // Head values are copied as they arrive without easing, crossed over the same way.
        extraHeadRotationX = headY;
        extraHeadRotationY = headX;
        extraRotationY = extraGazeRotationY;
        extraRotationX = extraGazeRotationX;
    }

    public void Reset()
    {
        rotationPoint.localPosition = Vector3.zero;
        // Yaw comes from the pivot; the pivot's pitch set here is replaced by 10 degrees below in
        // both modes.
        currentRotationAngleY = (wantedRotationAngleY = pivot.eulerAngles.y);
        currentRotationAngleX = (wantedRotationAngleX = pivot.eulerAngles.x);
        if (currentMode == Mode.ThirdPerson)
        {
            rotationPoint.localEulerAngles = Vector3.zero;
            rotationPointRotation = rotationPoint.eulerAngles;
            // In third person the camera returns to its parent's origin with no local rotation.
            base.transform.localPosition = Vector3.zero;
            base.transform.localRotation = Quaternion.identity;
        }
        currentRotationAngleX = (wantedRotationAngleX = 10f);
        rotationFirstPersonX = 0f;
        rotationFirstPersonY = 0f;
    }

    private float distanceToStepDistance(float distance)
    {
        // Returns the last entry in list order that is below the hit distance, or minDistance if
        // none is. Example with the Awake steps: a hit at 14 gives 12.5, and a hit at 4 gives 5.
        float result = minDistance;
        for (int i = 0; i < distances.Count; i++)
        {
            if (distance > distances[i])
            {
                result = distances[i];
            }
        }
        return result;
    }

    public Vector2 GetMinMaxYThirdPerson()
    {
        return new Vector2(minimumThirdPersonY, maximumThirdPersonY);
    }

    public Vector2 GetMinMaxYFirstPerson()
    {
        return new Vector2(minimumFirstPersonY, maximumFirstPersonY);
    }

    public Vector2 GetCurrentRotation()
    {
        // Returns pitch in x and yaw in y.
        return new Vector2(currentRotationAngleX, currentRotationAngleY);
    }

    public void DetachCamera()
    {
        if (rotationPoint == null || !SingleSceneSingleton<PlayerGroupManager>.Exists || PlayerGroup == null)
        {
            return;
        }
        // Moves rotationPoint off the vehicle pivot onto the player group; UpdatePlayerCarInfo
        // parents it back to a pivot.
        rotationPoint.SetParent(PlayerGroupManager.PlayerGroup.transform);
        rotationPoint.localPosition = Vector3.zero;
    }
}
