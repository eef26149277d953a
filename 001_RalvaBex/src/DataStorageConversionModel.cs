using System.Collections.Generic;
using LinqExtensions;
using IdentifierExtensions;
using UnityEngine;

/// <summary>
/// Wraps each storage conversion row in an equipment info object that resolves the vehicle and the
/// storage types.
/// </summary>
[CreateAssetMenu(menuName = "Real Farm Sim/DataStorageConversionModel", fileName = "New DataStorageConversionModel")]
public class DataStorageConversionModel : BaseDataSheetModel<DataStorageConversion>
{
    /// <summary>
    /// This cache fills lazily through GetById.
    /// </summary>
    private List<StorageConversionInfo_Equipment> _data = new List<StorageConversionInfo_Equipment>();

    /// <summary>
    /// Gets all the StorageConversionInfo.
    /// </summary>
    public List<StorageConversionInfo_Equipment> data
    {
        get
        {
            // The counts differ until every row has been wrapped. Walking all identifiers through
            // GetById fills the gaps without adding duplicates.
            if (_data.Count != base.data.Count)
            {
                foreach (DataStorageConversion e in base.data)
                {
                    GetById(e.identifier);
                }
            }

            return _data;
        }
    }

    /// <summary>
    /// Returns the StorageConversionInfo with the given id.
    /// </summary>
    public StorageConversionInfo_Equipment GetById(string id)
    {
        // This is a linear search of the wrapped entries, so each lookup costs time in proportion
        // to the number already cached.
        var result = _data.Find(i => i.identifier == id);

        // A miss wraps the base row and caches it, so later calls return the same instance. An
        // identifier without a row returns null.
        if (result == null)
        {
            var dataStorageConversion = base.GetById(id);
            if (dataStorageConversion == null)
                return null;
            result = new StorageConversionInfo_Equipment(dataStorageConversion);

            _data.Add(result);
        }

        return result;
    }

    /// <summary>
    /// Returns an empty list when no conversion belongs to the vehicle.
    /// </summary>
    public List<StorageConversionInfo_Equipment> GetVehicleStorageConversions(string vehicleID)
    {
        return data.WhereSafe((i) => i.dataVehicle.identifier == vehicleID).ToListSafe();
    }
}

/// <summary>
/// A read-only view of one conversion row, with its string columns resolved into a vehicle record
/// and enum values.
/// </summary>
public class StorageConversionInfo_Equipment
{
    public readonly string identifier;
    public readonly DataVehicle dataVehicle;
    public readonly FarmStorageType fromStorageType;
    public readonly FarmStorageType toStorageType;
    public readonly double ratio;

    /// <summary>
    /// Initializes with data from a DataStorageConversion.
    /// </summary>
    /// <param name="dataStorageConversion"></param>
    public StorageConversionInfo_Equipment(DataStorageConversion dataStorageConversion)
    {
        identifier = dataStorageConversion.identifier;
        // This holds whatever the vehicle model returns for the identifier in the row.
        dataVehicle = DataSheet.VehicleModel.GetById(dataStorageConversion.vehicle);
        fromStorageType = dataStorageConversion.fromStorageType.ParseIdentifierEnum<FarmStorageType>();
        toStorageType = dataStorageConversion.toStorageType.ParseIdentifierEnum<FarmStorageType>();
        ratio = dataStorageConversion.ratio;
    }
}
