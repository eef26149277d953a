/*
 * Drives a farm's job board. Once the job, farm-owner and farm-group managers have loaded, it
 * builds a list of jobs to offer and shows that list when the board object is interacted with.
 * GetCurrentListToShow reads JobsManager state, whether the player owns land and
 * showCareerModeJobs, then picks one of three outcomes: a single career job, a random set of
 * normal jobs, or nothing. RefreshAvailableJobsList rebuilds availableJobs to match.
 * GetJobsBoardViewData turns that list into view data whose cell indexes match list positions, and
 * AcceptAvailableJob hands the chosen entry to JobsManager. CheckNeedToShowMapMakker switches the
 * board object and its map marker on or off after each change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JobBoardHandler : MonoBehaviour
{
    [SerializeField]
    private JobDesignCollection jobCollection;

    [SerializeField]
    private InteractableObject jobBoardInteractableObj;

    [SerializeField]
    private FarmGroup farmGroup;
    [SerializeField]
    private MapMarker mapMarker;

    [SerializeField]
    private bool showCareerModeJobs;

    /// <summary>
    /// Upper bound on normal jobs, read from settings and cached by GetMaxNumberOfAvailableJobs;
    /// null until the first read.
    /// </summary>
    private int? maxNumberOfJobsAvailable;

    private enum ShowListTypes
    {
        None,
        Normal,
        Career,
    }

    /// <summary>
    /// Jobs currently offered. A job's position here is the index its view cell carries and
    /// AcceptAvailableJob receives back. Normal refreshes keep entries that are still valid instead
    /// of rerolling them.
    /// </summary>
    private List<JobContainerData> availableJobs = new List<JobContainerData>();

    private IEnumerator Start()
    {
        // Every manager used below is awaited first, so the event subscriptions and the first
        // refresh never run against unloaded singletons or job data.
        yield return SingleSceneSingleton<JobsManager>.WaitForLoaded();
        yield return JobsManager.WaitDataIsLoaded();
        yield return SingleSceneSingleton<FarmOwnersManager>.WaitForLoaded();
        yield return SingleSceneSingleton<FarmGroupsManager>.WaitForLoaded();


        JobsManager.OnNewCurrentFarmJobEvent += CheckNeedToShowMapMakker;
        JobsManager.OnCurrentFarmJobEndedEvent += CheckNeedToShowMapMakker;
        JobsManager.OnCareerStepDone += CheckNeedToShowMapMakker;
        jobBoardInteractableObj.OnInteractingEvent += ShowJobBoard;

        RefreshAvailableJobsList();
    }

    public void ShowJobBoard()
    {
        // Nothing happens when the current state offers no list, for example while a job is
        // already active.
        bool hasNormalList = IsCurrentListToShow();
        if (!hasNormalList)
        {
            return;
        }

        // Rebuilding right before the GUI asks for view data keeps the cell indexes it shows
        // aligned with availableJobs.
        RefreshAvailableJobsList();

        SingleSceneSingleton<InGameGUIManager>.Instance.ShowJobsBoard(this);
    }

    public JobBoardViewData GetJobsBoardViewData()
    {
        JobBoardViewData jobBoardViewData = new JobBoardViewData();
        FarmOwner farmOwner = FarmOwners.GetFarmOwner(farmGroup.OwnerId);
        jobBoardViewData.farmerNameKey = farmOwner.FarmerNameKey;
        jobBoardViewData.farmerAvaterFile = farmOwner.IconFileName;
        jobBoardViewData.farmerReputation = farmOwner.Reputation;

        for (int i = 0; i < availableJobs.Count; i++)
        {
            JobBoardViewCellData cellData = CreateJobBoardViewCellData(i, availableJobs[i]);
            jobBoardViewData.jobs.Add(cellData);
        }

        return jobBoardViewData;
    }

    public void AcceptAvailableJob(int availableJobIndex)
    {
        // Indexes past the end of the list, such as a stale cell after the list shrank, are
        // ignored.
        if (availableJobIndex >= availableJobs.Count) return;
        JobsManager.AddCurrentJob(availableJobs[availableJobIndex]);
        // Accepting can change the JobsManager state that GetCurrentListToShow reads, so
        // visibility is re-evaluated.
        CheckNeedToShowMapMakker();
    }

    private void RefreshAvailableJobsList()
    {
        ShowListTypes showListTypes = GetCurrentListToShow();

        if (showListTypes == ShowListTypes.Career)
        {
            ShowCareerList();
        }
        else if (showListTypes == ShowListTypes.Normal)
        {
            ShowNormalList();
        }
        else
        {
            // With no list to show, only visibility is updated; availableJobs is left as it was.
            CheckNeedToShowMapMakker();
        }
    }

    private void ShowCareerList()
    {
        // The career list holds at most one job: the first design in CareerJobsList whose
        // identifier equals the current career identifier and that builds successfully. If a
        // matching design fails to build, later entries are still tried.
        string currentIdentifierr = JobsManager.GetCurrentCareerJobIdentifier();
        availableJobs.Clear();

        foreach (JobDesignData careerJobDesign in jobCollection.CareerJobsList)
        {
            if (careerJobDesign.identifier == currentIdentifierr)
            {
                JobContainerData containerData = CreateNewJobData(careerJobDesign, null);
                if (containerData == null) continue;
                availableJobs.Add(containerData);
                break;
            }
        }

        CheckNeedToShowMapMakker();
    }

    private void ShowNormalList()
    {
        // check current available jobs
        for (int i = 0; i < availableJobs.Count;)
        {
            FarmField containerDataTargetField = availableJobs[i].TargetField;
            if (containerDataTargetField != null)
            {
                FarmOwner farmOwner = SingleSceneSingleton<FarmOwnersManager>.Instance.GetFarmOwner(containerDataTargetField.OwnerId);
                if (farmOwner != null && farmOwner.IsPlayer)
                {
                    availableJobs.RemoveAt(i);
                    continue;
                }

                if (!containerDataTargetField.IsFieldCycleIsRunning())
                {
                    availableJobs.RemoveAt(i);
                    continue;
                }
            }

            if (CanPreformJob(availableJobs[i]))
            {
                ++i;
            }
            else
            {
                availableJobs.RemoveAt(i);
            }
        }

        // Slots still to fill; for example, a limit of 3 with 1 surviving job leaves 2. With 0
        // slots nothing new is generated.
        int availableJobLeft = GetMaxNumberOfAvailableJobs() - availableJobs.Count;
        if (availableJobLeft == 0)
        {
            CheckNeedToShowMapMakker();
            return;
        }

        // create new jobs
        List<JobContainerData> rendomJobs = new List<JobContainerData>();
        List<FarmField> fields = farmGroup.GetFarmFields();
        foreach (FarmField field in fields)
        {
            if (!field.IsFieldCycleIsRunning()) continue;

            if (CheckIfFieldJobAlreadyInAvailableJobsPool(field)) continue;

            foreach (JobDesignData jobDesignData in jobCollection.JobsList)
            {
                JobContainerData containerData = CreateNewJobData(jobDesignData, field);
                if (containerData != null)
                {
                    rendomJobs.Add(containerData);
                }
            }
        }

        // Random draws without replacement. A draw whose field already received a job during this
        // loop is discarded, but that iteration still counts toward availableJobLeft. So each
        // field gets at most one offer, and fewer jobs than the limit may be added.
        for (int i = 0; i < availableJobLeft && rendomJobs.Count != 0; i++)
        {
            int rendeFieldJobIndex = Random.Range(0, rendomJobs.Count);
            if (CheckIfFieldJobAlreadyInAvailableJobsPool(rendomJobs[rendeFieldJobIndex].TargetField))
            {
                rendomJobs.RemoveAt(rendeFieldJobIndex);
                continue;
            }
            availableJobs.Add(rendomJobs[rendeFieldJobIndex]);
            rendomJobs.RemoveAt(rendeFieldJobIndex);
        }


        CheckNeedToShowMapMakker();
    }

    /// <summary>
    /// Builds a job for the design, bound to this farm group, its owner and farmField (null for
    /// career jobs). Returns null if CanPreformJob rejects the job, or if any step's SetupJobData
    /// reports it cannot execute. In that case the failing step's error line is logged, with the
    /// field identifier when there is one.
    /// </summary>
    private JobContainerData CreateNewJobData(JobDesignData jobDesignData, FarmField farmField)
    {
        JobContainerData newJobData = new JobContainerData();
        newJobData.JobDesignData = jobDesignData;
        newJobData.FarmGroup = farmGroup;
        newJobData.TargetField = farmField;
        newJobData.farmerKey = farmGroup.OwnerId;

        if (!CanPreformJob(newJobData)) return null;

        JobStepDesignReturnHandler returnHandler = null;
        for (int i = 0; i < jobDesignData.stepsList.Count; i++)
        {
            returnHandler = jobDesignData.stepsList[i].SetupJobData(newJobData);

            if (!returnHandler.CanExecute)
            {
                if (newJobData.TargetField == null)
                {
                    returnHandler.ThrowDebugErrorLine(newJobData.JobDesignData, null);
                }
                else
                {
                    returnHandler.ThrowDebugErrorLine(newJobData.JobDesignData, newJobData.TargetField.fieldIdentifier);
                }
                return null;
            }
        }

        return newJobData;
    }

    /// <summary>
    /// True only when the job, its design, every step and every step's check result are non-null,
    /// and every step reports CanExecute; an empty step list passes. The first failing step is
    /// logged and ends the check.
    /// </summary>
    private bool CanPreformJob(JobContainerData jobData)
    {
        if (jobData == null) return false;
        if (jobData.JobDesignData == null) return false;

        JobStepDesignReturnHandler returnHandler = null;
        // check if field have all the info needed
        for (int i = 0; i < jobData.JobDesignData.stepsList.Count; i++)
        {
            if (jobData.JobDesignData.stepsList[i] == null) return false;

            returnHandler = jobData.JobDesignData.stepsList[i].CanExecuteStep(jobData);
            if (returnHandler == null)
            {
                return false;
            }
            if (!returnHandler.CanExecute)
            {
                if (jobData.TargetField == null)
                {
                    returnHandler.ThrowDebugErrorLine(jobData.JobDesignData, null);
                }
                else
                {
                    returnHandler.ThrowDebugErrorLine(jobData.JobDesignData, jobData.TargetField.fieldIdentifier);
                }
                return false;
            }
        }


        return true;
    }

    /// <summary>
    /// The subtitle comes from the target field's info when there is a field, and from the design
    /// otherwise. Equipment icons list the spawn vehicle first, then the attachments.
    /// </summary>
    private JobBoardViewCellData CreateJobBoardViewCellData(int jobIndex, JobContainerData jobData)
    {
        JobBoardViewCellData cellData = new JobBoardViewCellData();
        cellData.jobIndex = jobIndex;
        cellData.titleKey = jobData.JobDesignData.titleKey;
        cellData.descriptionKey = jobData.JobDesignData.descriptionKey;
        cellData.targetJobTime = jobData.targetJobTime;
        cellData.moneyReward = jobData.moneyReward;
        cellData.bonusMoneyReward = jobData.bonusMoneyReward;
        cellData.rewardBonus = jobData.rewardBonus;

        if (jobData.TargetField != null)
        {
            cellData.subTitleKey = jobData.TargetField.FieldInfoString();
        }
        else
        {
            cellData.subTitleKey = jobData.JobDesignData.subTitleKey;
        }

        if (!string.IsNullOrEmpty(jobData.spawnVehicleIdentifier))
        {
            cellData.presentedEquipmentIconsNames.Add(jobData.spawnVehicleIdentifier);
        }
        if (jobData.spawnAttachmentIdentifiers != null)
        {
            cellData.presentedEquipmentIconsNames.AddRange(jobData.spawnAttachmentIdentifiers);
        }

        return cellData;
    }

    /// <summary>
    /// Compares by reference, so passing null matches any job that has no target field.
    /// </summary>
    private bool CheckIfFieldJobAlreadyInAvailableJobsPool(FarmField field)
    {
        foreach (JobContainerData availableJob in availableJobs)
        {
            if (availableJob.TargetField == field)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the jobs_showed_max setting on the first call and caches it; if that setting is
    /// missing, the limit is 3.
    /// </summary>
    private int GetMaxNumberOfAvailableJobs()
    {
        if (maxNumberOfJobsAvailable == null)
        {
            DataSettings jobsShowedMaxSetting = DataSheet.SettingsModel.GetById("jobs_showed_max");
            if (jobsShowedMaxSetting == null)
            {
                maxNumberOfJobsAvailable = 3;
            }
            else
            {
                maxNumberOfJobsAvailable = jobsShowedMaxSetting.GetIntValue();
            }
        }

        if (maxNumberOfJobsAvailable == null) return 3;

        return maxNumberOfJobsAvailable.Value;
    }

    private FarmOwnersManager FarmOwners
    {
        get { return SingleSceneSingleton<FarmOwnersManager>.Instance; }
    }
    private FarmGroupsManager FarmGroups
    {
        get { return SingleSceneSingleton<FarmGroupsManager>.Instance; }
    }

    /// <summary>
    /// Visibility follows the list type, not the job count. The board and marker stay active
    /// whenever the list type is not None, even if availableJobs is empty.
    /// </summary>
    private void CheckNeedToShowMapMakker()
    {
        bool hasAnyJobs = IsCurrentListToShow();
        jobBoardInteractableObj.gameObject.SetActive(hasAnyJobs);
        mapMarker.gameObject.SetActive(hasAnyJobs);
    }

    private bool IsCurrentListToShow()
    {
        ShowListTypes listToShow = GetCurrentListToShow();
        return listToShow != ShowListTypes.None;
    }

    /// <summary>
    /// An active current job always yields None. With showCareerModeJobs set, the result is Career
    /// when the player owns no farm and an active career job has an identifier. It is Normal when
    /// the career job is active without an identifier, and None otherwise. With the flag clear, the
    /// result is Normal unless an active career job has an identifier, which yields None.
    /// </summary>
    private ShowListTypes GetCurrentListToShow()
    {
        if (JobsManager.IsCurrentJobActive)
        {
            return ShowListTypes.None;
        }

        string currentCareerJobIdentifier = JobsManager.GetCurrentCareerJobIdentifier();
        bool hasCareerJobAvailable = !string.IsNullOrEmpty(currentCareerJobIdentifier);
        bool playerHaveFarmLand = FarmGroups.DoesPlayerOwnAFarm();

        if (showCareerModeJobs)
        {
            if (!playerHaveFarmLand)
            {
                if (JobsManager.IsCareerJobActive && hasCareerJobAvailable)
                {
                    return ShowListTypes.Career;
                }
                else if (JobsManager.IsCareerJobActive)
                {
                    return ShowListTypes.Normal;
                }
            }
        }
        else
        {
            if (!JobsManager.IsCareerJobActive)
            {
                return ShowListTypes.Normal;
            }
            else if (!hasCareerJobAvailable)
            {
                return ShowListTypes.Normal;
            }
        }

        return ShowListTypes.None;
    }

    private JobsManager JobsManager
    {
        get { return SingleSceneSingleton<JobsManager>.Instance; }
    }
}
