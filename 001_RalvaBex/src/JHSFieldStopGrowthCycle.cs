using UnityEngine;

/// <summary>
/// This is a potential usefull step for the career and challenge mode. It stops the auto and
/// net growth cycle of the JobContainerData.targetField.
/// </summary>
public class JHSFieldStopGrowthCycle : JobStepHandler
{
	public JHSFieldStopGrowthCycle(JobHandler jobHandler, JobContainerData jobData)
		: base(jobHandler, jobData, false, null, true, true)
		{
		}

	/// <summary>
	/// Pauses the field and then keeps running in the background, so later steps can start while
	/// the pause stays in effect.
	/// </summary>
	public override void StartStep()
		{
		if (jobData.TargetField == null)
			{
			jobHandler.StepFailed();
			return;
			}

		// The resume is registered before the pause, so the job end will undo the pause.
		jobHandler.Cleaner.OnJobEndsEvents += ResumeFieldCycle;
		StopFieldCycle();

		jobHandler.BackgroundStepAndStartNext();
		}

	/// <summary>
	/// After loading a save, the pause and its resume hook have to be set up again, because neither
	/// is kept in the save.
	/// </summary>
	public override void LoadSaveSettings()
		{
		jobHandler.Cleaner.OnJobEndsEvents += ResumeFieldCycle;
		StopFieldCycle();
		}

	private void StopFieldCycle()
		{
		jobData.TargetField.PauseFieldCycle();
		}

	private void ResumeFieldCycle()
		{
		// The field may be cleared by the time the job ends, so a missing field skips the resume.
		if (jobData.TargetField != null)
			{
			jobData.TargetField.ResumeFieldCycle();
			}
		}
	}
