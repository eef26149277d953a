/*
 * Burns and clamps a vehicle's fuel each frame and gates a spare gas can behind a cooldown. Update
 * subtracts consumption while the movement component is activated, counts down the stored gas can
 * timer, then clamps fuel between zero and the tank size taken from the sheet data passed to
 * SetSheetData. The GasCan command adds fuel only after the timer has run out and fuel has reached
 * zero, then restarts the timer from a settings value read in Awake.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;

[RequireComponent(typeof(PlayerVehicle), typeof(PlayerVehicleMovement))]
public class FuelTank : MonoBehaviour
{
    public DataVehicle sheetData { get; private set; }

    private bool gasCanIsUsable;
    private float gasCanCooldown;

    PlayerVehicle vehicle;
    PlayerVehicleMovement vehicleMovement;

    private void Awake()
    {
        Opencoding.CommandHandlerSystem.CommandHandlers.RegisterCommandHandlers(this);
        vehicle = GetComponent<PlayerVehicle>();
        vehicleMovement = GetComponent<PlayerVehicleMovement>();
        float.TryParse(DataSheet.SettingsModel.GetById("spare_gascan_cooldown").value, out gasCanCooldown);
    }

    private void Update()
    {
        if (vehicleMovement == null)
        {
            return;
        }

        if (vehicle == null)
        {
            return;
        }

        if (vehicle.PlayerVehicleData == null)
        {
            return;
        }

        if (vehicleMovement.IsActivated)
            vehicle.PlayerVehicleData.currentFuel -= CalculateFuelConsumption() * Time.deltaTime;

        if(vehicle.PlayerVehicleData.timeBeforeGascanUsage > 0)
        {
            vehicle.PlayerVehicleData.timeBeforeGascanUsage -= Time.deltaTime;
            // Once set, the flag stays true until the timer is next above zero, even if fuel rises
            // again in the meantime.
            gasCanIsUsable = false;
        }
        else
        {
            vehicle.PlayerVehicleData.timeBeforeGascanUsage = 0;
            if(vehicle.PlayerVehicleData.currentFuel <= 0)
            {
                gasCanIsUsable = true;
            }
        }

        if (vehicle.PlayerVehicleData.currentFuel > GetMaxCapacity())
            vehicle.PlayerVehicleData.currentFuel = GetMaxCapacity();
        if (vehicle.PlayerVehicleData.currentFuel < 0)
            vehicle.PlayerVehicleData.currentFuel = 0;
    }

    public void SetSheetData(DataVehicle data)
    {
        sheetData = data;
    }

    public float GetMaxCapacity()
    {
        // Without sheet data the capacity is 0, so Update clamps fuel to 0.
        if (sheetData != null)
            return sheetData.fuelTankSize;
        return 0;
    }

    public void Refuel()
    {
        vehicle.PlayerVehicleData.currentFuel = GetMaxCapacity();
    }

    public float GetCapacityUsage()
    {
        return vehicle.PlayerVehicleData.currentFuel / GetMaxCapacity();
    }

    private float CalculateFuelConsumption()
    {
        float consumption = 0;

        // Nothing is burned while a job is active or before sheet data is set.
        if (sheetData != null && !SingleSceneSingleton<JobsManager>.Instance.IsCurrentJobActive)
        {
            if (vehicle.IsInWorkMode())
                consumption = sheetData.fuelUsage;
            else
                consumption = sheetData.fuelUsage / vehicle.SheetData.maxMotorTorque * vehicle.vehicleMovement.GetAverageAbsoluteMotorTorque();
        }

        return consumption;
    }

    [CommandHandler(Name = "GasCan")]
    private void ActivateGasCan(float amount)
    {
        if (gasCanIsUsable)
        {
            vehicle.PlayerVehicleData.currentFuel += amount;
            vehicle.PlayerVehicleData.timeBeforeGascanUsage = gasCanCooldown;
        }
        else
            Debug.Log("Gascan is not usable!");
    }
}
