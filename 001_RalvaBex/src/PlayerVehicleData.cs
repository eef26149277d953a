/*
 * Holds the saved state of one player vehicle: ownership flags, fuel, upgrades, dirtiness, paint,
 * storage, purchase date and last pose. The constructor takes runtime types and stores them in
 * serializable forms. The date is kept as ticks, and position and rotation are kept as the plain
 * float structs Location and Rotation. Getter methods turn these back into DateTime, Vector3 and
 * Quaternion. The paint colour counts only after SetPaintColor has marked it as custom.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerVehicleData {
    public string guid;
    public string typeIdentifier;
    public bool isPlayerOwned;
    public bool isRented;
    public bool isInUseByWorker;
    public bool hasFrontLoader;
    public FrontLoaderData frontloaderData;
    public float currentFuel;
    public float timeBeforeGascanUsage;
    public float additionalTorque;
    public int additionalHP;
    public float dirtinessPercentage;
    /// <summary>
    /// [SerializeField] makes Unity serialize these private fields, and they are read only through
    /// the getters below.
    /// </summary>
    [SerializeField]
    private Color paintColor;
    [SerializeField]
    private bool hasCustomPaintColor;
    public FarmStorage storage;
    public long dateAcquiredTicks;
    [SerializeField]
    private Location lastLocation;
    [SerializeField]
    private Rotation lastRotation;

    public PlayerVehicleData(
        string guid,
        string typeIdentifier,
        bool isPlayerOwned,
        bool isRented,
        bool hasFrontLoader,
        FrontLoaderData frontLoaderData,
        float currentFuel,
        float timeBeforeGascanUsage,
        float additionalTorque,
        int additionalHP,
        DateTime dateAcquired,
        Vector3 lastLocation,
        Quaternion lastRotation,
        FarmStorage storage,
        float dirtinessPercentage = 0) {

        this.guid = guid;
        this.typeIdentifier = typeIdentifier;
        this.isPlayerOwned = isPlayerOwned;
        this.isRented = isRented;
        // The frontloader flag and data are kept only when the vehicle model looked up by
        // typeIdentifier allows a frontloader; otherwise they become false and null. The lookup
        // result must not be null.
        this.hasFrontLoader = DataSheet.VehicleModel.GetById(typeIdentifier).canHaveFrontloader ? hasFrontLoader : false;
        this.frontloaderData = DataSheet.VehicleModel.GetById(typeIdentifier).canHaveFrontloader ? frontLoaderData : null;
        this.currentFuel = currentFuel;
        this.timeBeforeGascanUsage = timeBeforeGascanUsage;
        this.additionalTorque = additionalTorque;
        this.additionalHP = additionalHP;
        this.storage = storage;
        this.dirtinessPercentage = dirtinessPercentage;

        SetDateAcquired(dateAcquired);
        SetLastLocation(lastLocation);
        SetLastRotation(lastRotation);

        // The colour starts as cyan and hasCustomPaintColor stays false until SetPaintColor is
        // called.
        paintColor = Color.cyan;
    }

    public void SetDateAcquired(DateTime dateAcquired) {
        dateAcquiredTicks = dateAcquired.Ticks;
    }

    public void SetLastLocation(Vector3 lastLocation) {
        // The stored height is raised by 0.2. For example, y = 1.0 is stored and later returned by
        // GetLastLocation as 1.2, so passing a returned value back in raises it again.
        this.lastLocation = new Location(lastLocation.x, lastLocation.y + 0.2f, lastLocation.z);
    }

    public void SetLastRotation(Quaternion lastRotation) {
        this.lastRotation = new Rotation(lastRotation.x, lastRotation.y, lastRotation.z, lastRotation.w);
    }

    public void SetPaintColor(Color color) {
        hasCustomPaintColor = true;
        paintColor = color;
    }

    public DateTime GetDateAcquired() {
        // Rebuilding from ticks gives a DateTime whose Kind is Unspecified, whatever Kind was
        // passed to SetDateAcquired.
        var date = new DateTime(dateAcquiredTicks);
        return date;
    }

    public Vector3 GetLastLocation() {
        var lastLoc = new Vector3(lastLocation.x, lastLocation.y, lastLocation.z);
        return lastLoc;
    }

    public Quaternion GetLastRotation() {
        var lastRot = new Quaternion(lastRotation.x, lastRotation.y, lastRotation.z, lastRotation.w);
        return lastRot;
    }

    public bool HasCustomPaintColor() {
        return hasCustomPaintColor;
    }

    /// <summary>
    /// Without a custom colour this returns cyan, whatever value is in paintColor.
    /// </summary>
    public Color GetPaintColor() {
        if (hasCustomPaintColor)
            return paintColor;
        else
            return Color.cyan;
    }
}

[Serializable]
public struct Location {
    public float x;
    public float y;
    public float z;

    public Location(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

[Serializable]
public struct Rotation {
    public float x;
    public float y;
    public float z;
    public float w;

    public Rotation(float x, float y, float z, float w) {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }
}
