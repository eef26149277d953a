/*
 * Base ScriptableObject for job steps, with JobStepDesignReturnHandler as the result type of its
 * checks. A job runs CanExecuteStep and SetupJobData on each step against a shared
 * JobContainerData, and steps that need run-time logic build a JobStepHandler through
 * CreateHandler. The result handler records whether the step succeeded and which of the two phases
 * produced the result; for failures it also keeps the message and the step, which
 * ThrowDebugErrorLine reports.
 */
using UnityEngine;

/// <summary>
/// the scriptable object class of the job step.
/// </summary>
public abstract class JobStepDesignData : ScriptableObject{
    public abstract string StepName{
        get;
    }

    public abstract bool NeedToCreateHandler{
        get;
    }


    public abstract JobStepDesignReturnHandler CanExecuteStep(JobContainerData jobContainerData);


    public abstract JobStepDesignReturnHandler SetupJobData(JobContainerData jobContainerData);


    public abstract JobStepHandler CreateHandler(JobHandler jobHandler, JobContainerData jobData);
}

public class JobStepDesignReturnHandler{
    bool canExecute;
    /// <summary>
    /// True for results of the CanExecute check and false for SetupJobData results; it is logged as
    /// isDesignError.
    /// </summary>
    bool isCanExecute;
    string errorMessage;

    /// <summary>
    /// Set only by CreateCanNotExecute and CreateFailedSetupData; the other factories leave it
    /// null.
    /// </summary>
    JobStepDesignData jobStep;

    public JobStepDesignReturnHandler(){
    }

    public bool CanExecute{
        get { return canExecute; }
    }

    public static JobStepDesignReturnHandler CreateCanExecute(){
        return new JobStepDesignReturnHandler(){
            canExecute = true,
            isCanExecute = true,
        };
    }

    public static JobStepDesignReturnHandler CreateCanNotExecute(JobStepDesignData jobStep, string errorMessage){
        return new JobStepDesignReturnHandler(){
            canExecute = false,
            isCanExecute = true,
            errorMessage = errorMessage,
            jobStep = jobStep,
        };
    }

    public static JobStepDesignReturnHandler CreateCanSetupData(){
        return new JobStepDesignReturnHandler(){
            canExecute = true,
            isCanExecute = false,
        };
    }

    public static JobStepDesignReturnHandler CreateFailedSetupData(JobStepDesignData jobStep, string errorMessage){
        return new JobStepDesignReturnHandler(){
            canExecute = false,
            isCanExecute = false,
            errorMessage = errorMessage,
            jobStep = jobStep,
        };
    }

    public void ThrowDebugErrorLine(JobDesignData jobDesignData, string farmFieldId){
        // When none of the job's three debug flags is set, nothing is formatted or logged.
        if (!jobDesignData.debugLine && !jobDesignData.debugWarningLine && !jobDesignData.debugErrorLine){
            return;
        }

        string debugString = null;
        if (!string.IsNullOrEmpty(farmFieldId)){
            debugString = string.Format("Design step error: job:{0} field:{1} step:{2} isDesignError:{3} message:{4}", jobDesignData.name, farmFieldId, jobStep.name, isCanExecute, errorMessage);
        }
        else{
            debugString = string.Format("Design step error: job:{0} step:{1} isDesignError:{2} message:{3}", jobDesignData.name, jobStep.name, isCanExecute, errorMessage);
        }

        // The most severe enabled flag picks the log level; for example, errors win when both the
        // error and warning flags are set.
        if (jobDesignData.debugErrorLine){
            Debug.LogError(debugString);
        }
        else if (jobDesignData.debugWarningLine){
            Debug.LogWarning(debugString);
        }
        else if (jobDesignData.debugLine){
            Debug.Log(debugString);
        }
    }
}
