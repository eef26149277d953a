/*
 * Defines crop types as byte values, plus helpers that translate between them and crop data sheet
 * keys. FromString maps CROP_ identifiers to types and returns None with a log line for anything
 * else. GetFieldCropIndex turns a type into a zero-based crop data index. GetFarmStorageInfo gives
 * the storage slot with its per-crop liters, and GetSelectedKey gives a selection key.
 */
using UnityEngine;

public enum FieldCropType :byte
{
    /// <summary>
    /// None is 0, so it has no crop data index; GetFieldCropIndex gives −1 for it.
    /// </summary>
    None = 0x00,

    /// <summary>
    /// The six sowable crops carry SEED_ identifiers, while FromString expects CROP_ identifiers;
    /// GrassMowed and Hay have no seed identifier.
    /// </summary>
    [Identifier("SEED_WHEAT")]
    Wheat = 0x01,
    [Identifier("SEED_BARLEY")]
    Barley = 0x02,
    [Identifier("SEED_RYE")]
    Rye = 0x03,
    [Identifier("SEED_CANOLA")]
    Canola = 0x04,
    [Identifier("SEED_CORN")]
    Maize = 0x05,
    [Identifier("SEED_GRASS")]
    Grass = 0x06,
    GrassMowed = 0x07,
    Hay = 0x08
};

public static class FieldCropTypeExtensions
{
    public static FieldCropType FromString(this string identifier)
    {
        if (identifier == "CROP_WHEAT") return FieldCropType.Wheat;
        if (identifier == "CROP_BARLEY") return FieldCropType.Barley;
        if (identifier == "CROP_RYE") return FieldCropType.Rye;
        if (identifier == "CROP_CANOLA") return FieldCropType.Canola;
        if (identifier == "CROP_CORN") return FieldCropType.Maize;
        if (identifier == "CROP_GRASS") return FieldCropType.Grass;
        if (identifier == "CROP_GRASS_MOWED") return FieldCropType.GrassMowed;
        if (identifier == "CROP_HAY") return FieldCropType.Hay;
        Debug.Log("No crop found for string :" + identifier);
        return FieldCropType.None;
    }

    /// <summary>
    /// Subtracts one from the byte value: Wheat (1) gives 0, Hay (8) gives 7, None gives −1.
    /// </summary>
    public static int GetFieldCropIndex(this FieldCropType type)
    {
        return (byte)type - 1;
    }

    /// <summary>
    /// Works only for crops, non id is smaller than 0
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static FarmStorageTypeInfo GetFarmStorageInfo(this FieldCropType type)
    {
        // Each case reads the produce value from the crop data row with the matching CROP_ key.
        // GrassMowed reads the CROP_GRASS row and is stored as Grass; Grass itself and None fall
        // through to an empty default.
        switch (type)
        {
            case FieldCropType.Barley:
                return new FarmStorageTypeInfo(FarmStorageType.Barley, DataSheet.CropModel.GetById("CROP_BARLEY").produce_0_liters_per_crop);
            case FieldCropType.Canola:
                return new FarmStorageTypeInfo(FarmStorageType.Canola, DataSheet.CropModel.GetById("CROP_CANOLA").produce_0_liters_per_crop);
            case FieldCropType.GrassMowed:
                return new FarmStorageTypeInfo(FarmStorageType.Grass, DataSheet.CropModel.GetById("CROP_GRASS").produce_0_liters_per_crop);
            case FieldCropType.Hay:
                return new FarmStorageTypeInfo(FarmStorageType.Hay, DataSheet.CropModel.GetById("CROP_HAY").produce_0_liters_per_crop);
            case FieldCropType.Maize:
                return new FarmStorageTypeInfo(FarmStorageType.Corn, DataSheet.CropModel.GetById("CROP_CORN").produce_0_liters_per_crop);
            case FieldCropType.Rye:
                return new FarmStorageTypeInfo(FarmStorageType.Rye, DataSheet.CropModel.GetById("CROP_RYE").produce_0_liters_per_crop);
            case FieldCropType.Wheat:
                return new FarmStorageTypeInfo(FarmStorageType.Wheat, DataSheet.CropModel.GetById("CROP_WHEAT").produce_0_liters_per_crop);
            default:
                return new FarmStorageTypeInfo();
        }
    }

    /// <summary>
    /// Only the six sowable crops have a key; every other type, None included, returns the fixed
    /// fallback text.
    /// </summary>
    public static string GetSelectedKey(this FieldCropType type)
    {
        switch (type)
        {
            case FieldCropType.Barley:
                return "select_barley";
            case FieldCropType.Canola:
                return "select_canola";
            case FieldCropType.Maize:
                return "select_corn";
            case FieldCropType.Rye:
                return "select_rye";
            case FieldCropType.Wheat:
                return "select_wheat";
            case FieldCropType.Grass:
                return "select_grass";
            default:
                return "No idea what you selected";
        }
    }
}
