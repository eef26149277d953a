/*
 * Handler that has the job's cleaner remove the spawned vehicle and attachments and then finishes;
 * it fails when the job has no cleaner.
 */
using UnityEngine;

public class JHSSpawnedCleaner : JobStepHandler
{
	public JHSSpawnedCleaner(JobHandler jobHandler, JobContainerData jobData)
		: base(jobHandler, jobData, false, null, false, false)
		{
		}

	public override void StartStep()
		{
		if (jobHandler.Cleaner == null)
			{
			jobHandler.StepFailed();
			return;
			}
		
		jobHandler.Cleaner.CleanVehicle();
		jobHandler.Cleaner.CleanAttachments();

		jobHandler.StepDone();
		}
}
