/*
 * Drives a jointed front loader arm and tool from two input axes. FixedUpdate turns inputY and
 * inputX into clamped pose angles at DegreesPerSecond, and the pose setters pin each hinge joint
 * to its angle and record the pose in the owning vehicle's save data. Update reads the bodies'
 * actual rotations back, maps them to normalized animation times and shows or hides a controller
 * hint. Both update loops wait on isInitialized, which Start sets after it applies the poses
 * restored from frontLoaderData.
 */
using UnityEngine;
using Opencoding.CommandHandlerSystem;

public class FrontLoaderController : MonoBehaviour
{
    public Rigidbody BaseRB;
    public Rigidbody ArmRB;
    public Rigidbody ToolRB;

    public FixedJoint BaseJoint;
    public HingeJoint ArmJoint;
    public HingeJoint ToolJoint;

    public PhysicalHitch Hitch;

    [System.NonSerialized] public float inputX;
    [System.NonSerialized] public float inputY;

    public float armPose;
    public float toolPose;

    public Vector2 ArmRangeOfMotion = new Vector2(-45, 45);
    public Vector2 ToolRangeOfMotion = new Vector2(-45, 45);

    public Vector2 ArmAnimationFrames = new Vector2(-50, 50);
    public Vector2 ToolAnimationFrames = new Vector2(-50, 50);

    public float DegreesPerSecond = 45f;

    const float ArmRestAngle = 80.915f;
    const float ToolRestAngle = 9.48f;

    FrontLoaderAnimatorController animController;

    public FrontLoaderData frontLoaderData;

    bool isInitialized = false;

    private System.Guid toggleControlsNotificationGUID = System.Guid.Empty;
    private NotificationData toggleControlsNotificationData = new NotificationData
    {
        inputKey = "VehicleToggleFrontloader",
        inputIconKey = RFSInput.ActiontoIconTable["VehicleToggleFrontloader"],
        timeoutAutomaticallyAfterSeconds = 0f
    };

    private void Awake()
    {
        animController = GetComponentInChildren<FrontLoaderAnimatorController>();
    }

    private void Start()
    {
        // When no data was supplied, a fresh record is created and attached to the vehicle reached
        // through the hitch, so that later pose writes have a target.
        if(frontLoaderData == null)
        {
            frontLoaderData = new FrontLoaderData();
            Hitch.Owner.Owner.PlayerVehicleData.frontloaderData = frontLoaderData;
        }
        ToolPose = frontLoaderData.toolPose;
        ArmPose = frontLoaderData.armPose;

        isInitialized = true;
    }

    private void FixedUpdate()
    {
        if (!isInitialized)
            return;

        MoveArm(inputY);
        MoveTool(inputX);
    }

    private void Update()
    {
        if (!isInitialized)
            return;

        Quaternion localRotationBase = Quaternion.Inverse(BaseRB.rotation) * ArmRB.transform.rotation;
        Quaternion localRotationArm = Quaternion.Inverse(ArmRB.rotation) * ToolRB.transform.rotation;

        // The angle comes from the x component of the relative rotation, offset by the rest angle
        // and 180 degrees; for example, an x component of 0 gives acos 90, doubled to 180, so the
        // arm angle equals ArmRestAngle, 80.915.
        float armTransformAngle = (Mathf.Acos(localRotationBase.x) * 2f * Mathf.Rad2Deg) + ArmRestAngle - 180f;
        float toolTransformAngle = (Mathf.Acos(localRotationArm.x) * 2f * Mathf.Rad2Deg) + ToolRestAngle - 180f;

        animController.SetArmTime(AngleToNormalizedTime(armTransformAngle, ArmAnimationFrames));
        // The tool animation takes the arm angle added to the tool's own, matching the tool joint
        // being set to toolPose minus armPose.
        animController.SetToolTime(AngleToNormalizedTime(toolTransformAngle + armTransformAngle, ToolAnimationFrames));

        HandleNotifications();
    }

    void HandleNotifications() 
    {
        if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
            return;

        if (Hitch.Owner == null || Hitch.Owner.Owner == null)
        {
            return;
        }

        // The hint shows only while the primary player uses a controller and sits in the vehicle
        // this loader is hitched to; the stored GUID keeps it from being shown twice and is
        // cleared when it is hidden.
        if (SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController() && PlayerGroupManager.PlayerGroup.IsPlayerInVehicle && Hitch.Owner.Owner == PlayerGroupManager.PlayerGroup.vehicle)
        {
            if (toggleControlsNotificationGUID == System.Guid.Empty)
            {
                toggleControlsNotificationGUID = NotificationsManager.ShowNotification(toggleControlsNotificationData);
            }
        }
        else
        {
            if (toggleControlsNotificationGUID != System.Guid.Empty)
            {
                NotificationsManager.HideNotification(toggleControlsNotificationGUID);
                toggleControlsNotificationGUID = System.Guid.Empty;
            }
        }
    }

    private void MoveArm(float input)
    {
        // Example: input 1 at 45 degrees per second with a 0.02 s fixed step adds 0.9 degrees per
        // tick.
        ArmPose = ArmPose + (input * DegreesPerSecond * Time.fixedDeltaTime);
    }

    private void MoveTool(float input)
    {
        ToolPose = ToolPose + (input * DegreesPerSecond * Time.fixedDeltaTime);
    }

    public float ArmPose
    {
        get
        {
            return armPose;
        }
        private set
        {
            armPose = Mathf.Clamp(value, ArmRangeOfMotion.x, ArmRangeOfMotion.y);
            SetJointAngle(ArmJoint, armPose);
            var owner = Hitch.Owner;
            if (owner != null)
                owner.Owner.PlayerVehicleData.frontloaderData.armPose = value;
        }
    }

    public float ToolPose
    {
        get
        {
            return toolPose;
        }
        private set 
        {
            toolPose = Mathf.Clamp(value, ToolRangeOfMotion.x, ToolRangeOfMotion.y);
            // The tool joint hangs off the arm, so it receives the tool pose minus the arm pose.
            SetJointAngle(ToolJoint, toolPose - armPose);
            var owner = Hitch.Owner;
            if (owner != null)
                owner.Owner.PlayerVehicleData.frontloaderData.toolPose = value;
        }
    }

    private void SetJointAngle(HingeJoint joint, float a)
    {
        // Setting min to -a and max just above it pins the hinge at angle -a; the 0.0001 gap keeps
        // min and max from being equal.
        JointLimits limits = joint.limits;
        limits.min = -a;
        limits.max = -a + 0.0001f;
        joint.limits = limits;
    }
    private static float AngleToNormalizedTime(float angle, Vector2 range)
    {
        // Maps an angle linearly onto its frame range: with range (-50, 50), 0 degrees gives 0.5,
        // and anything past 50 clamps to 1.
        return Mathf.Clamp01((angle - range.x) / (range.y - range.x));
    }

    private void OnDisable()
    {
        // Hides a hint that is still showing when the component is disabled, but does nothing when
        // no notifications manager exists in the scene.
        if (!SingleSceneSingleton<NotificationsManager>.Exists)
        {
            return;
        }

        if (toggleControlsNotificationGUID != System.Guid.Empty)
        {
            NotificationsManager.HideNotification(toggleControlsNotificationGUID);
            toggleControlsNotificationGUID = System.Guid.Empty;
        }
    }

    private PlayerGroupManager PlayerGroupManager
    {
        get { return SingleSceneSingleton<PlayerGroupManager>.Instance; }
    }
}
