/*
 * Runs one accepted job as a sequence of steps. Each step design in stepsList may create a
 * JobStepHandler; the handler for jobData.currentStepIndex is the current step. Finished steps can
 * keep running as background steps, and Update drives both kinds. Steps report back through
 * StepDone, StepFailed or BackgroundStepAndStartNext, which advance the index or end the job.
 * Ending reports to JobsManager, drops the background steps, runs the cleaner and hides the
 * warning view. Progress lives in jobData, so saving hands out jobData and ResumeJobFromSaveData
 * rebuilds the handlers from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class JobHandler
{
    private JobsManager jobsManager;

    private JobContainerData jobData;
    private JobStepHandler currentStep;

    /// <summary>
    /// Steps that keep receiving Update after the current step has moved on; cleared whenever the
    /// job ends or is cancelled.
    /// </summary>
    private List<JobStepHandler> backgroundRunningSteps = new List<JobStepHandler>();

    /// <summary>
    /// Raised after a step completes when another step follows; not raised for the final step.
    /// </summary>
    public event System.Action OnStepDone;

    /// <summary>
    /// Last step list returned by Steps, reused when jobData is null.
    /// </summary>
    private List<JobStepDesignData> designSteps;

    private JobHandlerCleaner jobHandlerCleaner;

    public JobHandler(JobsManager jobsManager, JobContainerData jobData)
    {
        this.jobsManager = jobsManager;
        this.jobData = jobData;
        jobHandlerCleaner = new JobHandlerCleaner(jobData);
    }

    public JobStepViewData GetCurrentStepViewData()
    {
        if(currentStep == null) return null;

        return currentStep.GetStepViewData();
    }

    public void StartJob()
    {
        if (!IsThereJobData)
        {
            Debug.LogError("The is no job data to start with.");
            return;
        }

        // Starts from the first design step; StartNextStep skips any step that needs no handler.
        jobData.currentStepIndex = 0;
        StartNextStep();
    }

    /// <summary>
    /// Rebuilds a saved job. The design, farm group and field are resolved again from the
    /// identifiers stored in jobData. Steps before currentStepIndex get a handler only to reload
    /// saved settings and re-register background steps. The step at currentStepIndex is started,
    /// given extraData, and has its view shown.
    /// </summary>
    public void ResumeJobFromSaveData(JobDesignData jobDesignData, float extraData) 
    {
        jobData.JobDesignData = jobDesignData;

        if(jobData.FarmIdentifier != null)
        {
            jobData.FarmGroup = FarmGroups.GetFarmGroup(jobData.FarmIdentifier);
        }

        if(jobData.TargetFieldIdentifier != null)
        {
            jobData.TargetField = FarmLands.GetFarmField(jobData.TargetFieldIdentifier);
        }

        for (int i = 0; i < jobDesignData.stepsList.Count; i++)
        {
            JobStepDesignData nextStepData = jobDesignData.stepsList[i];
            if (jobData.currentStepIndex < i)
            {
                break;
            }

            if (!nextStepData.NeedToCreateHandler) continue;

            JobStepHandler currentStepHandler = nextStepData.CreateHandler(this, jobData);
            if (currentStepHandler == null) continue;

            if (jobData.currentStepIndex != i)
            {
                if (currentStepHandler.IsLoadSaveDataStep)
                {
                    currentStepHandler.LoadSaveSettings();
                }

                if (currentStepHandler.IsBackgroundStep)
                {
                    backgroundRunningSteps.Add(currentStepHandler);
                }

                continue;
            }

            currentStep = currentStepHandler;
            currentStep.StartStep();
            // extraData is applied after StartStep has run.
            currentStepHandler.LoadExtraData(extraData);
            ShowStepView();
            break;
        }

    }

    /// <summary>
    /// Forward-only jump: an index at or behind the current step, or past the last step, is
    /// ignored. For example, jumping from step 1 to 3 replays steps 1 and 2 (settings reloaded,
    /// background steps registered). Step 3 then becomes current and currentStepIndex is set to 3.
    /// </summary>
    public void JumpToStepIndex(int index)
    {
        if ( index <= jobData.currentStepIndex) return;

        JobDesignData jobDesignData = jobData.JobDesignData;
        if (index >= jobDesignData.stepsList.Count) return;

        for (int i = jobData.currentStepIndex; i <= index; i++)
        {
            JobStepDesignData nextStepData = jobDesignData.stepsList[i];
            if (!nextStepData.NeedToCreateHandler) continue;

            JobStepHandler newCurentStep = nextStepData.CreateHandler(this, jobData);
            if (newCurentStep == null) continue;

            if (index != i)
            {
                if (newCurentStep.IsLoadSaveDataStep)
                {
                    newCurentStep.LoadSaveSettings();
                }

                if (newCurentStep.IsBackgroundStep)
                {
                    backgroundRunningSteps.Add(newCurentStep);
                }

                continue;
            }


            jobData.currentStepIndex = i;
            currentStep = newCurentStep;
            currentStep.StartStep();
            ShowStepView();
            break;
        }
    }

    /// <summary>
    /// Tears down the job without reporting done or failed to JobsManager; only the step view is
    /// hidden.
    /// </summary>
    public void CancelJob()
    {
        jobsManager.HideStepView(this);

        backgroundRunningSteps.Clear();
        jobHandlerCleaner.CleanAll();
        HideJobWarningView();
        currentStep = null;
    }

    /// <summary>
    /// Keeps the current step updating in the background and advances as if it had completed.
    /// </summary>
    public void BackgroundStepAndStartNext()
    {
        if(currentStep == null)
        {
            Debug.LogError("The is no current job can be backgrounded.");
            return;
        }

        backgroundRunningSteps.Add(currentStep);
        StepDone();
    }

    /// <summary>
    /// Matches exact runtime types, so handlers of derived types keep running; the warning view is
    /// hidden afterwards.
    /// </summary>
    public void StopBackgroundStepsWithType(System.Type stopRunningStepType)
    {
        for (int i = 0; i < backgroundRunningSteps.Count;)
        {
            if(backgroundRunningSteps[i].GetType() == stopRunningStepType)
            {
                backgroundRunningSteps.RemoveAt(i); 
                continue;
            }
            ++i;
        }
        HideJobWarningView();
    }

    public void StepDone()
    {
        if(!IsThereJobData)
        {
            Debug.LogError("The is no job data to complete job with.");
            return;
        }

        if(Steps == null)
        {
            Debug.LogWarning("The job could not be completed because there are no steps.");
            return;
        }

        // For example, with 4 steps, completing index 3 moves it to 4, which ends the job.
        jobData.currentStepIndex++;
        if (Steps.Count <= jobData.currentStepIndex)
        {
            JobDone();
            return;
        }

        if(OnStepDone != null)
        {
            OnStepDone();
        }

        StartNextStep();
    }

    /// <summary>
    /// Reports failure with end view data built from jobData, then does the same teardown as
    /// JobDone. The step view is hidden only if the current step shows one.
    /// </summary>
    public void StepFailed()
    {
        if (!IsThereJobData)
        {
            Debug.LogError("The is no job data to fail job with.");
            return;
        }

        if (jobsManager != null)
        {
            if (currentStep.ShowStepView)
            {
                jobsManager.HideStepView(this);
            }
            JobEndViewData jobEndViewData = new JobEndViewData(jobData);
            jobsManager.JobFailed(this, jobEndViewData);
        }

        backgroundRunningSteps.Clear();
        jobHandlerCleaner.CleanAll();

        HideJobWarningView();

        currentStep = null;
    }

    public string GetFarmOwnerId()
    {
        if(jobData.FarmGroup == null)
        {
            return null;
        }
        return jobData.FarmGroup.OwnerId;
    }

    /// <summary>
    /// Without a farm group or owner id, owner details come from the fixed owner id below. The
    /// equipment list puts attachments first, then the vehicle.
    /// </summary>
    public JobLogViewData GetJobInformation()
    {
        JobLogViewData infoView = new JobLogViewData();
        if (jobData.FarmGroup != null && !string.IsNullOrEmpty(jobData.FarmGroup.OwnerId))
        {
            FarmOwner farmOwner = FarmOwners.GetFarmOwner(jobData.FarmGroup.OwnerId);
            infoView.currentReputation = farmOwner.Reputation;
            infoView.ownerName = farmOwner.FarmerNameKey;
            infoView.ownerIconFileName = farmOwner.IconFileName;
        }
        else
        {
            FarmOwner farmOwner = FarmOwners.GetFarmOwner("Owner_1");
            infoView.currentReputation = farmOwner.Reputation;
            infoView.ownerName = farmOwner.FarmerNameKey;
            infoView.ownerIconFileName = farmOwner.IconFileName;
        }
        infoView.jobType = jobData.selectedJobType;
        infoView.fieldCropType = jobData.selectedCropType;
        infoView.field = jobData.TargetField;
        infoView.jobCompletionTime = jobData.targetJobTime;
        infoView.rewardMoney = jobData.moneyReward;
        infoView.bonusRewardMoney = jobData.bonusMoneyReward;
        infoView.jobDesignData = jobData.JobDesignData;
        infoView.canBeCanceled = jobData.canBeCanceled;

        infoView.equipmentUsed = new List<string>(jobData.spawnAttachmentIdentifiers);
        if (!string.IsNullOrEmpty(jobData.spawnVehicleIdentifier))
        {
            infoView.equipmentUsed.Add(jobData.spawnVehicleIdentifier);
        }


        return infoView;
    }


    /// <summary>
    /// Design steps that need no handler are skipped by advancing currentStepIndex itself, so the
    /// saved index points at the step actually running. If no steps remain, the job completes.
    /// </summary>
    private void StartNextStep()
    {
        if (Steps == null || Steps.Count <= jobData.currentStepIndex)
        {
            Debug.LogWarning("The job could not start next step because there are any no more steps.");
            return;
        }

        JobStepDesignData nextStepData = null;
        for (int i = jobData.currentStepIndex; i < Steps.Count; i++)
        {
            if(Steps[jobData.currentStepIndex].NeedToCreateHandler)
            {
                nextStepData = Steps[jobData.currentStepIndex];
                break;
            }
            jobData.currentStepIndex++;
        }

        if(nextStepData == null)
        {
            JobDone();
            return;
        }

        currentStep = nextStepData.CreateHandler(this, jobData);
        currentStep.StartStep();
        ShowStepView();
    }

    public void ShowStepView()
    {
        if (jobsManager != null && currentStep != null && currentStep.ShowStepView)
        {
            JobStepViewData stepViewData = currentStep.GetStepViewData();
            if (stepViewData != null)
            {
                jobsManager.ShowStepView(this, stepViewData);
            }
        }
    }

    /// <summary>
    /// The achievements check runs only when its manager exists in the scene. JobsManager is told
    /// the job is done before cleanup.
    /// </summary>
    private void JobDone()
    {
        if (SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists)
        {
            SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance.CheckFinishLearningTheBasics(jobData.JobDesignData.identifier);
        }

        if (jobsManager != null)
        {
            jobsManager.HideStepView(this);
            JobEndViewData jobEndViewData = new JobEndViewData(jobData);
            jobsManager.JobDone(this, jobEndViewData);
        }

        backgroundRunningSteps.Clear();
        jobHandlerCleaner.CleanAll();

        HideJobWarningView();

        currentStep = null;
    }

    public void ShowJobWarningView(JobWarningData viewData)
    {
        jobsManager.ShowJobWarningView(viewData);
    }

    public void HideJobWarningView()
    {
        jobsManager.HideJobWarningView();
    }

    /// <summary>
    /// JobHandler is not a MonoBehaviour, so its owner must call this each frame; the current step
    /// updates before the background steps.
    /// </summary>
    public void Update()
    {
        if (currentStep != null)
        {
            currentStep.Update();
        }

        for (int i = 0; i < backgroundRunningSteps.Count; i++)
        {
            backgroundRunningSteps[i].Update();
        }
    }

    /// <summary>
    /// saveData receives the live jobData reference, not a copy; extraData comes from the current
    /// step.
    /// </summary>
    public void SaveJobData(ref JobContainerData saveData, ref float extraData)
    {
        extraData = currentStep.SaveExtraData();
        saveData = jobData;
    }

    private bool IsThereJobData { get { return jobData != null; } }


    public JobHandlerCleaner Cleaner { get { return jobHandlerCleaner; } }

    /// <summary>
    /// Null when the job has no design.
    /// </summary>
    private List<JobStepDesignData> Steps
    {
        get
        {
            if(!IsThereJobData)
            {
                return designSteps;
            }

            if(jobData.JobDesignData == null)
            {
                return null;
            }

            designSteps = jobData.JobDesignData.stepsList;
            return designSteps;
        }
    }

    /// <summary>
    /// False without job data or a design; otherwise the saved canBeCanceled flag.
    /// </summary>
    public bool JobCanBeCanceled
    {
        get
        {
            if (!IsThereJobData)
            {
                return false;
            }

            if (jobData.JobDesignData == null)
            {
                return false;
            }

            return jobData.canBeCanceled;
        }
    }

    public bool JobIsTutorial
    {
        get
        {
            if (!IsThereJobData)
            {
                return false;
            }

            if (jobData.JobDesignData == null)
            {
                return false;
            }

            return jobData.isTutorial;
        }
    }

    /// <summary>
    /// Without job data or a design, reads return null and writes are ignored.
    /// </summary>
    public string CurrentCareerJobIdentifier
    {
        get
        {
            if (!IsThereJobData) return null;

            if (jobData.JobDesignData == null) return null;

            return jobData.currentCareerJobIdentifier;
        }
        set
        {
            if (!IsThereJobData) return;

            if (jobData.JobDesignData == null) return;

            jobData.currentCareerJobIdentifier = value;
        }
    }

    private FarmOwnersManager FarmOwners
    {
        get { return SingleSceneSingleton<FarmOwnersManager>.Instance; }
    }
    private FarmGroupsManager FarmGroups
    {
        get { return SingleSceneSingleton<FarmGroupsManager>.Instance; }
    }
    private FarmlandManager FarmLands
    {
        get { return SingleSceneSingleton<FarmlandManager>.Instance; }
    }
}
