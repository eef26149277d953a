using System.Collections.Generic;
using IdentifierExtensions;
using UnityEngine;

/// <summary>
/// Vehicle row, the driving counterpart of DataAttachment. The private string columns are lists or
/// enum names, parsed on each access. A torque upgrade of 0 means the tier does not exist.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "New DataVehicle")]
public class DataVehicle : BaseDataSheetHandle
{
    public string shopBrand;
    public string shopCategory;

    public int price;
    public int rentalPrice;
    public int maintenance;
    public int horsepower;
    public int storageCapacity;
    public int fuelTankSize;
    public float fuelUsage;
    public float driveSpeed;
    /// <summary>
    /// Zero or below: the top speed backwards.
    /// </summary>
    public float driveSpeedReverse;
    public int maxMotorTorque;
    public int maxBrakeTorque;
    public int torqueUpgrade1;
    public int torqueUpgrade2;
    public int torqueUpgrade3;
    public bool canHaveFrontloader;
    public string prefabName;
    public bool allowedForJobs;
    public bool showStorageUI;

    public string descriptionKey { get { return detailsKey + "_description"; } }
    public string nameKey { get { return detailsKey + "_name"; } }

    [SerializeField]
    private string detailsKey;
    [SerializeField]
    private string paintColors;
    [SerializeField]
    private string storagePermitted;
    [SerializeField]
    private string vehicleTypes;

    /// <summary>
    /// One colour per comma-separated hex entry; an unreadable entry gives cyan.
    /// </summary>
    public List<Color> GetPossibleColors()
    {
        var outputList = new List<Color>();

        if (string.IsNullOrEmpty(paintColors))
        {
            return outputList;
        }

        foreach (string colorValue in paintColors.Split(','))
        {
            Color currentColor;

            outputList.Add(StringExt.StringUtil.TryParseHexToColor(colorValue.Trim(' '), out currentColor) ? currentColor : Color.cyan);
        }

        return outputList;
    }

    public Color GetDefaultColor()
    {
        List<Color> colors = GetPossibleColors();

        return colors.Count > 0 ? colors[0] : Color.cyan;
    }

    public FarmStorageType[] AllowedStorageTypes
    {
        get
        {
            if (string.IsNullOrEmpty(storagePermitted))
            {
                return new FarmStorageType[0];
            }

            string[] stringTypes = storagePermitted.Split(',');
            FarmStorageType[] storageTypes = new FarmStorageType[stringTypes.Length];

            for (int i = 0; i < stringTypes.Length; i++)
            {
                storageTypes[i] = stringTypes[i].Trim(' ').ParseIdentifierEnum<FarmStorageType>();
            }

            return storageTypes;
        }
    }

    /// <summary>
    /// An unknown type name gives Tractor.
    /// </summary>
    public VehicleTypes VehicleType
    {
        get
        {
            if (!System.Enum.IsDefined(typeof(VehicleTypes), vehicleTypes))
            {
                return VehicleTypes.Tractor;
            }

            return (VehicleTypes)System.Enum.Parse(typeof(VehicleTypes), vehicleTypes);
        }
    }
}
