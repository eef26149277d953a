/*
 * Scene singleton that runs up to two jobs at once: a current farm job and a career job, each
 * wrapped in a JobHandler. Awake registers with the SceneInitializer and the save data handler.
 * Start waits for the other managers and for saved data, and only then reports completion;
 * meanwhile OnDataLoaded rebuilds saved jobs and resumes them once the GUI has initialized. Update
 * ticks both jobs, and the handlers report back through JobDone, JobFailed and the view methods.
 * This class turns those calls into HUD events and into GUI and save actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Save record for both job slots, rebuilt by OnWillSaveData. Each flag says whether its slot held
/// a job, and each float is the extra data saved with that job.
/// </summary>
[Serializable]
public class JobSaveData{
    public bool savedCurrentJobData;
    public JobContainerData currentJobData;
    public float currentJobExtraData;

    public bool savedCareerJobData;
    public JobContainerData careerJobData;
    public float careerJobExtraData;
}

public class JobsManager : SingleSceneSingleton<JobsManager>{
    /// <summary>
    /// Holds the career and tutorial job designs and looks up saved job designs by identifier.
    /// </summary>
    public JobDesignCollection jobDesignCollection; 

    [SerializeField]
    private SceneInitializer sceneInitializer;

    private JobHandler currentFarmJob;
    private JobHandler careerFarmJob;

    private JSONSaveGameDataHandler<JobSaveData> dataHandler;
    /// <summary>
    /// The last warning shown, kept so that a late HUD can fetch it through RequestJobWarningData.
    /// </summary>
    private JobWarningData showingWarningViewData;

    #region --- Events ---

    public event NewHUDJobStepEventHandler OnNewHUDJobStepEvent;

    public event DestroyHUDJobStepEventHandler OnDestroyHUDJobStepEvent;

    public event ShowJobWarnigEventHandler OnShowJobWarningEvent;

    public event HideJobWarnigEventHandler OnHideJobWarningEvent;

    public event Action OnNewCareerFarmJobEvent;

    public event Action OnCareerFarmJobEndedEvent;

    public event Action OnNewCurrentFarmJobEvent;

    public event Action OnCurrentFarmJobEndedEvent;

    public event Action OnCareerStepDone;
    
    public delegate void NewHUDJobStepEventHandler(int jobIndex, JobStepViewData viewData);

    public delegate void DestroyHUDJobStepEventHandler(int jobIndex);

    public delegate void ShowJobWarnigEventHandler(JobWarningData viewData);

    public delegate void HideJobWarnigEventHandler();
    #endregion

    #region --- Init ---

    protected override void Awake(){
        SetInstance(this);
        // Registers this manager as pending; Start calls Complete only after saved data has
        // loaded, so scene start-up waits for both.
        sceneInitializer.WaitForCompletion(name);
        dataHandler = new JSONSaveGameDataHandler<JobSaveData>(SaveGameDataTypes.JobsManagerData, "JobsManagerData");
        dataHandler.OnDataLoaded += OnDataLoaded;
        dataHandler.OnWillSaveData += OnWillSaveData;
    }

    protected override void OnDestroy(){
        if (dataHandler != null){
            dataHandler.RemoveDataHandler();
        }

        base.OnDestroy();
    }



    private IEnumerator Start(){
        yield return FarmlandManager.WaitForLoaded();
        yield return FarmGroupsManager.WaitForLoaded();
        yield return FarmOwnersManager.WaitForLoaded();
        yield return TimeManager.WaitForLoaded();
        yield return EquipmentManager.WaitForLoaded();
        yield return PlayerGroupManager.WaitForLoaded();

        // The save handler is added only after the six awaited managers have loaded.
        dataHandler.AddDataHandler();

        yield return dataHandler.WaitDataIsLoaded();

        sceneInitializer.Complete(name);
    }

    #endregion

    #region --- Properties ---

    public bool IsCurrentJobActive{
        get{
            return currentFarmJob != null;
        }
    }

    public bool IsCareerJobActive{
        get{
            return careerFarmJob != null;
        }
    }

    private InGameGUIManager InGameGUIManager{
        get { return InGameGUIManager.Instance; }
    }

    private SaveGameDataManager SaveGameManager{
        get { return SaveGameDataManager.Instance; }
    }

    #endregion

    #region Methods (public)

    public bool IsCurrentJobTutorial(){
        if (currentFarmJob != null && currentFarmJob.JobIsTutorial){
            return true;
        }

        return false;
    }


    public JobHandler GetCurrentFarmJob(){
        return currentFarmJob;
    }

    /// <summary>
    /// Get the display data of the current job
    /// </summary>
    public JobLogViewData GetJobInformation(){
        // With no current job, an empty view data object is returned rather than null, unlike
        // GetCurrentCareerStepViewData.
        if (currentFarmJob != null){
            return currentFarmJob.GetJobInformation();
        }

        return new JobLogViewData();
    }

    public JobLogViewData GetCareerJobInformation(){
        if (careerFarmJob != null){
            return careerFarmJob.GetJobInformation();
        }

        return new JobLogViewData();
    }

    public JobStepViewData GetCurrentCareerStepViewData(){
        if (careerFarmJob != null){
            return careerFarmJob.GetCurrentStepViewData();
        }

        return null;
    }


    /// <summary>
    /// Add current job (used by the fieldJob Marker)
    /// </summary>
    /// <param name="jobData"></param>
    public void AddCurrentJob(JobContainerData jobData){
        // Only one current job can run at a time; a second request is logged and dropped.
        if (currentFarmJob != null){
            Debug.LogError("There is already a current job set.", this);
            return;
        }

        // The handler is stored before StartJob, so any call back into this manager during start
        // already matches currentFarmJob.
        currentFarmJob = new JobHandler(this, jobData);
        currentFarmJob.StartJob();

        if (OnNewCurrentFarmJobEvent != null){
            OnNewCurrentFarmJobEvent();
        }
    }

    public void StartCareerJob(){
        if (careerFarmJob != null){
            Debug.LogError("There is already a career job set.", this);
            return;
        }

        if (jobDesignCollection == null || jobDesignCollection.CareerJob == null){
            return;
        }

        JobContainerData jobData = CreateJobData(jobDesignCollection.CareerJob, null);
        if (jobData == null){
            return;
        }

        careerFarmJob = new JobHandler(this, jobData);
        // Subscribed before StartJob, so step completions during start are passed on as
        // OnCareerStepDone.
        careerFarmJob.OnStepDone += Career_OnStepDone;
        careerFarmJob.StartJob();

        if (OnNewCareerFarmJobEvent != null){
            OnNewCareerFarmJobEvent();
        }
    }

    public void StartTutorialJob(){
        // Unlike AddCurrentJob, an occupied slot is skipped without logging.
        if (currentFarmJob != null){
            return;
        }

        if (jobDesignCollection == null || jobDesignCollection.TutorialJob == null){
            return;
        }

        JobContainerData jobData = CreateJobData(jobDesignCollection.TutorialJob, null);
        if (jobData == null){
            return;
        }

        // Marked as a tutorial before AddCurrentJob, so JobFailed can restart it when it fails.
        jobData.isTutorial = true;

        if (jobData != null){
            AddCurrentJob(jobData);
        }
    }

    public bool IsIdentifierTutorialJob(string identifier){
        if (jobDesignCollection == null || jobDesignCollection.TutorialJob == null){
            return false;
        }

        // Matches only the tutorial design's identifier; a missing collection or tutorial gives
        // false.
        if (jobDesignCollection.TutorialJob.identifier != identifier){
            return false;
        }

        return true;
    }

    /// <summary>
    /// Cancel the current known job
    /// </summary>
    public void CancelCurrentJob(){
        CancelCurrentJob(false);
    }

    /// <summary>
    /// Cancels the current job
    /// </summary>
    /// <param name="overRideJobCanBeCanceled">Cancels the job even if it shouldn't be canceled</param>
    private void CancelCurrentJob(bool overRideJobCanBeCanceled){
        // A job whose JobCanBeCanceled is false is kept unless the override is passed, as
        // JumpToCareerStep does.
        if (currentFarmJob == null){
            return;
        }


        if (!currentFarmJob.JobCanBeCanceled && !overRideJobCanBeCanceled){
            return;
        }


        currentFarmJob.CancelJob();

        currentFarmJob = null;

        if (OnCurrentFarmJobEndedEvent != null){
            OnCurrentFarmJobEndedEvent();
        }
    }

    public void JobDone(JobHandler job, JobEndViewData jobEndViewData){
        // The handler is compared with both slots, so the same method ends either kind of job.
        if (currentFarmJob == job){
            if (InGameGUIManager != null){
                InGameGUIManager.ShowJobComplete(jobEndViewData);
            }

            // Completion is reported with the job's farm owner id before the slot is cleared.
            ZENTAVIOAchievementsManager.Instance.JobCompleted(currentFarmJob.GetFarmOwnerId());

            currentFarmJob = null;

            if (OnCurrentFarmJobEndedEvent != null){
                OnCurrentFarmJobEndedEvent();
            }
        }

        if (careerFarmJob == job){
            careerFarmJob = null;

            if (OnCareerFarmJobEndedEvent != null){
                OnCareerFarmJobEndedEvent();
            }
            // The game is saved after the career slot is emptied, so the save records no career
            // job.
            SaveGameManager.SaveData(null);
        }
    }

    public void JobFailed(JobHandler job, JobEndViewData jobEndViewData){
        if (currentFarmJob == job){
            if (InGameGUIManager != null){
                InGameGUIManager.ShowJobFailed(jobEndViewData);
            }

            currentFarmJob = null;

            if (OnCurrentFarmJobEndedEvent != null){
                OnCurrentFarmJobEndedEvent();
            }
            // A failed tutorial starts a new tutorial job; the slot was cleared above, so
            // StartTutorialJob is not blocked by the old job.
            if (job.JobIsTutorial){
                StartTutorialJob();
            }
        }

        if (careerFarmJob == job){
            careerFarmJob = null;
            Debug.LogError("The career mode should not fail!");
            if (OnCareerFarmJobEndedEvent != null){
                OnCareerFarmJobEndedEvent();
            }
        }
    }


    public void ShowStepView(JobHandler job, JobStepViewData viewData){
        if (currentFarmJob == job){
            if (OnNewHUDJobStepEvent != null){
                // The HUD uses index 0 for the current job; career steps do not reach these two
                // events.
                OnNewHUDJobStepEvent(0, viewData);
            }
        }
    }

    public void HideStepView(JobHandler job){
        if (currentFarmJob == job){
            if (OnDestroyHUDJobStepEvent != null){
                OnDestroyHUDJobStepEvent(0);
            }
        }
    }

    /// <summary>
    /// Ask the JobManager to show the JobStepViewData
    /// </summary>
    public void RequestStepViewData(){
        if (currentFarmJob != null){
            currentFarmJob.ShowStepView();
        }
    }

    public void ShowJobWarningView(JobWarningData viewData){
        // Stored even when there are no listeners, so RequestJobWarningData can return it later;
        // HideJobWarningView clears it.
        showingWarningViewData = viewData;

        if (OnShowJobWarningEvent != null) {
            OnShowJobWarningEvent(viewData);
        }
    }

    public void HideJobWarningView(){
        showingWarningViewData = null;

        if (OnHideJobWarningEvent != null) {
            OnHideJobWarningEvent();
        }
    }

    /// <summary>
    /// Returns null if nothing is shown.
    /// </summary>
    public JobWarningData RequestJobWarningData(){
        return showingWarningViewData;
    }


    public void JumpToCareerStep(int index){
        if (careerFarmJob == null){
            return;
        }

        // Any current job is cancelled even if it forbids cancelling, and the career job
        // identifier is cleared before the jump.
        CancelCurrentJob(true);
        SetCurrentCareerJobIdentifier(null);
        careerFarmJob.JumpToStepIndex(index);
    }

    public string GetCurrentCareerJobIdentifier(){
        // Returns null both when no career job runs and when its identifier has been cleared.
        if (careerFarmJob == null){
            return null;
        }

        return careerFarmJob.CurrentCareerJobIdentifier;
    }

    public void SetCurrentCareerJobIdentifier(string jobIdentifier){
        if (careerFarmJob == null){
            return;
        }

        careerFarmJob.CurrentCareerJobIdentifier = jobIdentifier;
    }

    #endregion

    #region --- Private Methods ---

    #region --- Update: ---

    /// <summary>
    /// On each frame the current job updates before the career job, and only occupied slots are
    /// ticked.
    /// </summary>
    private void Update(){
        if (currentFarmJob != null){
            currentFarmJob.Update();
        }

        if (careerFarmJob != null){
            careerFarmJob.Update();
        }
    }

    #endregion

    #region --- Save data handling ---

    private void OnDataLoaded(){
        // A saved current job resumes only if its design is still found by identifier; otherwise
        // the slot stays empty.
        if (dataHandler.Data.savedCurrentJobData && dataHandler.Data.currentJobData != null){
            JobDesignData designData = jobDesignCollection.GetJobDesignData(dataHandler.Data.currentJobData.JobDesignDataIdentifier);

            if (designData != null){
                // The handler fills the slot at once, but ResumeJobFromSaveData runs only after
                // the GUI wait.
                currentFarmJob = new JobHandler(this, dataHandler.Data.currentJobData);
                StartCoroutine(ResumeJobFromSave(currentFarmJob, designData, dataHandler.Data.currentJobExtraData));
            }
        }

        if (dataHandler.Data.savedCareerJobData && dataHandler.Data.careerJobData != null){
            careerFarmJob = new JobHandler(this, dataHandler.Data.careerJobData);
            careerFarmJob.OnStepDone += Career_OnStepDone;
            // The career job always resumes with the collection's career design rather than one
            // looked up by identifier.
            StartCoroutine(ResumeJobFromSave(careerFarmJob, jobDesignCollection.CareerJob, dataHandler.Data.careerJobExtraData));
        }
    }

    private IEnumerator ResumeJobFromSave(JobHandler job, JobDesignData designData, float extraData){
        yield return InGameGUIManager.WaitForLoaded();
        // Waits for the GUI manager to load and then to initialize before the job is resumed.
        while (!InGameGUIManager.Instance.IsInitialized){
            yield return null;
        }

        job.ResumeJobFromSaveData(designData, extraData);
    }

    private void OnWillSaveData(){
        // A new record is built on every save, so a slot that is empty now never keeps data from
        // an earlier save.
        dataHandler.Data = new JobSaveData();
        if (currentFarmJob != null){
            dataHandler.Data.savedCurrentJobData = true;
            currentFarmJob.SaveJobData(ref dataHandler.Data.currentJobData, ref dataHandler.Data.currentJobExtraData);
        }
        else{
            dataHandler.Data.savedCurrentJobData = false;
            dataHandler.Data.currentJobData = null;
        }

        if (careerFarmJob != null){
            dataHandler.Data.savedCareerJobData = true;
            careerFarmJob.SaveJobData(ref dataHandler.Data.careerJobData, ref dataHandler.Data.careerJobExtraData);
        }
        else{
            dataHandler.Data.savedCareerJobData = false;
            dataHandler.Data.careerJobData = null;
        }
    }

    #endregion

    #region --- Job data object ---

    /// <summary>
    /// Creates a JobContainerData instance and runs the check and setup of every design step on it.
    /// </summary>
    private JobContainerData CreateJobData(JobDesignData jobDesignData, FarmGroup farmGroup, FarmField field = null){

        JobContainerData newData = new JobContainerData();
        newData.JobDesignData = jobDesignData;
        newData.FarmGroup = farmGroup;
        newData.TargetField = field;

        if (farmGroup != null){
            // Only jobs with a farm group get a farmer key; the career and tutorial jobs pass
            // null.
            newData.farmerKey = farmGroup.OwnerId;
        }

        JobStepDesignReturnHandler canExecuteHandler = null;
        // Every step's CanExecuteStep runs before any SetupJobData, and all of them work on the
        // same newData.
        for (int i = 0; i < jobDesignData.stepsList.Count; i++){
            canExecuteHandler = jobDesignData.stepsList[i].CanExecuteStep(newData);
        }

        JobStepDesignReturnHandler setupHandler = null;
        for (int i = 0; i < jobDesignData.stepsList.Count; i++){
            setupHandler = jobDesignData.stepsList[i].SetupJobData(newData);
        }

        return newData;
    }

    #endregion

    #endregion

    void Career_OnStepDone(){
        if (OnCareerStepDone != null){
            OnCareerStepDone();
        }
    }


    /// <summary>
    /// Lets other code wait until the jobs save data has loaded.
    /// </summary>
    public IEnumerator WaitDataIsLoaded(){
        if (dataHandler == null){
            yield return null;
        }

        yield return dataHandler.WaitDataIsLoaded();
    }
}
