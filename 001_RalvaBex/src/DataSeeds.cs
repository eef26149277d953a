/*
 * Holds one seed row and derives its FieldCropType from the row identifier each time it is read.
 */
using IdentifierExtensions;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataSeeds", fileName = "New DataSeeds")]
public class DataSeeds : BaseDataSheetHandle
{
    public string cropsGrown;

    /// <summary>
    /// Gets the SeedType by the identifier.
    /// </summary>
    public FieldCropType seedType
    {
        get
        {
            return identifier.ParseIdentifierEnum<FieldCropType>();
        }
    }
}
