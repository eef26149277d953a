/*
 * Design-side step that, once a job container exists and the equipment manager is present, creates
 * a JHSSpawnedCleaner handler to clear the job's spawned vehicle and attachments. Setup has
 * nothing to prepare and always succeeds.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Job Steps/Spawned cleaner", fileName = "SpawnedCleaner")]
public class JDSSpawnedCleaner : JobStepDesignData
{
	public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
	{
		// A null container is refused here, before anything else reads it.
		if (jobContainerData == null)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "jobContainerData == null");
			}

		if (EquipmentManager.Exists == false)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "!EquipmentManager.Exists");
			}

		return JobStepDesignReturnHandler.CreateCanExecute();
	}

	public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
	{
		return JobStepDesignReturnHandler.CreateCanSetupData();
	}

	public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
	{
		return new JHSSpawnedCleaner(jobHandler, jobData);
	}

	public override string StepName => "Spawned cleaner";
	public override bool NeedToCreateHandler => true;

	private EquipmentManager Equipment => EquipmentManager.Instance;
}
