/*
 * Builds one child group of Sower heads for each crop in DataSheet.CropModel, spaced evenly across
 * Width. Only the group for the active crop type is kept enabled. Groups are made in Awake, or
 * earlier if the setter runs first, and each starts inactive; Start then turns on the Wheat group
 * through the setter. GenerateSowers stores groups by their position in the crop model, while the
 * setter finds them with GetFieldCropIndex, so the two orders need to agree.
 */
using System;
using UnityEngine;

public class SowerCollection : MonoBehaviour
{
    public float Width;
    public Vector2 Variation;
    public VehicleAttachment vehicleAttachment;

    private GameObject[] SowerGroups;
    private FieldCropType activeCropType = FieldCropType.Wheat;

    public FieldCropType ActiveCropType
    {
        get { return activeCropType; }
        set
        {
            // None is ignored and leaves the current group active.
            if (value == FieldCropType.None)
            {
                return;
            }

            // Covers the setter being used before Awake has made the groups.
            if (SowerGroups == null || SowerGroups.Length == 0)
            {
                GenerateSowers();
            }

            // disable old one
            SowerGroups[FieldCropTypeExtensions.GetFieldCropIndex(activeCropType)].SetActive(false);
            SowerGroups[FieldCropTypeExtensions.GetFieldCropIndex(value)].SetActive(true);
            activeCropType = value;
        }
    }

    private void Awake()
    {
        // spawn all sowers crop types
        if (SowerGroups == null || SowerGroups.Length == 0)
        {
            GenerateSowers();
        }
    }

    private void Start()
    {
        // set default seed type
        if (ActiveCropType == FieldCropType.Wheat)
        {
            ActiveCropType = FieldCropType.Wheat;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;

        // Draws the sowing width as a line along local X, centred on the object.
        Gizmos.DrawLine(Vector3.left * Width * 0.5f, Vector3.right * Width * 0.5f);
    }

    private void GenerateSowers()
    {
        int cropsCount = DataSheet.CropModel.GetCropsCount();

        SowerGroups = new GameObject[cropsCount];

        for (int i = 0; i < cropsCount; i++) // for each crop data
        {
            DataCrop dataCrop = DataSheet.CropModel.GetByIndex(i);

            GameObject sowerCropType = new GameObject(Enum.GetName(typeof(FieldCropType), dataCrop.crop_type));
            sowerCropType.transform.SetParent(transform);
            sowerCropType.transform.localPosition = Vector3.zero;
            sowerCropType.transform.localRotation = Quaternion.identity;

            // For example Width 3 and spread 0.5 give 6 heads and an offset of 1.25, placing heads
            // from -1.25 to 1.25; a Width smaller than spread gives 0 heads and an empty group.
            int sowersCount = (int) (Width / dataCrop.spread);
            float offset = (sowersCount - 1) * dataCrop.spread * 0.5f;

            for (int j = 0; j < sowersCount; j++)
            {
                GameObject sower = new GameObject("sowerHead");
                sower.transform.SetParent(sowerCropType.transform);
                sower.transform.localPosition = new Vector3(-offset + j * dataCrop.spread, 0, 0);
                sower.transform.localRotation = Quaternion.identity;

                Sower head = sower.AddComponent<Sower>();
                head.vehicleAttachment = this.vehicleAttachment;
                head.Type = dataCrop.crop_type;
                head.Variation = Variation;
                head.Spacing = dataCrop.density;
            }

            SowerGroups[i] = sowerCropType;

            // Every group starts inactive; only the ActiveCropType setter turns one on.
            sowerCropType.SetActive(false);
        }
    }
}
