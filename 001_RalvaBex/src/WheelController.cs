/*
 * Drives one WheelCollider and keeps its visual transform in sync. Steer sets the angle on the
 * knuckle and the collider. FixedUpdate pushes the MotorTorque and BrakeTorque fields into the
 * collider, adding drag when Free is set. Update copies the collider's pose onto this transform
 * when the update flags allow. Substep settings are applied on enable and whenever the collider is
 * re-enabled through SetEnableColiderWheel.
 */
using UnityEngine;

public class WheelController : MonoBehaviour
{
    public WheelCollider wheelCollider;
    public Transform knuckle;

    public bool updatePosition;
    [HideInInspector] public float MotorTorque;
    [HideInInspector] public float BrakeTorque;
    [HideInInspector] public bool Free;
    public float driveShare = 1f;

    /// <summary>
    /// Steering angles for full left, centered and full right input, blended by
    /// EvaluateSteeringCurve.
    /// </summary>
    public Vector3 steeringCurve = new Vector3(-30, 0, 30f);

    public float halfSteeringSpeed = 30;
    public bool updateRotation = true;
    public bool canChangeTorque = true;

    [Header("Vehicle Substeps")]
    [SerializeField] private bool UseVehicleSubsteps = true;
    [SerializeField] private float SpeedThreshold = 5f;
    [SerializeField] private int StepsBelowThreshold = 200;
    [SerializeField] private int StepsAboveThreshold = 10;

    Vector3 point = Vector3.zero;
    Vector3 normal = Vector3.zero;

    public void Steer(float input, float speed)
    {
        if (knuckle)
        {
            // The angle halves every halfSteeringSpeed of speed: full right input with the default
            // curve gives 30°, dropping to 15° at speed 30 and 7.5° at speed 60.
            float newSteerAngle = EvaluateSteeringCurve(input) * Mathf.Pow(2f, -speed / halfSteeringSpeed);
            knuckle.localRotation = Quaternion.Euler(0f, newSteerAngle, 0f);
            wheelCollider.steerAngle = newSteerAngle;
        }
    }

    public void SetEnableColiderWheel(bool enable)
    {
        if (wheelCollider != null)
        {
            wheelCollider.enabled = enable;
        }

        if (UseVehicleSubsteps && enable)
        {
            wheelCollider.ConfigureVehicleSubsteps(SpeedThreshold, StepsBelowThreshold, StepsAboveThreshold);
        }
    }

    private void Awake()
    {
        if (!wheelCollider)
        {
            wheelCollider = GetComponent<WheelCollider>();
        }

        WheelFrictionCurve w = wheelCollider.sidewaysFriction;
        // Overrides the collider's sideways friction stiffness with a fixed 50 at startup.
        w.stiffness = 50f;
        wheelCollider.sidewaysFriction = w;
    }

    private void OnEnable()
    {
        if (UseVehicleSubsteps)
        {
            wheelCollider.ConfigureVehicleSubsteps(SpeedThreshold, StepsBelowThreshold, StepsAboveThreshold);
        }
    }

    void Update()
    {
        Vector3 position;
        Quaternion rotation;
        wheelCollider.GetWorldPose(out position, out rotation);
        //we're hitting a NaN,this is a mesh data error for wheel collider in development, possibly update wheel collider
        if (float.IsNaN(rotation.x) || float.IsNaN(rotation.y) || float.IsNaN(rotation.z) || float.IsNaN(rotation.w))
        {
            return;
        }

        position -= rotation * wheelCollider.center;

        if (updateRotation)
            transform.rotation = rotation;
        if (updatePosition)
            transform.position = position;
    }

    void FixedUpdate()
    {
        if (!wheelCollider.enabled)
            return;

        if (!canChangeTorque)
            return;

        float forwardRPS = EvaluateSpeed();
        WheelHit hit;

        if (wheelCollider.GetGroundHit(out hit))
        {
            Debug.DrawRay(hit.point, hit.normal, Color.green, 0f, false);
            point = hit.point;
            normal = hit.normal;
        }
        else
        {
            Debug.DrawRay(point, normal, Color.red, 0f, false);
        }

        // Torque is rewritten from MotorTorque on every physics step, so other writes to
        // motorTorque last only until the next step.
        wheelCollider.motorTorque = MotorTorque;

        // Backwards braking
        float drag = Free ? 20f : 0f;
        // When Free is set, torque opposing the current wheel speed is applied, e.g. a speed
        // reading of 2 subtracts 40.
        wheelCollider.motorTorque -= forwardRPS * drag;

        // Prevent accidental "motor brakes" (full torque reverse)
        if (wheelCollider.motorTorque == 0)
        {
            wheelCollider.motorTorque = 0.000001f;
        }

        wheelCollider.brakeTorque = BrakeTorque;
    }

    private float EvaluateSteeringCurve(float input)
    {
        // Quadratic blend of the three curve points: inputs -1, 0 and 1 return x, y and z exactly,
        // and 0.5 with the default curve gives 0.375 × 30 + (−0.125) × (−30) = 15.
        return (Poly1(-input) * steeringCurve.x) + (Poly2(input) * steeringCurve.y) + (Poly1(input) * steeringCurve.z);
    }

    private float Poly1(float x)
    {
        return (x * x + x) / 2;
    }

    private float Poly2(float x)
    {
        return 1 - x * x;
    }

    /// <summary>
    /// Scales the collider's rpm by its radius and the transform's Y scale; the sign follows the
    /// wheel's spin direction.
    /// </summary>
    private float EvaluateSpeed()
    {
        //converting RPM to MPS      (METERS PER SECOND)
        return wheelCollider.rpm * wheelCollider.radius * transform.localScale.y * 0.37699112f;
    }
}
