using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One farm of the level: its area, marker and spawn points, the pens under it, and its saved data
/// (owner, fuel, silo, supplies, pens), which FarmGroupsManager hands it.
/// </summary>
public class FarmGroup : MonoBehaviour
{
    public string farmIdentifier = "Farm_1";
    public MapMarker farmMarker;
    public Collider farmColliderArea;
    public EquipmentSpawnPointHolder vehicleSpawnPointsHolder;
    public EquipmentSpawnPointHolder attachmentsSpawnPointsHolder;

    /// <summary>
    /// Silo size in liters; the farm sheet has no column for it.
    /// </summary>
    [SerializeField]
    private double storageCapacity = 100000;

    private FarmGroupData data;
    private PenObject[] pens = new PenObject[0];

    public string OwnerId
    {
        get { return data == null ? null : data.ownerId; }
    }

    /// <summary>
    /// Takes the capacities from the farm sheet, so a changed sheet applies to saved farms too,
    /// and sets up the pens and the farm's fuel and supplies points with the saved data.
    /// </summary>
    public void SetFarmGroupData(FarmGroupData data)
    {
        this.data = data;
        DataFarms sheet = DataSheet.FarmsModel.GetById(farmIdentifier);
        data.maxFuelCapacity = sheet.fuelCapacity;
        data.supplies.maxSeeds = sheet.seedsCapacity;
        data.supplies.maxFertilizer = sheet.fertilizerCapacity;
        data.supplies.maxPesticides = sheet.pesticideCapacity;
        data.supplies.maxAnimalFood = sheet.animalFoodCapacity;
        data.storage.SetStorage(storageCapacity);
        data.pens.SetDatasheetData();

        pens = GetComponentsInChildren<PenObject>(true);
        foreach (PenObject pen in pens)
        {
            pen.SetupPenData(DataSheet.PenModel.GetById(pen.PenIdentifier), GetPenData(pen.PenIdentifier));
        }
        foreach (POIFuelStationPlayer station in GetComponentsInChildren<POIFuelStationPlayer>(true))
        {
            station.SetupFarmData(data);
        }
        foreach (POIFuelTankPlayer tank in GetComponentsInChildren<POIFuelTankPlayer>(true))
        {
            tank.SetupFarmData(data);
        }
        foreach (POIFuelTankVehicle tank in GetComponentsInChildren<POIFuelTankVehicle>(true))
        {
            tank.SetupFarmData(data);
        }
        foreach (POIFarmSupplies supplies in GetComponentsInChildren<POIFarmSupplies>(true))
        {
            supplies.SetFarmData(data);
        }
    }

    /// <summary>
    /// The fields whose farm is this one.
    /// </summary>
    public List<FarmField> GetFarmFields()
    {
        List<FarmField> fields = new List<FarmField>();
        if (SingleSceneSingleton<FarmlandManager>.Exists)
        {
            fields = SingleSceneSingleton<FarmlandManager>.Instance.FarmFields.FindAll(f => f.FarmId == farmIdentifier);
        }
        return fields;
    }

    public FarmStorage GetFarmDataStorage()
    {
        return data.storage;
    }

    public SuppliesData GetSuppliesData()
    {
        return data.supplies;
    }

    public void SetSuppliesData(SuppliesData suppliesData)
    {
        data.supplies = suppliesData;
    }

    public PenObject GetPen(string penIdentifier)
    {
        return System.Array.Find(pens, p => p.PenIdentifier == penIdentifier);
    }

    public PenData GetPenData(string penIdentifier)
    {
        return data.pens.pensData.Find(p => p.identifier == penIdentifier);
    }
}
