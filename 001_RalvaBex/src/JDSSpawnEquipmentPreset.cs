/*
 * Validates a designer-set vehicle identifier and list of attachment identifiers against the
 * equipment manager, then copies them into the job data during setup; the JHSSpawnEquipment
 * handler it creates later spawns from those copied values. The can-execute check only needs a
 * farm group and an existing equipment manager.
 */
using UnityEngine;

/// <summary>
/// This is a script usefull for DLCs that adds jobs
/// </summary>
[CreateAssetMenu(menuName = "Job Steps/Spawn equipment preset", fileName = "SpawnEquipmentPreset")]
public sealed class JDSSpawnEquipmentPreset : JobStepDesignData
{
	[SerializeField] private string 	spawnVehicleIdentifier = null;
	[SerializeField] private string[] 	spawnAttachmentIdentifiers = null;

	public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
	{
		if (jobContainerData.FarmGroup == null)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "targetField == null");
			}

		if (EquipmentManager.Exists == false)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "!EquipmentManager.Exists");
			}
		
		return JobStepDesignReturnHandler.CreateCanExecute();
	}

	public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
	{
		// The vehicle is optional: a null or empty identifier skips the vehicle check and leaves
		// the job's vehicle identifier as it was.
		if (string.IsNullOrEmpty(spawnVehicleIdentifier) == false)
			{
			if (Equipment.CheckIfVehicleIdCanBeSpawned(spawnVehicleIdentifier) == false)
				{
				return JobStepDesignReturnHandler.CreateFailedSetupData(this, "!CheckIfVehicleIdCanBeSpawned");
				}
			
			jobContainerData.spawnVehicleIdentifier = spawnVehicleIdentifier;
			}

			// The attachment list is recreated on each setup, so identifiers from an earlier run
			// are dropped. Setup stops at the first attachment that is not allowed for jobs or
			// cannot be spawned, and the list then holds only the attachments checked before it.
			jobContainerData.spawnAttachmentIdentifiers = new System.Collections.Generic.List<string>();
			foreach (var attachmentIdentifier in spawnAttachmentIdentifiers)
			{
			if (DataSheet.AttachmentModel.GetById(attachmentIdentifier).allowedForJobs == false)
			        {
			        return JobStepDesignReturnHandler.CreateFailedSetupData(this, "Attachment can't be spawned: " + attachmentIdentifier);
			        }

			if (Equipment.CheckIfAttachmentIdCanBeSpawned(attachmentIdentifier) == false)
				{
			        return JobStepDesignReturnHandler.CreateFailedSetupData(this, "Attachment can't be spawned: " + attachmentIdentifier);
				}
			jobContainerData.spawnAttachmentIdentifiers.Add(attachmentIdentifier);
			}
	        return JobStepDesignReturnHandler.CreateCanSetupData();
	}

	public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
	{
		return new JHSSpawnEquipment(jobHandler, jobData);
	}

	public override string StepName => "Spawn equipment preset";
	public override bool NeedToCreateHandler => true;
	private EquipmentManager Equipment => EquipmentManager.Instance;
}
