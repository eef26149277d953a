/*
 * Tracks progress toward platform achievements and submits them through the PSI service.
 * AchievementData holds counters saved as JSON with each save game: field work seconds, completed
 * jobs and the farm owners served. Each check and event method returns early unless PSI is up, a
 * main player id exists and the managers it reads are present. It then calls
 * CompleteBooleanAchievement for each threshold reached and logs the result. Field work time grows
 * every frame while the player works a field in a vehicle, and its submission runs at most once
 * per minute.
 */
using System.Collections;
using System.Collections.Generic;
using ZENTAVIO;
using UnityEngine;

[System.Serializable]
public class AchievementData 
{
    /// <summary>
    /// Real seconds spent working fields, added up by UpdateFieldWorkTime.
    /// </summary>
    public float FieldWorkTimeInSeconds;
    public int jobsCompleted;
    /// <summary>
    /// Farm owner ids with at least one completed job; each id is added once.
    /// </summary>
    public List<string> jobsFarmOwnerCompleted = new List<string>();
}

public class ZENTAVIOAchievementsManager : SingleSceneSingleton<ZENTAVIOAchievementsManager>
{
    [SerializeField]
    private SceneInitializer sceneInitializer;

    
    private JSONSaveGameDataHandler<AchievementData> dataHandler;

    /// <summary>
    /// Time.unscaledTime of the last submission check. Starting at 0 lets the first check pass once
    /// a minute of real time has run.
    /// </summary>
    private float fieldWorkTimeAchievementRaisedTimestamp = 0f;
    private float C_fieldWorkTimeAchievementRaiseCooldown = 60f;

    protected override void Awake()
    {
        SetInstance(this);

        // The initializer is optional here; without one, nothing waits on this object.
        if (sceneInitializer != null)
        {
            sceneInitializer.WaitForCompletion(this.name);
        }
    }

    
    private IEnumerator Start()
    {
        // Created in Start, so dataHandler is null until then, which is why Update and OnDestroy
        // check for null.
        dataHandler = new JSONSaveGameDataHandler<AchievementData>(SaveGameDataTypes.AchievementData, "AchievementData");
        dataHandler.AddDataHandler();
        yield return dataHandler.WaitDataIsLoaded();

        if (sceneInitializer != null)
        {
            sceneInitializer.Complete(this.name);
        }
    }


    protected override void OnDestroy()
    {
        if (dataHandler != null)
        {
            dataHandler.RemoveDataHandler();
        }

        base.OnDestroy();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateFieldWorkTime();
    }

    #region achievmenets

