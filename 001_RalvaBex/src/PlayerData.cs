/*
 * Holds the player's saved state and routes every fuel change through Fuel. The setter clamps the
 * value to between 0 and fuelCanisterSize, then raises onFuelChanged with the clamped amount.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public delegate void FloatChanged(float value);
    public event FloatChanged onFuelChanged;

    [SerializeField] private float fuel;
    public float currentStaminaAmount;
    public float fuelCanisterSize;
    public Vector3 lastLocation;
    public Quaternion lastRotation;
    public string vehicleGUID;
    public float Fuel
    {
        set
        {
            if (value < 0)
            {
                value = 0;
            }

            // With a canister size of 50, setting 60 stores and reports 50.
            if (value > fuelCanisterSize)
            {
                value = fuelCanisterSize;
            }

            fuel = value;
            TriggerOnFuelChanged(value);
        }
        get
        {
            return fuel;
        }
    }

    private void TriggerOnFuelChanged(float value)
    {
        if (onFuelChanged != null)
        {
            onFuelChanged(value);
        }
    }
}
