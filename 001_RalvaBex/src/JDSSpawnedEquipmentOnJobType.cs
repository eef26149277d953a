/*
 * Chooses equipment from the job's selected job type. Setup picks a random attachment that fits
 * the job type, the target field's size and, for seeding, the crop, then picks a random vehicle of
 * that attachment's type with enough horsepower. Both choices go into the job data, where the
 * JHSSpawnEquipment handler reads them. An earlier step such as JDSFieldSetJobType must set the
 * job type, because setup fails on JobTypes.None.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Job Steps/Spawn equipment on job type", fileName = "SpawnEquipmentOnJobType")]
public sealed class JDSSpawnedEquipmentOnJobType : JobStepDesignData
{
	// Nothing to serialize here, but if we need it later for something, it is here.

	public override JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData)
	{
		if (jobContainerData.FarmGroup == null)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "farmGroup == null");
			}
		
		if (EquipmentManager.Exists == false)
			{
			return JobStepDesignReturnHandler.CreateCanNotExecute(this, "EquipmentManager.Exists");
			}
		
		return JobStepDesignReturnHandler.CreateCanExecute();
	}

	public override JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData)
	{
		if (jobContainerData.selectedJobType == JobTypes.None)
			{
			return JobStepDesignReturnHandler.CreateFailedSetupData(this, "selectedJobType == JobTypes.None");
			}

		if (SetupJobTypeSpawnAttachment(jobContainerData, out string errorMessage) == false)
			{
			return JobStepDesignReturnHandler.CreateFailedSetupData(this, errorMessage);
			}

		return JobStepDesignReturnHandler.CreateCanSetupData();
	}

	/// <summary>
	/// The candidate list depends on whether there is a target field: with a field, seeding filters
	/// by size and crop, grass harvesting uses the mowing list, and other types filter by size;
	/// without a field only the job type is used.
	/// </summary>
	private bool SetupJobTypeSpawnAttachment(JobContainerData jobContainerData, out string errorMessage)
	{
		List<DataAttachment> foundAttachments = new List<DataAttachment>();
		if (jobContainerData.TargetField != null)
			{
			if (jobContainerData.selectedJobType == JobTypes.Seeding)
				{
				foundAttachments = DataSheet.AttachmentModel.GetFieldSizeSeedTypeAttachmentDataList(jobContainerData.TargetField.FieldSizeHectare, jobContainerData.selectedCropType);
				}
			else if (jobContainerData.selectedJobType == JobTypes.Harvesting
			         && jobContainerData.TargetField.GetCycleCropType() == FieldCropType.Grass)
				{
				// Because grass is not harvested we do not want to spawn a cropelevator or etc.
				foundAttachments = DataSheet.AttachmentModel.GetGrassMowingAttachmentDataList();
				}
			else
				{
				foundAttachments = DataSheet.AttachmentModel.GetJobTypeFieldSizeAttachmentDataList(jobContainerData.selectedJobType, jobContainerData.TargetField.FieldSizeHectare);
				}
			}
		else
			{
			foundAttachments = DataSheet.AttachmentModel.GetJobTypeAttachmentDataList(jobContainerData.selectedJobType);
			}

		// An empty candidate list fails at once, because the do-while below would otherwise index
		// into it.
		if (foundAttachments.Count == 0)
			{
			errorMessage = "foundAttachments.Count == 0";
			return false;
			}

		// Random pick without repetition: each rejected entry is removed, so the loop ends after
		// at most as many tries as there are candidates. For example, with three attachments where
		// only the last one drawn passes, the loop runs three times.
		do
			{
			// Get a random entry in the list
			int index = Random.Range(0, foundAttachments.Count);
			DataAttachment entry = foundAttachments[index];

			// Because of short-circuiting, a vehicle is only searched for an attachment that is
			// spawnable and allowed for jobs; a successful vehicle search has already written the
			// vehicle identifier.
			if (Equipment.CheckIfAttachmentIdCanBeSpawned(entry.identifier)
			    && (entry.allowedForJobs && SetupSpawnVehicle(entry.VehicleType, entry.requiredHP, jobContainerData)))
				{
				// The list is replaced rather than appended to, and the chosen attachment's second
				// attachments follow it.
				jobContainerData.spawnAttachmentIdentifiers = new List<string>();
				jobContainerData.spawnAttachmentIdentifiers.Add(entry.identifier);
				jobContainerData.spawnAttachmentIdentifiers.AddRange(entry.GetSecondAttachementIdentifiers());
				
				errorMessage = string.Empty;
				return true;
				}
			else
				{
				// Remove the wrong entry
				foundAttachments.RemoveAt(index);
				// When the found vehicle can not be spawned we need to try again.
				}
			} while (foundAttachments.Count != 0);

		errorMessage = "Could not find a vehicle to would work with any attachment";
		return false;
	}

	/// <summary>
	/// Uses the same random remove-on-reject search over vehicles of the given type with at least
	/// the needed horsepower. It returns false if no vehicle is both spawnable and allowed for
	/// jobs, leaving the vehicle identifier unchanged.
	/// </summary>
	private bool SetupSpawnVehicle(VehicleTypes vehicleType, int neededHorsePower, JobContainerData jobContainerData)
		{
		List<string> foundVehicles = DataVehicleModel.GetVehicleIdentifiersBadedOnTypeAndMinimumHorsePower(vehicleType, neededHorsePower);

		if (foundVehicles.Count == 0)
			{
			return false;
			}
		
		do
			{
			// Get a random entry in the list
			int index = Random.Range(0, foundVehicles.Count);
			string entry = foundVehicles[index];

			if (Equipment.CheckIfVehicleIdCanBeSpawned(entry) 
				&& DataSheet.VehicleModel.GetById(entry).allowedForJobs)
				{
				jobContainerData.spawnVehicleIdentifier = entry;
				return true;
				}
			else
				{
				// Remove the wrong entry
				foundVehicles.RemoveAt(index);
				}
			} while (foundVehicles.Count != 0);

		return false;
		}

	public override JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData)
	{
		return new JHSSpawnEquipment(jobHandler, jobData);
	}

	public override string StepName => "Spawn equipment on job type";
	public override bool NeedToCreateHandler => true;
	private EquipmentManager Equipment => EquipmentManager.Instance;
}
