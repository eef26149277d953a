/*
 * Drives a Rigidbody vehicle through WheelController components. Update reads the raw axes when
 * Controllable, smooths each input through a three-stage filter, and then Drive turns the smoothed
 * values into steering, motor torque and brake torque for each wheel. Speed is measured in km/h
 * along the car's forward axis. A change of travel direction starts a short shift pause in which
 * the wheels get no motor torque. Motor torque is shared among the wheels by driveShare and falls
 * off as speed nears MaxSpeed or MaxSpeedReverse.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarController : MonoBehaviour {
    public string typeIdentifier;
    
    public bool Controllable;
    public float HorsePower;
    public float MotorTorque = 1e4f;
    public float BrakeTorque = 5e3f;
    public float MaxSpeed;
    public float MaxSpeedReverse;
    public float WorkSpeed;

    [Header("Wheels and Steering")]
    public WheelController[] Wheels;

    [Header("Misc")]
    public Transform CenterOfMass;

    private Rigidbody rigidBody;
    private FuelTank fuelTank;

    /// <summary>
    /// Index 0 holds raw input, and indices 1 and 2 are progressively smoothed copies; Drive uses
    /// index 2 for torque and steering and index 0 to test whether throttle is pressed.
    /// </summary>
    private float[] inputThrottle = new float[3];
    private float[] inputBrake = new float[3];
    private float[] inputSteer = new float[3];

    public float currentSpeed;
    private bool isBraking;
    private bool isReverse;
    private bool isShifting;

    private void Awake() {
        rigidBody = GetComponent<Rigidbody>();
        // CenterOfMass must be assigned, and its local position becomes the body's center of mass.
        rigidBody.centerOfMass = CenterOfMass.localPosition;
        fuelTank = GetComponent<FuelTank>();
    }

    private void Update() {
        
        if (Controllable) {
            inputSteer[0] = Input.GetAxisRaw("Horizontal");
            if (fuelTank != null)
            {
                HandleFuelTank();
            }
            else
            {
                inputThrottle[0] = Input.GetAxisRaw("Vertical");
            }
        }
        FilterInput(inputThrottle, 20f);
        FilterInput(inputBrake, 20f);
        FilterInput(inputSteer, 20f);
        Drive();

    }
    public float GetInputThrottle()
    {
        return inputThrottle[0];
    }
    private void FilterInput(float[] input, float factor) {
        for (int i = 1; i < input.Length; i++) {
            // Each stage moves toward the stage before it; at deltaTime 0.02 and factor 20 the
            // weight is 2^-0.4 ≈ 0.758, so a stage keeps about 76% of its old value and takes 24%
            // from the previous stage.
            input[i] = Mathf.Lerp(input[i - 1], input[i], Mathf.Pow(2f, -Time.deltaTime * factor));
        }
    }

    private void Drive() {

        currentSpeed = EvaluateSpeed();

        // Braking means the smoothed throttle opposes the direction of travel; at 10 km/h with
        // throttle -0.5 the product is -5, which is below -0.1, so the car brakes.
        isBraking = inputThrottle[2] * currentSpeed < -0.1f;
        // Crossing zero speed in either direction starts a 0.2 second shift pause.
        if (isReverse != currentSpeed < 0f) {
            isReverse = currentSpeed < 0f;
            StartCoroutine(Shift(0.2f));
        }

        // The sum of driveShare values lets each wheel's motor torque be scaled by its fraction of
        // the total.
        float totalShare = 0f;

        for (int i = 0; i < Wheels.Length; i++) {
            totalShare += Wheels[i].driveShare;
        }

        for (int i = 0; i < Wheels.Length; i++) {
            Wheels[i].Steer(inputSteer[2], Mathf.Abs(currentSpeed));
            // A wheel is free only while raw throttle is exactly zero.
            Wheels[i].Free = inputThrottle[0] == 0f;

            if (isShifting) {
                Wheels[i].MotorTorque = 0f;
                Wheels[i].BrakeTorque = 1000;
            } else {
                Wheels[i].BrakeTorque = 0f;
                if (isBraking) {
                    if (Wheels[i].wheelCollider.isGrounded)
                    {
                        // The braking force goes through MotorTorque, scaled by the opposing
                        // throttle, and is applied only to grounded wheels.
                        Wheels[i].MotorTorque = inputThrottle[2] * BrakeTorque;
                    }
                    else
                    {
                        Wheels[i].MotorTorque = 0;
                    }
                } else {
                    if (inputThrottle[0] != 0f) {
                        // Torque falls off quadratically with speed; with MaxSpeed 40 at 20 km/h
                        // the ratio is 0.5, giving 1 - 0.25 = 0.75 of full torque. Squaring makes
                        // the sign irrelevant in reverse.
                        float evaluatedSpeed = currentSpeed / (isReverse ? MaxSpeedReverse : MaxSpeed);
                        evaluatedSpeed = Mathf.Clamp01(1f - evaluatedSpeed * evaluatedSpeed);
                        Wheels[i].MotorTorque = inputThrottle[2] * MotorTorque * evaluatedSpeed * Wheels[i].driveShare / totalShare;
                    } else {
                        if (Mathf.Abs(currentSpeed) < 1f) {
                            // With no throttle and below 1 km/h, infinite brake torque holds the
                            // car still.
                            Wheels[i].BrakeTorque = float.PositiveInfinity;
                        }
                    }
                }
            }
        }


    }

    /// <summary>
    /// Runs as a coroutine, so isShifting stays true for the given duration and then clears.
    /// </summary>
    private System.Collections.IEnumerator Shift(float duration) {
        isShifting = true;
        yield return new WaitForSeconds(duration);
        isShifting = false;
    }

    private float EvaluateSpeed() {
        // Multiplying the forward component of velocity in m/s by 3.6 gives km/h; the value is
        // positive when moving forward.
        return Vector3.Dot(transform.TransformVector(Vector3.forward), rigidBody.velocity) * 3.6f;
    }

    private void HandleFuelTank()
    {
    }
}
