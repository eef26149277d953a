/*
 * Lets the player hand a field job to a hired worker and runs those workers over game time. Each
 * frame it rebuilds a hire offer in currentInfo from the field the player stands on and the
 * vehicle and attachments they drive, prices the offer and shows a hire prompt. On the hire button
 * it charges the salary, hides the equipment, pauses the field's growth and creates a FarmWorker.
 * Running workers advance with the game clock; when one is done, its equipment is shown again, the
 * job's effect is applied to the field and its name key returns to the pool. Workers are saved and
 * restored through a JSON save data handler, which is registered only after the other managers and
 * the player exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FarmWorkersManager : SingleSceneSingleton<FarmWorkersManager>
{
    [SerializeField]
    private SceneInitializer sceneInitializer = null;

    /// <summary>
    /// Created in Awake and registered in Start. Its Data.workersData list holds the saved entries
    /// that CreateWorker adds and WorkerFinished removes.
    /// </summary>
    private JSONSaveGameDataHandler<FarmWorkersData> dataHandler = null;

    /// <summary>
    /// The current hire offer; null means no worker can be hired. CheckFieldWorkerUpdate rebuilds
    /// it each frame, and any failed check clears it through ResetCheckDataAndReturnFalse.
    /// </summary>
    private WorkerStartInformationData currentInfo = null;

    private List<FarmWorker> workers = new List<FarmWorker>();

    [SerializeField]
    private float doneNotificationTime = 10f;

    [SerializeField]
    private Color moneyNotificationColor = Color.green;

    [SerializeField]
    private Color notEnoughMoneyNotificationColor = Color.red;

    private NotificationData hireNotificationData;

    /// <summary>
    /// Guid.Empty marks that no hire prompt is currently shown.
    /// </summary>
    private Guid hireNotificationGuid = Guid.Empty;

    private const string workerTimePerHectateKey = "worker_time_perhectare";
    private const string workerCostPerHourKey = "worker_cost_perhour";
    private const string workerNamesKey = "worker_names";
    private const string workerDoneTitleKey = "worker_done_title";
    private const string workerDoneMessageKey = "worker_done_message";

    /// <summary>
    /// Pool of unused worker name keys. A key is taken on hire and on load and put back when its
    /// worker finishes, so running workers do not share one.
    /// </summary>
    private List<string> availableWorkerKeys = new List<string>();

    /// <summary>
    /// Kept alongside workers: one entry is added per worker and removed when that worker finishes.
    /// </summary>
    private List<FarmWorkerProgressionViewData> progressionViewDataList = new List<FarmWorkerProgressionViewData>();

    private FarmField newFarmField;

    protected override void Awake()
    {
        base.SetInstance(this);

        SetupWorkerKeys();

        // Registers this manager with the scene initializer by name; Start calls Complete with the
        // same name once saved workers are loaded.
        sceneInitializer.WaitForCompletion(name);

        dataHandler = new JSONSaveGameDataHandler<FarmWorkersData>(SaveGameDataTypes.FarmWorkersData, "FarmWorkersData");
        // Subscribed here, before Start registers the handler, so the load callback is already
        // attached.
        dataHandler.OnDataLoaded += OnDataLoaded;

        hireNotificationData = CreateHireNotifaction();
    }

    protected override void OnDestroy()
    {
        // The handler is only unregistered if Awake got far enough to create it.
        if (dataHandler != null)
        {
            dataHandler.RemoveDataHandler();
        }
        base.OnDestroy();
    }

    private IEnumerator Start()
    {
        // Saved workers refer to fields, equipment and game time, so loading waits for each of
        // these managers first.
        yield return SingleSceneSingleton<FarmlandManager>.WaitForLoaded();
        yield return SingleSceneSingleton<FarmGroupsManager>.WaitForLoaded();
        yield return SingleSceneSingleton<TimeManager>.WaitForLoaded();
        yield return SingleSceneSingleton<PlayerGroupManager>.WaitForLoaded();
        yield return SingleSceneSingleton<EquipmentManager>.WaitForLoaded();
        yield return SingleSceneSingleton<PlayerEconomyManager>.WaitForLoaded();


        // The player group is also required before loading; this loop checks it once per frame.
        while (Player == null) { yield return null; }

        dataHandler.AddDataHandler();
        yield return dataHandler.WaitDataIsLoaded();

        sceneInitializer.Complete(name);
    }

    private void Update()
    {
        CheckFieldWorkerUpdate();
        UpdateCheckWorkers();
        UpdateHireNotifactionHandler();
        // Input is read only while an offer exists, and the check earlier in this same frame has
        // just refreshed currentInfo.
        if (CanHireWorkerForCurrentField() && SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer().GetButtonDown("GMHireWorker"))
        {
            HireWorkerForCurrentField();
        }
    }
    
    private void OnDataLoaded()
    {
        foreach (var worker in dataHandler.Data.workersData)
        {
            // Keys of restored workers leave the pool so GetWorkerNameKey cannot hand them out
            // again.
            availableWorkerKeys.Remove(worker.workerKey);

            var vehicle = SingleSceneSingleton<EquipmentManager>.Instance.GetVehicleByGuid(worker.vehicleGUID);
            // A saved vehicle GUID with no matching vehicle returns null here, so the flag is skipped.
            if (vehicle != null)
            {
                vehicle.PlayerVehicleData.isInUseByWorker = true;
            }

            // Equipment in use by a worker stays hidden until WorkerFinished shows it again.
            Equipment.HideEquipment(worker.vehicleGUID);

            for (int i = 0; i < worker.attachmentsGUID.Length; i++)
            {
                var attachment = SingleSceneSingleton<EquipmentManager>.Instance.GetAttachmentByGuid(worker.attachmentsGUID[i]);
                if (attachment != null)
                {
                    attachment.playerAttachmentData.isInUseByWorker = true;
                }

                Equipment.HideEquipment(worker.attachmentsGUID[i]);
            }

            // Built from saved data only; hiring uses the constructor that takes start information
            // and game time.
            var farmWorker = new FarmWorker(worker);

            workers.Add(farmWorker);

            progressionViewDataList.Add(farmWorker.GetFarmWorkerProgressionViewData());

            //Pause the field which is worked on
            SetPauseFarmField(worker.fieldIdentifier, true);
        }

    }

    /// <summary>
    /// Check if the current storage container uses could after the field was done.
    /// </summary>
    /// <returns>If the current container is filled enough.</returns>
    public bool IsStorageFilledEnough()
    {
        // With no offer there is nothing to check, so this counts as filled.
        if (currentInfo == null)
        {
            return true;
        }

        // Only the four jobs that spend product from the attachment need a full store; every other
        // job type falls through to true.
        switch (currentInfo.jobType)
        {
            case JobTypes.Seeding:
            case JobTypes.Watering:
            case JobTypes.Fertilizing:
            case JobTypes.Spraying:
                if (currentInfo.jobAttachment == null) { return false; }
                if (currentInfo.jobAttachment.playerAttachmentData == null) { return false; }
                if (currentInfo.jobAttachment.playerAttachmentData.storage == null) { return false; }
                // Any missing link in the attachment, data and storage chain gives false, as does
                // IsFull returning false with 0.01.
                if (!currentInfo.jobAttachment.playerAttachmentData.storage.IsFull(0.01)) { return false; }

                break;
        }

        return true;
    }

    /// <summary>
    /// Check if a worker can be hired for this field.
    /// </summary>
    /// <returns>If a worker can be hired for this field.</returns>
    public bool CanHireWorkerForCurrentField()
    {
        return currentInfo != null;
    }

    /// <summary>
    /// Hire a worker for this field, but only if CanHireWorkerForCurrentField returns true.
    /// </summary>
    public void HireWorkerForCurrentField()
    {
        // Checks run before any change: money first, then equipment presence, so a refusal leaves
        // the player's money and vehicles untouched. After the salary is taken, the equipment is
        // hidden, the field is paused and the worker is created.
        if (currentInfo == null) { return; }
        if (!CanPayWorker(currentInfo)) { return; }
        if (!CanDisableEquipment(currentInfo)) { return; }
        if (!CaculateWorkerSalary(currentInfo)) { return; }
        if (!DisableEquipment(currentInfo)) { return; }
        SetPauseFarmField(currentInfo.farmField, true);
        CreateWorker(currentInfo);

        // Clearing the offer lets the prompt be hidden. On the next frame,
        // CheckFieldHasAlreadyWorker finds the new worker and keeps the offer null on this field.
        currentInfo = null;
    }

    /// <summary>
    /// Get the FarmWorkerRunningViewData for a given fieldIdentifier.
    /// </summary>
    /// <param name="fieldIdentifier">The field to check for, if it has a running Farmworker on it.</param>
    /// <returns>Get the running FarmWorkerRunningViewData if the fieldIdentifier is not found return a empty FarmWorkerRunningViewData set hasWorkerHired to false and timeProcessPrecantage to zero.</returns>
    public FarmWorkerRunningViewData GetHiredWorkerInformation(string fieldIdentifier)
    {
        var farmWorker = GetFarmWorkerWithFieldIdentifier(fieldIdentifier);
        if (farmWorker == null)
        {
            // A field with no worker gets a placeholder rather than null, so callers can read
            // hasWorkerHired directly.
            return new FarmWorkerRunningViewData()
            {
                fieldIdentifier = fieldIdentifier,
                hasWorkerHired = false,
                timeProcessPrecantage = 0f,
            };
        }

        return farmWorker.GetFarmWorkerRunningViewData();
    }

    /// <summary>
    /// Get the work progrssion on a given field.
    /// </summary>
    /// <param name="fieldIdentifier">The field to check for.</param>
    /// <returns>The currect work fraction between 0 and 1 where 0 is no work done, and 1 is for all work done. Returns -1 if no workers were found</returns>
    public float GetWorkerFieldProgression(string fieldIdentifier)
    {
        var farmWorker = GetFarmWorkerWithFieldIdentifier(fieldIdentifier);
        if (farmWorker == null)
        {
            // Returning -1 lets callers tell "no worker" apart from zero progress.
            return -1f;
        }

        return farmWorker.TimeProcessPrecantage;
    }

    /// <summary>
    /// Gets a list of all progression FarmWorkerProgressionViewData
    /// </summary>
    public List<FarmWorkerProgressionViewData> GetProgressionViewDataList()
    {
        // Returns the internal list itself, not a copy. Callers see workers added and removed
        // later, and any change they make alters this manager's list.
        return progressionViewDataList;
    }

    /// <summary>
    /// Check if a farm worker is running on this fieldIdentifier
    /// </summary>
    /// <param name="fieldIdentifier">The field to check for.</param>
    /// <returns>If a farm worker is running on this fieldIdentifier.</returns>
    public bool IsFarmWorkerOnField(string fieldIdentifier)
    {
        foreach (var farmWorker in workers)
        {
            if (farmWorker.FieldIdentifier == fieldIdentifier)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Linear search by field identifier; it returns the first match, or null when there is none.
    /// </summary>
    public FarmWorker GetFarmWorkerWithFieldIdentifier(string fieldIdentifier)
    {
        foreach (var farmWorker in workers)
        {
            if (farmWorker.FieldIdentifier == fieldIdentifier)
            {
                return farmWorker;
            }
        }

        return null;
    }

    private bool CanDisableEquipment(WorkerStartInformationData startInfo)
    {
        // Only checks that the vehicle and attachment list exist; ownership and job fit were
        // checked when the offer was built.
        if (!SingleSceneSingleton<EquipmentManager>.Exists) { return false; }
        if (startInfo.vehicle == null) { return false; }
        if (startInfo.attachments == null) { return false; }
        return true;
    }

    private bool DisableEquipment(WorkerStartInformationData startInfo)
    {
        if (!SingleSceneSingleton<EquipmentManager>.Exists) { return false; }

        // The player is taken out of the vehicle before it is hidden.
        startInfo.vehicle.LeaveVehicle();
        Equipment.HideEquipment(startInfo.vehicle.GetGUID());

        for (int i = 0; i < startInfo.attachments.Count; i++)
        {
            Equipment.HideEquipment(startInfo.attachments[i].GetGUID());
        }

        return true;
    }
    
    private bool CanPayWorker(WorkerStartInformationData startInfo)
    {
        if (!SingleSceneSingleton<PlayerEconomyManager>.Exists) { return false; }
        // Compares the salary with the player's funds without spending anything.
        return PlayerEconomy.CanPurchaseForPrice(startInfo.workerSalary);
    }

    private bool CaculateWorkerSalary(WorkerStartInformationData startInfo)
    {
        if (!SingleSceneSingleton<PlayerEconomyManager>.Exists) { return false; }
        // The hire is charged here, as a hired-workers transaction, and the method then reports
        // success.
        PlayerEconomy.PerformPurchase(startInfo.workerSalary, PlayerTransactionType.HiredWorkers, false);
        return true;
    }

    private void SetPauseFarmField(string fieldIdentifier, bool pause)
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists) { return; }
        var farmField = Farmlands.GetFarmField(fieldIdentifier);
        SetPauseFarmField(farmField, pause);
    }

    private void SetPauseFarmField(FarmField farmField, bool pause)
    {
        if (farmField == null) { return; }

        if (pause)
        {
            farmField.PauseGrowhtOnPlayerField();
        }
        else
        {
            farmField.ResumeGrowhtOnPlayerField();
        }
    }

    private void CreateWorker(WorkerStartInformationData startInfo)
    {
        // Takes a random free key; a null or empty result falls back to a fixed key.
        var workerKey = GetWorkerNameKey();
        if (string.IsNullOrEmpty(workerKey))
        {
            workerKey = "Worker_1";
        }

        startInfo.workerKey = workerKey;

        // Marks the vehicle and every connected attachment as in use by a worker. OnDataLoaded
        // sets the same flags on load, and WorkerFinished clears them.
        startInfo.vehicle.PlayerVehicleData.isInUseByWorker = true;
        for (int i = 0; i < startInfo.attachments.Count; i++)
        {
            startInfo.attachments[i].playerAttachmentData.isInUseByWorker = true;
        }
        // The new save entry joins the saved list and goes to the FarmWorker together with
        // startInfo and the current game time; WorkerFinished removes the same entry.
        var workerData = new FarmWorkerData();
        dataHandler.Data.workersData.Add(workerData);

        var farmWorker = new FarmWorker(workerData, startInfo, GameTime.DateTime);
        workers.Add(farmWorker);

        progressionViewDataList.Add(farmWorker.GetFarmWorkerProgressionViewData());

        // The achievement check receives the count of running workers, including this one.
        ZENTAVIOAchievementsManager.CheckAmountOfWorkersAchievement(workers.Count);
    }

    private void CheckFieldWorkerUpdate()
    {
        // Each step either fills in more of currentInfo or clears it and stops. So currentInfo
        // stays non-null only when every check passed and a salary was computed.
        if (!CheckFieldUpdate(ref newFarmField, ref currentInfo)) { return; }
        if (!GetEquipmentData(currentInfo)) { return; }
        if (!GetJobType(currentInfo)) { return; }
        if (!CheckEquipmentCanBeUsedForJobType(currentInfo)) { return; }
        CaculateWorkersTimeAndCost(currentInfo);
    }

    private bool CheckFieldUpdate(ref FarmField newFarmField, ref WorkerStartInformationData currentInfo)
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists) { return false; }

        // A fresh WorkerStartInformationData is built every frame the player stands on an eligible
        // field, so the offer always reflects the current equipment.
        newFarmField = Farmlands.GetCurrentPlayerStandingOnFarmField();

        if (newFarmField == null)
        {
            return ResetCheckDataAndReturnFalse();
        }

        if (!newFarmField.IsFieldOwnedByPlayer)
        {
            return ResetCheckDataAndReturnFalse();
        }

        // A field that already has a worker gets no offer.
        if (CheckFieldHasAlreadyWorker(newFarmField))
        {
            return ResetCheckDataAndReturnFalse();
        }

        currentInfo = new WorkerStartInformationData();
        currentInfo.farmField = newFarmField;

        return true;
    }

    private bool CheckFieldHasAlreadyWorker(FarmField currentFarmField)
    {
        foreach (var farmWorker in workers)
        {
            if (farmWorker.FieldIdentifier == currentFarmField.fieldIdentifier)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires the player to sit in a vehicle with at least one connected attachment; otherwise
    /// the offer is dropped.
    /// </summary>
    private bool GetEquipmentData(WorkerStartInformationData currentInfo)
    {
        if (Player == null)
        {
             return ResetCheckDataAndReturnFalse();
        }

        if (!Player.IsPlayerInVehicle)
        {
            return ResetCheckDataAndReturnFalse();
        }

        if (!Player.IsPlayerInVehicle)
        {
            return ResetCheckDataAndReturnFalse();
        }

        currentInfo.vehicle = Player.PlayerVehicle;
        currentInfo.attachments = currentInfo.vehicle.GetConnectedAttachments();

        if (currentInfo.attachments.Count == 0)
        {
            return ResetCheckDataAndReturnFalse();
        }

        return true;
    }

    private bool GetJobType(WorkerStartInformationData currentInfo)
    {
        // The first attachment whose job type is not None becomes the job attachment. An
        // attachment without sheet data found before it aborts the offer.
        for (int i = 0; i < currentInfo.attachments.Count; i++)
        {
            if (currentInfo.attachments[i].sheetData == null) 
            { 
                return ResetCheckDataAndReturnFalse(); 
            }

            currentInfo.jobType = currentInfo.attachments[i].sheetData.JobType;

            if (currentInfo.jobType != JobTypes.None)
            {
                currentInfo.jobAttachment = currentInfo.attachments[i];
                break;
            }
        }

        // If no attachment had a job, jobType is left at the last attachment's None and the offer
        // is dropped.
        if (currentInfo.jobType == JobTypes.None) 
        { 
            return ResetCheckDataAndReturnFalse(); 
        }

        return true;
    }

    private bool CheckEquipmentCanBeUsedForJobType(WorkerStartInformationData currentInfo)
    {
        // Besides the job match, the vehicle and every connected attachment must be player owned,
        // and the vehicle's horsepower must reach the job attachment's requiredHP.
        var dataAttachment = currentInfo.jobAttachment.sheetData;
        if (dataAttachment == null) {

            return ResetCheckDataAndReturnFalse();
        }

        if (dataAttachment.JobType != currentInfo.jobType)
        {
            return ResetCheckDataAndReturnFalse();
        }

        if (currentInfo.vehicle == null || currentInfo.vehicle.PlayerVehicleData == null)
        {
            return ResetCheckDataAndReturnFalse();
        }

        if (!currentInfo.vehicle.PlayerVehicleData.isPlayerOwned)
        {
            return ResetCheckDataAndReturnFalse();
        }

        foreach (var attachment in currentInfo.attachments)
        {
            if (attachment.playerAttachmentData == null)
            {
                return ResetCheckDataAndReturnFalse();
            }

            if (!attachment.playerAttachmentData.isPlayerOwned)
            {
                return ResetCheckDataAndReturnFalse();
            }
        }

        // Equal horsepower is enough; only a lower value rejects the offer.
        if (currentInfo.vehicle.HorsePower < dataAttachment.requiredHP)
        {
            return ResetCheckDataAndReturnFalse();
        }

        return true;
    }

    private void CaculateWorkersTimeAndCost(WorkerStartInformationData currentInfo)
    {
        if (currentInfo.farmField == null) { ResetCheckDataAndReturnFalse(); return; }
        // Hiring needs at least one free name key; with none left, no offer is made.
        if (availableWorkerKeys.Count == 0) { ResetCheckDataAndReturnFalse(); return; }

        var workerSecondsPerHectate = DataSheet.SettingsModel.TryGetValueFloat(workerTimePerHectateKey);
        var workerSalaryPerHour = DataSheet.SettingsModel.TryGetValueInt(workerCostPerHourKey);

        // Work time in seconds is the field size times seconds per hectare, and the salary is the
        // hourly rate times those hours, truncated to int. For example, 1.2 ha at 1000 s/ha gives
        // 1200 s, a third of an hour; at 50 per hour that is 16.67, which becomes 16.
        currentInfo.workTime = currentInfo.farmField.FieldSizeHectare * workerSecondsPerHectate;
        var workerHours = currentInfo.workTime / 3600f;
        currentInfo.workerSalary = (int)(workerSalaryPerHour * workerHours);
    }

    private NotificationData CreateHireNotifaction()
    {
        var data = new NotificationData
        {
            inputKey = "GMHireWorker",
            inputIconKey = RFSInput.ActiontoIconTable["GMHireWorker"],
            timeoutAutomaticallyAfterSeconds = 0f,
            showPrice = true,
        };

        return data;
    }

    private void UpdateHireNotifactionHandler()
    {
        // The prompt is shown once when an offer appears and hidden once when it goes; the stored
        // GUID keeps it from being shown twice.
        if (hireNotificationGuid == Guid.Empty && CanHireWorkerForCurrentField())
        {
            hireNotificationGuid = NotificationsManager.ShowNotification(hireNotificationData);
        }
        else if (hireNotificationGuid != Guid.Empty && !CanHireWorkerForCurrentField())
        {
            NotificationsManager.HideNotification(hireNotificationGuid);
            hireNotificationGuid = Guid.Empty;
        }

        if (CanHireWorkerForCurrentField())
        {
            // Price and colour are rewritten every frame into the same NotificationData that was
            // passed to ShowNotification. The colour shows whether the player can afford the
            // salary right now.
            hireNotificationData.price = currentInfo.workerSalary;

            hireNotificationData.colorPrice = PlayerEconomy.CanPurchaseForPrice(currentInfo.workerSalary) ? moneyNotificationColor : notEnoughMoneyNotificationColor;
        }
    }

    private void SetupWorkerKeys()
    {
        var workerNamesAr = DataSheet.SettingsModel.TryGetValueStringArray(workerNamesKey);

        // The list copies the settings array, so taking keys from it leaves the settings value
        // unchanged.
        availableWorkerKeys = new List<string>(workerNamesAr);
    }

    private string GetWorkerNameKey()
    {
        if (availableWorkerKeys.Count == 0)
        {
            return null;
        }

        // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
        // chosen.
        var randomIndex = UnityEngine.Random.Range(0, availableWorkerKeys.Count);
        var key = availableWorkerKeys[randomIndex];

        // Removing the key keeps it from a second worker until WorkerFinished adds it back.
        availableWorkerKeys.RemoveAt(randomIndex);

        return key;
    }

    private bool ResetCheckDataAndReturnFalse()
    {
        // Sets the field currentInfo, whatever copy the caller holds. Returning false lets each
        // check end with a single call.
        currentInfo = null;
        return false;
    }

    private void UpdateCheckWorkers()
    {
        if(!SingleSceneSingleton<TimeManager>.Exists) { return; }

        // The loop runs backwards because WorkerFinished removes the worker from this list; the
        // later indices have already been visited, so no worker is skipped.
        for (int i = workers.Count - 1; i >= 0; i--)
        {
            // Each worker updates its progress from the current game date and time before its done
            // state is read.
            workers[i].CaculateWorkTime(GameTime.DateTime);

            if (workers[i].IsWorkerDone())
            {
                WorkerFinished(workers[i]);
            }
        }
    }

    private void WorkerFinished(FarmWorker worker)
    {
        // Steps run in this order: equipment is returned to the farm, the field job is applied,
        // the name key is returned, the view and save entries are removed, the in-use flags are
        // cleared, and then the worker is removed and the player notified.
        EnableEquipment(worker);
        PreformFieldJobTypeWork(worker.FieldIdentifier, worker.JobAttachmentGUID, worker.JobType, worker.SeedCropType);

        // The Contains check keeps a key that OnDataLoaded never removed from being listed twice.
        if (!availableWorkerKeys.Contains(worker.WorkerKey)) 
        {
            availableWorkerKeys.Add(worker.WorkerKey);
        }

        // Removal depends on GetFarmWorkerProgressionViewData matching, under the list's equality,
        // the entry added in CreateWorker or OnDataLoaded.
        progressionViewDataList.Remove(worker.GetFarmWorkerProgressionViewData());
        // Without its save entry, the worker is not restored on the next load.
        dataHandler.Data.workersData.Remove(worker.Data);

        if (SingleSceneSingleton<EquipmentManager>.Exists)
        {
            var playerVehicle = SingleSceneSingleton<EquipmentManager>.Instance.GetVehicleByGuid(worker.VehicleGUID);
            if (playerVehicle != null)
            {
                playerVehicle.PlayerVehicleData.isInUseByWorker = false;
            }

            foreach (var attachmentsGUID in worker.AttachmentsGUID)
            {
                var attachment = SingleSceneSingleton<EquipmentManager>.Instance.GetAttachmentByGuid(attachmentsGUID);
                attachment.playerAttachmentData.isInUseByWorker = false;
            }
        }
      
        workers.Remove(worker);

        ShowDoneNotifaction(worker.FieldIdentifier, worker.WorkerKey);
    }

    private void ShowDoneNotifaction(string fieldIdentifier, string workerKey)
    {
        // No notification is shown when the field can no longer be found.
        if (!SingleSceneSingleton<FarmlandManager>.Exists) { return; }
        var farmField = Farmlands.GetFarmField(fieldIdentifier);

        if (farmField == null) { return; }

        // The worker's name and the field's name are translated and passed as the message's two
        // values.
        var notficationData = new NotificationData
        {
            titleKey = workerDoneTitleKey,
            messageKey = workerDoneMessageKey,
            messageData = new string[]
            {
                TSLocalization.GetTranslation(workerKey, false, true),
                TSLocalization.GetTranslation(farmField.FieldNameKey, false, true)
            },
            timeoutAutomaticallyAfterSeconds = doneNotificationTime,
        };

        NotificationsManager.ShowNotification(notficationData);
    }

    private void EnableEquipment(FarmWorker worker)
    {
        if (!SingleSceneSingleton<EquipmentManager>.Exists) { return; }
        if (!SingleSceneSingleton<FarmGroupsManager>.Exists) { return; }

        // Equipment is shown into the player's farm group; without a group or identifier, it stays
        // hidden.
        var farmGroup = FarmGroups.GetPlayerFarmGroup();
        if (farmGroup == null) { return; }

        var farmIdentifier = farmGroup.farmIdentifier;
        if (string.IsNullOrEmpty(farmIdentifier)) { return; }

        // A worker with an empty vehicle GUID still gets its attachments shown.
        if (!string.IsNullOrEmpty(worker.VehicleGUID))
        {
            Equipment.ShowEquipment(worker.VehicleGUID, farmIdentifier);
        }

        for (int i = 0; i < worker.AttachmentsGUID.Length; i++)
        {
            Equipment.ShowEquipment(worker.AttachmentsGUID[i], farmIdentifier);
        }
    }

    /// <summary>
    /// achievementGUID receives the worker's JobAttachmentGUID and is used to look up that
    /// attachment.
    /// </summary>
    private void PreformFieldJobTypeWork(string fieldIdentifier, string achievementGUID, JobTypes jobType, FieldCropType seedCropType)
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists) { return; }

        var farmField = Farmlands.GetFarmField(fieldIdentifier);
        if (farmField == null) { return; }

        //Resume growth on the given farmfield
        SetPauseFarmField(farmField, false);

        // Growth is resumed before this check, so a None job only unpauses the field.
        if (jobType == JobTypes.None)
        {
            return;
        }

        switch (jobType)
        {
            case JobTypes.Plowing:
                farmField.Plow();
                break;
            case JobTypes.Cultivating:
                farmField.Cultivate();
                break;
            case JobTypes.Seeding:
                // Product is taken from the attachment before the field state changes. A shortage
                // is logged and only the stored amount is removed, but the job still completes.
                DecreaseSeedAttachmentStorage(achievementGUID, farmField.FieldSizeHectare, seedCropType);
                farmField.Sow(seedCropType, int.MinValue);
                break;
            case JobTypes.Harvesting:
            case JobTypes.Chopping:
                // Harvesting and chopping share one path that moves crops into the farm's storage.
                HarversterField(farmField, achievementGUID);
                break;
            case JobTypes.Watering:
                DecreaseFieldStatsAttachmentStorage(achievementGUID, farmField.FieldSizeHectare, FarmStorageType.Water);
                farmField.SetWaterHigh();
                break;
            case JobTypes.Fertilizing:
                DecreaseFieldStatsAttachmentStorage(achievementGUID, farmField.FieldSizeHectare, FarmStorageType.Fertilizer);
                farmField.SetNutratedHigh();
                break;
            case JobTypes.Spraying:
                DecreaseFieldStatsAttachmentStorage(achievementGUID, farmField.FieldSizeHectare, FarmStorageType.Pesticide);
                farmField.SetNoninfestedHigh();
                break;
        }
    }

    private void DecreaseSeedAttachmentStorage(string achievementGUID, float fieldSizeHectare, FieldCropType seedCropType)
    {
        if (!SingleSceneSingleton<EquipmentManager>.Exists) { return; }

        // A crop without an index removes nothing from storage, but Sow below still runs.
        var index = seedCropType.GetFieldCropIndex();
        if (index < 0) { return; }

        var sqrMeterPerSeed = DataSheet.CropModel.GetSqrMeter(index);

        //Convert sqrMeter to sqrCeter
        var sqrCeterPerSeed = sqrMeterPerSeed * 10000f;

        // Seeds needed are the per-unit value times 10000 times the hectares, rounded up; for
        // example, 0.5 and 2 ha give 10000.
        var neededSeeds = Mathf.CeilToInt(sqrCeterPerSeed * fieldSizeHectare);

        var attachment = Equipment.GetAttachmentByGuid(achievementGUID);
        if (attachment == null || attachment.playerAttachmentData == null || attachment.playerAttachmentData.storage == null) { return; }

        var storageAmount = attachment.playerAttachmentData.storage.GetStorageAmount(FarmStorageType.Seeds);
        // A shortage is clamped to what is stored, so the removal takes at most the stored amount.
        if (neededSeeds > storageAmount)
        {
            Debug.LogWarning("The amount of seed product in the attachment was smaller then was needed for the field: " + storageAmount + " " + neededSeeds);
            neededSeeds = storageAmount;
        }

        attachment.playerAttachmentData.storage.TryRemoveStorageAmount(FarmStorageType.Seeds, neededSeeds);
    }

    private void DecreaseFieldStatsAttachmentStorage(string achievementGUID, float fieldSizeHectare, FarmStorageType storageType)
    {
        string usageKey = null;

        // Storage types outside these five have no usage key and leave storage unchanged.
        switch (storageType)
        {
            case FarmStorageType.Water:
                usageKey = "LO_WATER";
                break;
            case FarmStorageType.Pesticide:
                usageKey = "LO_PESTICIDE";
                break;
            case FarmStorageType.Fertilizer:
                usageKey = "LO_FERTILIZER";
                break;
            case FarmStorageType.Manure:
                usageKey = "LO_MANURE";
                break;
            case FarmStorageType.Slurry:
                usageKey = "LO_SLURRY";
                break;
        }

        if (string.IsNullOrEmpty(usageKey))
        {
            return;
        }

        var amountPerSqrCeter = DataSheet.LandOperationModel.GetUsage(usageKey);
        // Liters needed are the usage value times 10000 times the hectares; for example, 0.2 and
        // 1.5 ha give 3000 liters.
        var amountNeededLiters = amountPerSqrCeter * 10000f * fieldSizeHectare;

        DecreaseAttachmentStorageInLiters(achievementGUID, storageType, amountNeededLiters);
    }

    private void DecreaseAttachmentStorageInLiters(string achievementGUID, FarmStorageType storageType, double amountLiters)
    {
        if (!SingleSceneSingleton<EquipmentManager>.Exists) { return; }
        var attachment = Equipment.GetAttachmentByGuid(achievementGUID);
        if (attachment == null || attachment.playerAttachmentData == null || attachment.playerAttachmentData.storage == null) { return; }


        var storageLitres = attachment.playerAttachmentData.storage.GetStorageLiter(storageType);
        // Clamped in the same way as seeds, so at most the stored liters are removed.
        if (amountLiters > storageLitres)
        {
            Debug.LogWarning("The amount of needed product in the attachment was smaller then was needed for the field: " + storageType + " " + storageLitres + " " + amountLiters);
            amountLiters = storageLitres;
        }

        attachment.playerAttachmentData.storage.TryRemoveStorageLiter(storageType, amountLiters);
    }

    private void HarversterField(FarmField farmField, string achievementGUID)
    {
        if (!SingleSceneSingleton<EquipmentManager>.Exists) { return; }
        if (!SingleSceneSingleton<FarmGroupsManager>.Exists) { return; }
        if (farmField == null) { return; }

        var attachment = Equipment.GetAttachmentByGuid(achievementGUID);
        if (attachment == null || attachment.sheetData == null) { return; }

        var farmGroup = FarmGroups.GetPlayerFarmGroup();
        if (farmGroup == null) { return; }

        var farmData = farmGroup.GetFarmDataStorage();
        if (farmData == null) { return; }

        // Each storage type the attachment may hold is mapped to a crop. Types without a crop, or
        // crops the field has none of, are skipped.
        var storageTypes = attachment.sheetData.AllowedStorageTypes;
        for (int i = 0; i < storageTypes.Length; i++)
        {
            var cropType = storageTypes[i].GetFieldCropType();
            if (cropType == FieldCropType.None) { continue; }

            // The crop count is read before Harvest changes the field.
            var newColdCroppedCount = farmField.CropCount(cropType);
            if (newColdCroppedCount <= 0) { continue; }

            var index = cropType.GetFieldCropIndex();
            // A crop without an index ends the whole method, so later storage types are not
            // harvested.
            if (index < 0) { return; }

            var cropLitersAmount = DataSheet.CropModel.GetLiterPerCropUnit(index);

            // Liters stored are liters per crop unit times the crop count; for example, 2.5 per
            // unit and 400 units give 1000 liters.
            var includedCropLiter = cropLitersAmount * newColdCroppedCount;

            farmData.AddStorageLiter(storageTypes[i], includedCropLiter);

            farmField.Harvest(cropType);
        }
    }

    /// <summary>
    /// Shortcuts that fetch each manager's Instance at every use rather than caching it; Player
    /// instead comes from PlayerGroupManager's static PlayerGroup.
    /// </summary>
    private FarmlandManager Farmlands { get { return SingleSceneSingleton<FarmlandManager>.Instance; } }
    private FarmGroupsManager FarmGroups { get { return SingleSceneSingleton<FarmGroupsManager>.Instance; } }
    private PlayerGroup Player { get { return PlayerGroupManager.PlayerGroup; } }
    private PlayerEconomyManager PlayerEconomy { get { return SingleSceneSingleton<PlayerEconomyManager>.Instance; } }
    private TimeManager GameTime { get { return SingleSceneSingleton<TimeManager>.Instance; } }
    private EquipmentManager Equipment { get { return SingleSceneSingleton<EquipmentManager>.Instance; } }
}