    public void CheckPayOffDebtInCareer()
    {
        if (!IsPSIReady)
        {
            return;
        }

        if (!JobsManager.Exists)
        {
            return;
        }

        if (!JobsManager.Instance.IsCareerJobActive)
        {
            return;
        }

        // Counts only while the active career step's title key matches this one mission.
        if (JobsManager.Instance.GetCurrentCareerStepViewData().titleCareerKey != "career_mission_8_title")
        {
            return;
        }

        if (!PlayerEconomyManager.Exists)
        {
            return;
        }

        // A loan of 0 or less counts as paid off.
        if (PlayerEconomyManager.Instance.GetPlayersLoan > 0)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "debt_paid_off_career"), "debt_paid_off_career");
    }

    public void CheckBuyFarmInCareer()
    {
        if (!IsPSIReady)
        {
            return;
        }

        if (!JobsManager.Exists)
        {
            return;
        }

        if (!JobsManager.Instance.IsCareerJobActive)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "purchase_farm_career"), "purchase_farm_career");
    }

    public void CheckFinishLearningTheBasics(string jobFinishedIdentifier)
    {
        if (!IsPSIReady)
        {
            return;
        }

        if (!JobsManager.Exists)
        {
            return;
        }

        // Only tutorial job identifiers complete learn_basics.
        if (!JobsManager.Instance.IsIdentifierTutorialJob(jobFinishedIdentifier))
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "learn_basics"), "learn_basics");
    }

    public void CheckEquipmentAchievements()
    {
        if (!IsPSIReady)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        //Com Sanity Check
        if (!EquipmentManager.Exists)
        {
            return;
        }

        // Rented vehicles and attachments don't count toward ownership.
        List<PlayerVehicle> playerVehicles = EquipmentManager.Instance.GetPlayerOwnedVehicles();
        for (int i = 0; i < playerVehicles.Count; i++)
        {
            if (playerVehicles[i].PlayerVehicleData.isRented)
            {
                // i-- keeps the index on the element that shifts into the removed slot, so no
                // element is skipped.
                playerVehicles.RemoveAt(i--);
            }
        }

        List<VehicleAttachment> playerAttachments = EquipmentManager.Instance.GetPlayerOwnedAttachments();
        for (int i = 0; i < playerAttachments.Count; i++)
        {
            if (playerAttachments[i].playerAttachmentData.isRented)
            {
                playerAttachments.RemoveAt(i--);
            }
        }

        // The thresholds are checked independently, so one call can submit several achievements.
        // Example: 6 vehicles and 14 attachments submit all three.
        if (playerVehicles.Count >= 5)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "own_vehicles_1"), "own_vehicles_1");
        }

        if (playerAttachments.Count >= 5)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "own_attachments_1"), "own_attachments_1");
        }

        if (playerVehicles.Count + playerAttachments.Count >= 20)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "own_equipment_1"), "own_equipment_1");
        }

        if (playerVehicles.Count >= 19 && playerAttachments.Count >=21)
        {
            for (int i = 0; i < playerVehicles.Count; i++)
            {
                PlayerVehicle vehicle = playerVehicles[i];

                for (int j = 0; j < playerVehicles.Count; j++)
                {
                    if (vehicle != playerVehicles[j] && vehicle.typeIdentifier == playerVehicles[j].typeIdentifier)
                    {
                        playerVehicles.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }

            for (int i = 0; i < playerAttachments.Count; i++)
            {
                VehicleAttachment attachment = playerAttachments[i];

                for (int j = 0; j < playerAttachments.Count; j++)
                {
                    if (attachment != playerAttachments[j] && attachment.AttachmentIdentifier == playerAttachments[j].AttachmentIdentifier)
                    {
                        playerAttachments.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
        }
    }

    public void CheckFieldAchievements()
    {
        if (!IsPSIReady)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        if (!FarmGroupsManager.Exists)
        {
            return;
        }

        FarmGroup playerFarmGroup = FarmGroupsManager.Instance.GetPlayerFarmGroup();
        if (playerFarmGroup == null)
        {
            return;
        }

        List<FarmField> playerOwnedFields = playerFarmGroup.GetFarmFields();
        // 10 fields submit own_fields_1, and 19 or more also submit own_all_fields_countryside.
        if (playerOwnedFields.Count >= 10)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "own_fields_1"), "own_fields_1");
        }

        int numberOfFieldsInCountryside = 19;
        if (playerOwnedFields.Count >= numberOfFieldsInCountryside)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "own_all_fields_countryside"), "own_all_fields_countryside");
        }
    }

    public void CheckMoneyAchievements()
    {
        if (!IsPSIReady)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        if (!PlayerEconomyManager.Exists || PlayerEconomyManager.Instance.data == null)
        {
            return;
        }

        int currentMoney = PlayerEconomyManager.Instance.data.GetMoneyAmount();
        // Both money thresholds can submit in the same call; 1,000,000 or more submits both.
        if(currentMoney >= 500000)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "own_money_1"), "own_money_1");
        }

        if(currentMoney >= 1000000)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "own_money_2"), "own_money_2");
        }
    }

    #endregion

    #region Steam Stats Events

    public void OnMoneyEarned(int earnedMoney, PlayerTransactionType expenseType)
    {
        if (!IsPSIReady)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }
    }

    public void UpdateFieldWorkTime()
    {        
        if (dataHandler == null || !dataHandler.IsDataLoaded)
        {
            return;
        }

        if (!FarmlandManager.Exists || !PlayerGroupManager.Exists)
        {
            return;
        }

        FarmField farmField = FarmlandManager.Instance.GetCurrentPlayerStandingOnFarmField();
        if (farmField == null)
        {          
            return;
        }
        
        if (PlayerGroupManager.PlayerGroup == null)
        {
            return;
        }

        // PlayerVehicle is read only when the player is in a vehicle, thanks to short-circuit
        // evaluation.
        if (!PlayerGroupManager.PlayerGroup.IsPlayerInVehicle || !PlayerGroupManager.PlayerGroup.PlayerVehicle.IsInWorkMode())
        {
            return;
        }

        // Unscaled time, so Time.timeScale does not affect the count. Time keeps accumulating
        // during the cooldown; only submission is throttled.
        dataHandler.Data.FieldWorkTimeInSeconds += Time.unscaledDeltaTime;

        // Example: a submission check at 100 s of real time allows the next one at 160 s.
        if (Time.unscaledTime < fieldWorkTimeAchievementRaisedTimestamp + C_fieldWorkTimeAchievementRaiseCooldown)
        {
            return;
        }

        if (!IsPSIReady)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        float deltaTime = Time.unscaledTime - fieldWorkTimeAchievementRaisedTimestamp;
        // The cooldown restarts only once PSI and a player id are available.
        fieldWorkTimeAchievementRaisedTimestamp = Time.unscaledTime;
        // 18000 seconds is five hours of field work.
        if (dataHandler.Data.FieldWorkTimeInSeconds >= 18000)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "work_fields_time_1"), "work_fields_time_1");
        }
    }

    public void SetJobCompletedTo99()
    {
        if (!IsPSIReady)
        {
            return;
        }

        if (dataHandler == null || dataHandler.Data == null)
        {
            return;
        }

        // Overwrites the saved count, so the next JobCompleted raises it to 100 and submits both
        // job achievements.
        dataHandler.Data.jobsCompleted = 99;
    }

    public void SetJobCompletedFarmOwnerIdsList()
    {
        if (!IsPSIReady)
        {
            return;
        }

        if (dataHandler == null || dataHandler.Data == null)
        {
            return;
        }

        // Replaces the served-owner list with four fixed ids, dropping any others already
        // recorded.
        dataHandler.Data.jobsFarmOwnerCompleted = new List<string> { "Owner_1", "Owner_2", "Owner_3", "Owner_5" };
    }

    public void JobCompleted(string farmOwnerId)
    {
        if (!IsPSIReady)
        {
            return;
        }

        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        if (dataHandler == null || dataHandler.Data == null)
        {            
            return;
        }

        // The count rises only when PSI and a player id are available, so jobs finished without
        // them are not recorded.
        dataHandler.Data.jobsCompleted++;

        // Once the count is past a threshold, every further job submits that achievement again.
        if (dataHandler.Data.jobsCompleted >= 50)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "complete_jobs_2"), "complete_jobs_2");
        }

        if (dataHandler.Data.jobsCompleted >= 100)
        {
            LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "complete_jobs_1"), "complete_jobs_1");
        }

        CheckDoneOneJobForAllFarmOnwersInCounterySide(playerId, farmOwnerId);
    }

    /// <summary>
    /// Records farmOwnerId the first time one of that owner's jobs completes, and submits the
    /// achievement once the list covers every NPC owner id. Already-recorded ids return early, so
    /// the full check runs only when a new owner is added. Example: with owners A, B and C and with
    /// A and B recorded, a job for C adds C and submits.
    /// </summary>
    void CheckDoneOneJobForAllFarmOnwersInCounterySide(string playerId, string farmOwnerId)
    {
        if (farmOwnerId == null)
        {
            return;
        }

        if (!RFSSceneUtil.IsInGame())
        {
            return;
        }

        if (!FarmOwnersManager.Exists)
        {
            return;
        }

        FarmOwner farmOwner = FarmOwners.GetFarmOwner(farmOwnerId);
        if (farmOwner == null)
        {
            return;
        }

        if (dataHandler.Data.jobsFarmOwnerCompleted.Contains(farmOwnerId))
        {
            return;
        }

        dataHandler.Data.jobsFarmOwnerCompleted.Add(farmOwnerId);

        List<string> allFarmOwnerIds = FarmOwners.GetAllNPCOwnerIdentifiers();
        foreach (string farmOwnerIdToCheck in allFarmOwnerIds)
        {
            if (!dataHandler.Data.jobsFarmOwnerCompleted.Contains(farmOwnerIdToCheck))
            {
                return;
            }
        }

        LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "one_job_farmers_countryside"), "one_job_farmers_countryside");
    }

    /// <summary>
    /// Static, so it works without an instance. Fewer than 10 workers returns before any PSI
    /// access.
    /// </summary>
    public static void CheckAmountOfWorkersAchievement(int numberOfWorkers)
    {
        if (numberOfWorkers < 10)
        {
            return;
        }

        if (!IsPSIReady)
        {
            return;
        }
        
        string playerId = PlayerProfile.GetMainPlayerIdentifier();

        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        LogAchievementSubmit(Achievements.CompleteBooleanAchievement(playerId, "workers_atsametime_1"), "workers_atsametime_1");
    }

    #endregion

    #region Helpers
    /// <summary>
    /// Only writes to the Unity log; a false result is not retried.
    /// </summary>
    private static void LogAchievementSubmit(bool success, string achievementId)
    {
        if (success)
        {
            Debug.Log("Achievement was achieved with id: " + achievementId);
        }
        else
        {
            Debug.Log("Achievement was failed with id: " + achievementId);
        }
    }
    #endregion

    #region Properties

    private static bool IsPSIReady
    {
        get
        {
            return PSI.Instance != null;
        }
    }

    /// <summary>
    /// Null when PSI is not ready; each caller in this class checks IsPSIReady first.
    /// </summary>
    static BasePlayerProfileProvider PlayerProfile
    {
        get
        {
            if (!IsPSIReady) return null;
            return PSI.Instance.PlayerProfile;
        }
    }

    static BaseAchievementsProvider Achievements
    {
        get
        {
            if (!IsPSIReady) return null;
            return PSI.Instance.Achievements;
        }
    }

    private static FarmOwnersManager FarmOwners
    {
        get
        {
            return FarmOwnersManager.Instance;
        }
    }

    #endregion
}
