using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This handler spawns vehicle and or attachments based on the 
/// (privileged)JobGroup.spawnVehicleIdentifier and
/// (privileged)JobGroup.spawnAttachmentIdentifiers
/// </summary>
public sealed class JHSSpawnEquipment : JobStepHandler
{
	public JHSSpawnEquipment(JobHandler jobHandler, JobContainerData jobData)
		: base(jobHandler, jobData, false, null, false, false)
		{
		// Nothing special to do here yet.
		}

	public override void StartStep()
		{
		if (jobData.FarmGroup == null 
		    || jobData.FarmGroup.vehicleSpawnPointsHolder == null 
		    || jobData.FarmGroup.attachmentsSpawnPointsHolder == null)
			{
			jobHandler.StepFailed();
			return;
			}

		// Setup vehicle
		if (string.IsNullOrEmpty(jobData.spawnVehicleIdentifier) == false)
			{
			PlayerVehicle hostVehicle = jobData.FarmGroup.vehicleSpawnPointsHolder.SpawnVehicle(jobData.spawnVehicleIdentifier);
			if (hostVehicle == null)
				{
				jobHandler.StepFailed();
				return;
				}

			jobData.spawnedVehicleGUID = hostVehicle.GetGUID();
			}

		// Doing this seperate is the only why to make sure the attachments link to the vehicle without doing checks in the attachment spawner.
		jobData.spawnedAttachmentGUIDs = new List<string>();
		foreach (var attachmentIdentifier in jobData.spawnAttachmentIdentifiers)
			{
			if (string.IsNullOrEmpty(attachmentIdentifier) == false)
				{
				VehicleAttachment vehicleAttachment = jobData.FarmGroup.attachmentsSpawnPointsHolder.SpawnAttachment(attachmentIdentifier);
				if (vehicleAttachment == null)
					{
					jobHandler.StepFailed();
					return;
					}

				jobData.spawnedAttachmentGUIDs.Add(vehicleAttachment.GetGUID());

				// This is the only why to make sure the liquids (seeds, etc.) are correctly filled to the type that is needed.
				switch (jobData.selectedJobType)
					{
					case JobTypes.Seeding:
						vehicleAttachment.LockSeederTypeFillStorageUp(jobData.selectedCropType);
						break;
					case JobTypes.Watering:
						vehicleAttachment.FillWater();
						break;
					case JobTypes.Spraying:
						vehicleAttachment.FillPesticide();
						break;
					case JobTypes.Fertilizing:
						vehicleAttachment.FillFertilizer();
						break;
					}
				}
			}

		jobHandler.StepDone();
		}
	}
