/*
 * Holds one shop attachment's data-sheet row: its prices, work stats and flags as public fields,
 * plus raw comma-separated or enum-name strings that the getters turn into typed values. Each
 * getter re-parses its source string on every call and returns a new result, so nothing parsed is
 * cached. Strings that are empty or cannot be parsed give fixed fallbacks: an empty collection,
 * cyan, JobTypes.None or VehicleTypes.Tractor.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using IdentifierExtensions;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataAttachment", fileName = "New DataAttachment")]
public class DataAttachment : BaseDataSheetHandle
{
    public string shopBrand;
    public string shopCategory;

    public int price;
    public int rentalPrice;
    public int maintenance;
    public int workspeed;
    public float workingSize;
    public int workspeedReverse;
    public int capacity;
    public int requiredHP;
    public float minHectare;
    public float maxHectare;
    public string prefabName;
    public float productUsage;
    public bool allowedForJobs;
    public bool blockingDuringRain;
    public bool showStorageUI;
    public string audioClip;
    public string interactablecroptypes;
    /// <summary>
    /// Both localization keys are derived from detailsKey, so a detailsKey of "Plow" gives
    /// "Plow_description" and "Plow_name".
    /// </summary>
    public string descriptionKey { get { return detailsKey + "_description"; } }
    public string nameKey { get { return detailsKey + "_name"; } }

    [SerializeField]
    private string detailsKey;
    [SerializeField]
    private string paintColors;
    [SerializeField]
    private string seedsPermitted;
    [SerializeField]
    private string storagePermitted;
    [SerializeField]
    private string jobType;
    [SerializeField]
    private string secondAttachementIdentifiers;
    [SerializeField]
    private string vehicleTypes;


    /// <returns>Returns all the possible paint colors as a list.</returns>
    public List<Color> GetPossibleColors()
    {
        // The result has one color per comma-separated entry, and an entry that fails to parse as
        // hex becomes cyan. So "#FF0000, bad" gives red then cyan.
        var outputList = new List<Color>();

        if (string.IsNullOrEmpty(paintColors))
        {
            return outputList;
        }

        string[] allColors = paintColors.Split(',');

        foreach (string colorValue in allColors)
        {
            string trimmedColor = colorValue.Trim(' ');

            Color currentColor;

            if (!StringExt.StringUtil.TryParseHexToColor(trimmedColor, out currentColor))
            {
                outputList.Add(Color.cyan);
            }
            else
            {
                outputList.Add(currentColor);
            }
        }

        return outputList;
    }

    /// <returns>Returns the first color in the paintColors variable
    /// as a color . </returns>
    public Color GetDefaultColor()
    {
        // Returns cyan when paintColors is empty or its first entry fails to parse. The first
        // entry is used as split, without the trimming GetPossibleColors applies.
        if (string.IsNullOrEmpty(paintColors))
        {
            return Color.cyan;
        }

        string[] allColors = paintColors.Split(',');

        if (allColors.Length == 0)
        {
            return Color.cyan;
        }

        Color returnColor;

        string firstColor = allColors[0];

        if (!StringExt.StringUtil.TryParseHexToColor(firstColor, out returnColor))
        {
            return Color.cyan;
        }

        return returnColor;
    }

    /// <summary>
    /// Gets the seedtype.
    /// </summary>
    public FieldCropType[] SeedTypes
    {
        get
        {
            if (string.IsNullOrEmpty(seedsPermitted))
            {
                return new FieldCropType[0];
            }

            // Each comma-separated, space-trimmed name maps to one array slot in the same order,
            // so "Wheat, Corn" gives a two-element array.
            string[] stringTypes = seedsPermitted.Split(',');
            FieldCropType[] seedTypes = new FieldCropType[stringTypes.GetLength(0)];

            for (int i = 0; i < stringTypes.GetLength(0); i++)
            {
                seedTypes[i] = stringTypes[i].Trim(' ').ParseIdentifierEnum<FieldCropType>();
            }

            return seedTypes;
        }
    }

    /// <summary>
    /// Gets the storage compatibility from the attachement.
    /// </summary>
    public FarmStorageType[] AllowedStorageTypes
    {
        get
        {
            if (string.IsNullOrEmpty(storagePermitted))
            {
                return new FarmStorageType[0];
            }

            // Parsed the same way as SeedTypes, but into FarmStorageType values.
            string[] stringTypes = storagePermitted.Split(',');
            FarmStorageType[] storageTypes = new FarmStorageType[stringTypes.GetLength(0)];

            for (int i = 0; i < stringTypes.GetLength(0); i++)
            {
                storageTypes[i] = stringTypes[i].Trim(' ').ParseIdentifierEnum<FarmStorageType>();
            }

            return storageTypes;
        }
    }

    /// <summary>
    /// Gets the job type.
    /// </summary>
    public JobTypes JobType
    {
        get
        {
            // Enum.IsDefined with a string needs an exact, case-sensitive member name. Any other
            // text gives None rather than an exception.
            if (!System.Enum.IsDefined(typeof(JobTypes), jobType))
            {
                return JobTypes.None;
            }

            return (JobTypes)System.Enum.Parse(typeof(JobTypes), jobType);
        }
    }

    /// <summary>
    /// Gets the vehicle type
    /// </summary>
    public VehicleTypes VehicleType
    {
        get
        {
            // A name that matches no VehicleTypes member falls back to Tractor, not to a None
            // value.
            if (!System.Enum.IsDefined(typeof(VehicleTypes), vehicleTypes))
            {
                return VehicleTypes.Tractor;
            }

            return (VehicleTypes)System.Enum.Parse(typeof(VehicleTypes), vehicleTypes);
        }
    }

    public string[] GetSecondAttachementIdentifiers()
    {
        if (string.IsNullOrEmpty(secondAttachementIdentifiers))
        {
            return new string[0];
        }

        // The separator is a comma followed by exactly one space. So "A, B" splits into two
        // identifiers, but "A,B" stays a single entry.
        return Regex.Split(secondAttachementIdentifiers, ", ");
    }
}
