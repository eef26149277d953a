using UnityEngine;

/// <summary>
/// Waits until the player owns (bought or rented) the needed number of attachments for a job type.
/// </summary>
public class JHSPlayerOwnedAttachmentTypeCheck : JobStepHandler
{
	private JobTypes attachmentJobType;
	private int amountOfAttachmentType;

	public JHSPlayerOwnedAttachmentTypeCheck(JobTypes attachmentJobType, int amountOfAttachmentType, JobHandler jobHandler, JobContainerData jobData, JobStepViewDesignData viewDesignData)
		: base(jobHandler, jobData, true, viewDesignData)
	{
		this.attachmentJobType = attachmentJobType;
		this.amountOfAttachmentType = amountOfAttachmentType;
	}

	public override void StartStep()
	{
		SetupViewData();
	}

	public override void Update()
	{
		int owned = Equipment.GetPlayerOwnedAttachments().FindAll(i => i.sheetData.JobType == attachmentJobType).Count;
		if (owned >= amountOfAttachmentType)
		{
			jobHandler.StepDone();
		}
	}

	private EquipmentManager Equipment => SingleSceneSingleton<EquipmentManager>.Instance;
}
