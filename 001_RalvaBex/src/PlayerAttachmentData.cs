/*
 * Serializable save record for one attachment: its identity, ownership and rental flags, the link
 * to the attachment it hangs on, wear, paint, storage and its last pose. Unity types are converted
 * on the way in and out. The DateTime is kept as ticks and the root position and rotation as plain
 * float structs. Per-rigidbody local poses are held in arrays sized once by the constructor.
 * Setters fill these fields and the matching getters rebuild DateTime, Vector3 and Quaternion
 * values from them.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAttachmentData
{
    /// <summary>
    /// Float triple holding the root position; SetLastLocation and GetLastLocation convert it to
    /// and from Vector3.
    /// </summary>
    [Serializable]
    public struct Location
    {
        public float x;
        public float y;
        public float z;

        public Location(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// Four quaternion components holding the root rotation, copied in the same x, y, z, w order by
    /// SetLastRotation and GetLastRotation.
    /// </summary>
    [Serializable]
    public struct Rotation
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Rotation(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public string guid = null;

    public string attachmentIdentifier = null;

    public bool isPlayerOwned = false;

    public bool isRented = false;

    public bool isInUseByWorker = false;

    /// <summary>
    /// DateTime.Ticks of the acquisition time; zero until set, which GetDateAcquired turns into
    /// DateTime.MinValue.
    /// </summary>
    public long dateAcquiredTicks = 0;

    public float dirtinessPercentage = 0f;

    /// <summary>
    /// the GUID of the other attachment that this attachment is connected to
    /// </summary>
    public string attachedToGUID = null;

    /// <summary>
    /// true if this attachment is connected to the other's front connector, false if it's connected to the other's back connector
    /// </summary>
    public bool isAttachedToFront = false;

    /// <summary>
    /// Returned by GetPaintColor only when hasCustomPaintColor is set; otherwise cyan is returned
    /// whatever this holds.
    /// </summary>
    [SerializeField] private Color paintColor;
    [SerializeField] private bool hasCustomPaintColor = false;
    [SerializeField] private Vector3[] lastRigidbodyLocations;
    [SerializeField] private Quaternion[] lastRigidbodyRotations;
    [SerializeField] private Location lastLocation;
    [SerializeField] private Rotation lastRotation;


    //Storage
    public RestrictedFarmStorage storage = new RestrictedFarmStorage();


    public PlayerAttachmentData(string guid, string attachmentIdentifier, bool isPlayerOwned, bool isRented, string attachedTo, bool isAttachedToFront, DateTime dateAcquired, Vector3 lastLocation, Quaternion lastRotation, Rigidbody[] rigidBodies, float dirtinessPercentage = 0f)
    {
        this.guid = guid;
        this.attachmentIdentifier = attachmentIdentifier;
        this.isPlayerOwned = isPlayerOwned;
        this.isRented = isRented;
        attachedToGUID = attachedTo;
        this.isAttachedToFront = isAttachedToFront;
        this.dirtinessPercentage = dirtinessPercentage;
        SetDateAcquired(dateAcquired);
        SetLastLocation(lastLocation);
        SetLastRotation(lastRotation);
        // Both arrays get exactly one slot per rigidbody passed here; later SetRigidBodyTransforms
        // calls with more bodies than this are ignored.
        lastRigidbodyLocations = new Vector3[rigidBodies.Length];
        lastRigidbodyRotations = new Quaternion[rigidBodies.Length];
        SetRigidBodyTransforms(rigidBodies);
        paintColor = Color.cyan;
    }

    public void SetDateAcquired(DateTime dateAcquired)
    {
        dateAcquiredTicks = dateAcquired.Ticks;
    }

    public void SetRigidBodyTransforms(Rigidbody[] rigidBodies)
    {
        // Does nothing when given more bodies than there are slots, so the arrays never grow after
        // construction; with fewer bodies only the leading slots are overwritten.
        if (lastRigidbodyLocations.Length < rigidBodies.Length)
            return;

        for (int i = 0; i < rigidBodies.Length; i++)
        {
            // Local transforms are stored rather than world ones, so each pose is relative to its
            // parent.
            lastRigidbodyLocations[i] = rigidBodies[i].transform.localPosition;
            lastRigidbodyRotations[i] = rigidBodies[i].transform.localRotation;
        }
    }

    public Vector3[] GetRigidBodyLocations()
    {
        // Returns the stored array itself, so edits by the caller change the saved data.
        return lastRigidbodyLocations;
    }

    public Quaternion[] GetRigidBodyRotations()
    {
        return lastRigidbodyRotations;
    }

    public void SetLastLocation(Vector3 lastLocation)
    {
        this.lastLocation = new Location(lastLocation.x, lastLocation.y, lastLocation.z);
    }

    public void SetLastRotation(Quaternion lastRotation)
    {
        this.lastRotation = new Rotation(lastRotation.x, lastRotation.y, lastRotation.z, lastRotation.w);
    }

    public void SetPaintColor(Color color)
    {
        hasCustomPaintColor = true;
        paintColor = color;
    }

    public DateTime GetDateAcquired()
    {
        DateTime dateTime = new DateTime(dateAcquiredTicks);
        return dateTime;
    }

    public Vector3 GetLastLocation()
    {
        return new Vector3(lastLocation.x, lastLocation.y, lastLocation.z);
    }

    public Quaternion GetLastRotation()
    {
        return new Quaternion(lastRotation.x, lastRotation.y, lastRotation.z, lastRotation.w);
    }

    public bool HasCustomPaintColor()
    {
        return hasCustomPaintColor;
    }

    public Color GetPaintColor()
    {
        if (hasCustomPaintColor)
        {
            return this.paintColor;
        }

        return Color.cyan;
    }
}
