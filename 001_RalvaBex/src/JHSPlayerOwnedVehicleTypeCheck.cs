using UnityEngine;

/// <summary>
/// Waits until the player owns (bought or rented) the needed number of vehicles of a type.
/// </summary>
public class JHSPlayerOwnedVehicleTypeCheck : JobStepHandler
{
	private VehicleTypes vehicleType;
	private int amountOfVehicleType;

	public JHSPlayerOwnedVehicleTypeCheck(VehicleTypes vehicleType, int amountOfVehicleType, JobHandler jobHandler, JobContainerData jobData, JobStepViewDesignData viewDesignData)
		: base(jobHandler, jobData, true, viewDesignData)
	{
		this.vehicleType = vehicleType;
		this.amountOfVehicleType = amountOfVehicleType;
	}

	public override void StartStep()
	{
		SetupViewData();
	}

	public override void Update()
	{
		int owned = Equipment.GetPlayerOwnedVehicles().FindAll(i => i.SheetData.VehicleType == vehicleType).Count;
		if (owned >= amountOfVehicleType)
		{
			jobHandler.StepDone();
		}
	}

	private EquipmentManager Equipment => SingleSceneSingleton<EquipmentManager>.Instance;
}
