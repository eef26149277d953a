using System;
using UnityEngine;

/// <summary>
/// The saved state of one farm: its owner, fuel tank, silo, supplies and pens.
/// </summary>
[Serializable]
public class FarmGroupData
{
    public string identifier;
    public string ownerId;
    public float maxFuelCapacity;
    public FarmStorage storage = new FarmStorage();
    public SuppliesData supplies;
    public PensData pens = new PensData();

    [SerializeField]
    private float fuel;

    public float Fuel
    {
        get { return fuel; }
        set { fuel = Mathf.Clamp(value, 0f, maxFuelCapacity); }
    }
}
