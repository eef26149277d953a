/*
 * Wraps the vehicle data-sheet rows with lookups by identifier. Money lookups return 0 for an
 * unknown identifier, and the prefab lookup returns null. Sell price and maintenance cost scale
 * the vehicle's base values by the EquipmentDepreciationModel row chosen for the ownership hours,
 * then round down.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Real Farm Sim/DataVehicleModel", fileName = "New DataVehicleModel")]
public class DataVehicleModel : BaseDataSheetModel<DataVehicle>
{
    /// <summary>
    /// Gets the price of the vehicle with the specified id, or returns 0 if
    /// the vehicle is not found.
    /// </summary>
    /// <param name="identifier">The identifier to search by.</param>
    /// <returns>Returns 0 if the vehicle wasn't found.</returns>
    public int GetPriceById(string identifier)
    {
        var vehicleData = GetById(identifier);

        if (vehicleData == null)
        {
            return 0;
        }

        return vehicleData.price;
    }

    public int GetRentalPriceById(string identifier)
    {
        var vehicleData = GetById(identifier);

        if (vehicleData == null)
        {
            return 0;
        }

        // The rental price is the purchase price divided by 100 with integer division, so 12,345
        // gives 123. It does not read the rentalPrice field that GetRentalCostById returns.
        return vehicleData.price / 100;
    }

    public int GetRentalCostById(string identifier)
    {
        var vehicleData = GetById(identifier);

        if (vehicleData == null)
        {
            return 0;
        }

        return vehicleData.rentalPrice;
    }

    public int GetSellPrice(string identifier, float ownershipHours)
    {
        var vehicleData = GetById(identifier);

        if (vehicleData == null)
        {
            return 0;
        }

        DataEquipmentDepreciation dataEquipmentDepreciation = DataSheet.EquipmentDepreciationModel.GetByHours(ownershipHours);

        // If no depreciation row matches the hours, the multiplier stays 0 and the vehicle sells
        // for 0.
        float selling = 0;

        if (dataEquipmentDepreciation != null)
        {
            selling = dataEquipmentDepreciation.selling;
        }

        // Worked example: a selling factor of 0.6 on a price of 10,005 gives 6003.0, which floors
        // to 6003.
        int sellPrice = Mathf.FloorToInt(selling * vehicleData.price);

        return sellPrice;
    }

    public int GetMaintenanceCost(string identifier, float ownershipHours)
    {
        var vehicleData = GetById(identifier);

        if (vehicleData == null)
        {
            return 0;
        }

        DataEquipmentDepreciation dataEquipmentDepreciation = DataSheet.EquipmentDepreciationModel.GetByHours(ownershipHours);

        float maintenance = 0;

        if (dataEquipmentDepreciation != null)
        {
            maintenance = dataEquipmentDepreciation.maintenance;
        }

        // Same scheme applied to maintenance. A factor of 1.5 on a maintenance of 201 gives 301.5,
        // which floors to 301, and a missing depreciation row gives 0.
        int sellPrice = Mathf.FloorToInt(maintenance * vehicleData.maintenance);

        return sellPrice;
    }

    /// <summary>
    /// Static: it reads the shared DataSheet.VehicleModel, not the instance it is called on. The
    /// horsepower test is inclusive, so a vehicle with exactly the needed horsepower is included.
    /// </summary>
    public static List<string> GetVehicleIdentifiersBadedOnTypeAndMinimumHorsePower(VehicleTypes vehicleType, int neededHorsePower)
    {
        List<string> vehicleIdentifiers = new List<string>();
        DataVehicleModel dataVehicleModel = DataSheet.VehicleModel;

        if (dataVehicleModel == null)
        {
            return vehicleIdentifiers;
        }

        foreach (var vehicle in dataVehicleModel.data)
        {
            if (vehicle.VehicleType == vehicleType && vehicle.horsepower >= neededHorsePower)
            {
                vehicleIdentifiers.Add(vehicle.identifier);
            }
        }

        return vehicleIdentifiers;
    }

    public string GetPrefabNameById(string identifier)
    {
        var vehicleData = GetById(identifier);

        if (vehicleData != null)
        {
            return vehicleData.prefabName;
        }
        else
        {
            // Unlike the price getters, which return 0, a miss here returns null.
            return null;
        }
    }
}
