/*
 * Turns the player vehicle's speed or fuel level into a needle rotation. Each frame while shown,
 * it reads the value for the configured meter type and scales it to 0..1. It then rotates the
 * indicator about Z between the minimum and maximum angles. MeterType.None leaves the needle where
 * it is.
 */
using UnityEngine;

/// <summary>
/// HUD view component for the scene-in meter panel.
/// </summary>
public sealed class HUDMeterView : HUDViewBase
{
    public enum MeterType
    {
        None,
        Speed,
        Fuel
    }

    [SerializeField] private MeterType meterType;
    [SerializeField] private Transform objectRotatableIndicator;
    [SerializeField, Range(-360f, 360f)] private float minRotationPosition;
    [SerializeField, Range(-360f, 360f)] private float maxRotationPosition;

    void Update()
    {
        // Skips while hidden or when there is no game world.
        if (isShowing == false || GameWorldManager.Exists == false)
            return;
        PlayerGroup player = PlayerGroupManager.PlayerGroup;
        if (player == null || player.vehicle == null)
            return;

        if (meterType == MeterType.Speed)
        {
            PlayerVehicleMovement playerMovement = player.vehicle.vehicleMovement;
            if (playerMovement == null)
                return;
            // Absolute speed makes reversing read like driving forward. 100 is full scale, so 50
            // gives 0.5, and speeds above 100 are clamped to full later.
            float unsignedSpeed = Mathf.Abs(playerMovement.currentSpeed);
			float maxSpeed = 100f;
			float progress = unsignedSpeed / maxSpeed;
            SetMeterProgress(progress);
        }
        else if (meterType == MeterType.Fuel)
        {
            float fuelUsage = 0f;
            // A vehicle without a fuel tank reads as empty.
            if (player.vehicle.fuelTank != null)
                fuelUsage = player.vehicle.fuelTank.GetCapacityUsage();
            SetMeterProgress(fuelUsage);
        }
    }

    void SetMeterProgress(float progress)
    {
        float rotation = GetRotationForProgress(progress);
        if (objectRotatableIndicator != null)
            objectRotatableIndicator.localRotation = Quaternion.Euler(0f, 0f, rotation);
    }

    float GetRotationForProgress(float progress)
    {
        progress = Mathf.Clamp01(progress);
        bool positiveDirection = maxRotationPosition > minRotationPosition; // The rotation direction allowed.
        float rotation = 0f;
        
        // If it goes in the positive direction we get the difference:
        if (positiveDirection)
        {
            // Example: min -120 and max 120 at progress 0.25 give -120 + 0.25 × 240 = -60.
            rotation = minRotationPosition + progress * (maxRotationPosition - minRotationPosition);
        }
        else
        {
            // If its negative then it goes this way
            rotation = minRotationPosition - progress * (minRotationPosition - maxRotationPosition);
        }

        return rotation;
    }
}
