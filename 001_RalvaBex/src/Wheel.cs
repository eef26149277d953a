/*
 * Keeps a wheel mesh on the pose of a WheelCollider found on this object or a parent, setting up
 * vehicle substeps and a barely nonzero motor torque at Awake.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Wheel : MonoBehaviour
{
    private readonly Quaternion flipRotation = new Quaternion(0.0f, 1f, 0.0f, 0.0f);
    [SerializeField] private WheelSide Side;
    [HideInInspector] public WheelCollider wheelCollider;

    [Header("Vehicle Substeps")]
    [SerializeField] private bool UseVehicleSubsteps = true;
    [SerializeField] private float SpeedThreshold = 5f;
    [SerializeField] private int StepsBelowThreshold = 200;
    [SerializeField] private int StepsAboveThreshold = 10;

    void Awake()
    {
        wheelCollider = GetComponentInParent<WheelCollider>();
        wheelCollider.motorTorque = 0.0000001f;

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

        // Moves the pose back by the collider's center offset, rotated with the wheel.
        position -= rotation * wheelCollider.center;

        transform.position = position;

        switch (Side)
        {
            case WheelSide.Left:
                transform.rotation = rotation;
                break;
            case WheelSide.Right:
                // The flip quaternion is a 180° turn about Y, so right-side meshes face the
                // mirrored way.
                transform.rotation = rotation * flipRotation;
                break;
        }
    }
}
