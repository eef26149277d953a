/*
 * Design asset that passes its configured vehicle type, count and view data to a
 * JHSPlayerOwnedVehicleTypeCheck handler; its own execution and setup checks always succeed, so
 * nothing is rejected at this stage.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Check player owns vehicles type", fileName = "CheckPlayerOwnsVehiclesType")]
public class JDSPlayerOwnedVehicleTypeCheck : JobStepDesignData
{
	[SerializeField]
	private VehicleTypes vehicleType;
	[SerializeField]
	private JobStepViewDesignData viewDesignData;
	[SerializeField]
	private int amountOfVehicleType = 1;

	public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
	{
		return JobStepDesignReturnHandler.CreateCanExecute();
	}

	public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
	{
		return JobStepDesignReturnHandler.CreateCanSetupData();
	}

	public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
	{
		return new JHSPlayerOwnedVehicleTypeCheck(vehicleType, amountOfVehicleType, jobHandler, jobData, viewDesignData);
	}
	public override string StepName => "Check player owns vehicle type";
	public override bool NeedToCreateHandler => true;

}
