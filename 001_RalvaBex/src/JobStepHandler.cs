/*
 * Run-time base for one job step. It holds the job handler, the shared JobContainerData and three
 * flags fixed at construction. By default StartStep builds HUD view data when showStepView is set,
 * and GetStepViewData returns that data, or null before it is built. Subclasses override Update
 * for per-frame work and can carry one float through SaveExtraData and LoadExtraData.
 */
using System;
using UnityEngine;

public abstract class JobStepHandler{
    protected JobHandler jobHandler;
    protected JobContainerData jobData;

    bool showStepView;
    bool isBackgroundStep;
    bool isLoadSaveDataStep;

    protected JobStepViewDesignData viewDesignData;

    protected JobStepViewData viewData;

    /// <summary>
    /// The defaults give a foreground step with no view, no view design data and no save-data role.
    /// </summary>
    protected JobStepHandler(JobHandler jobHandler, JobContainerData jobData, bool showStepView = false, JobStepViewDesignData viewDesignData = null, bool isBackgroundStep = false, bool isLoadSaveDataStep = false){
        this.jobHandler = jobHandler;
        this.jobData = jobData;
        this.showStepView = showStepView;
        this.viewDesignData = viewDesignData;
        this.isBackgroundStep = isBackgroundStep;
        this.isLoadSaveDataStep = isLoadSaveDataStep;
    }

    #region VirtualMethods 

    /// <summary>
    /// Continue job from saving data
    /// </summary>
    public virtual void LoadExtraData(float data){
    }

    /// <summary>
    /// Save job data
    /// </summary>
    public virtual float SaveExtraData(){
        return 0;
    }

    public virtual void StartStep(){
        if (showStepView){
            SetupViewData();
        }
    }

    protected virtual void SetupViewData(){
        // Needs viewDesignData to be non-null. Every view field is either copied from it or set to
        // a fixed value: the description is shown, and there is no progress bar or timer.
        viewData = new JobStepViewData(jobData);

        viewData.titleCareerKey = viewDesignData.titleCareerKey;
        viewData.stepDescription = viewDesignData.descriptionKey;
        viewData.showStepDescription = true;
        viewData.updateStepDescription = false;
        viewData.descriptionMarkerType = viewDesignData.descriptionMarkerType;
        viewData.actions = viewDesignData.actions;
        viewData.showProgressBar = false;
        viewData.showTime = false;
    }

    public JobStepViewData GetStepViewData(){
        return viewData;
    }

    public virtual void LoadSaveSettings(){
    }

    public virtual void Update(){
    }

    #endregion

    #region --- Properties ---

    public bool ShowStepView{
        get { return showStepView; }
    }

    public bool IsBackgroundStep{
        get { return isBackgroundStep; }
    }

    public bool IsLoadSaveDataStep{
        get { return isLoadSaveDataStep; }
    }

    #endregion
}

[Serializable]
public class JobStepViewDesignData{
    public string titleCareerKey = string.Empty;
    public string descriptionKey = string.Empty;
    /// <summary>
    /// Default marker type used when a step asset leaves this field unchanged.
    /// </summary>
    public string descriptionMarkerType = "map_go_to_location";

    [RFSInput]
    public string[] actions = new string[]{};
}
