/*
 * Job step design asset that performs no checks of its own: execution and setup always succeed,
 * and the work is handed to a JHSPlayerOwnedAttachmentTypeCheck handler built with the configured
 * job type, count and view data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Check player owns attachment type", fileName = "CheckPlayerOwnsVehiclesType")]
public class JDSPlayerOwnedAttachmentTypeCheck : JobStepDesignData
{
	[SerializeField]
	private JobStepViewDesignData viewDesignData;
	[SerializeField]
	private JobTypes attachmentJobType = JobTypes.Plowing;
	[SerializeField]
	private int amountOfAttachmentType = 1;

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
		return new JHSPlayerOwnedAttachmentTypeCheck(attachmentJobType, amountOfAttachmentType, jobHandler, jobData, viewDesignData);
	}
	public override string StepName => "Check player owns attachment types";
	public override bool NeedToCreateHandler => true;

}
