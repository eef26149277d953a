/*
 * Handler that ends any background JHSVehicleStayIn steps, either as a step that finishes at once
 * or when settings are loaded from a save.
 */
using UnityEngine;

public class JHSVehicleStayInStop : JobStepHandler
{
    public JHSVehicleStayInStop(JobHandler jobHandler, JobContainerData jobData) : base(jobHandler, jobData, false, null, false, true)
    {
    }

    public override void StartStep()
    {
        jobHandler.StopBackgroundStepsWithType(typeof(JHSVehicleStayIn));
        jobHandler.StepDone();
    }

    public override void LoadSaveSettings()
    {
        jobHandler.StopBackgroundStepsWithType(typeof(JHSVehicleStayIn));
    }
}
