/*
 * Tracks one hired worker's timed job on a field, keeping its state in a serializable
 * FarmWorkerData record. The first constructor starts a new job: it fills the record from the
 * start information and sets the end time to the start time plus workTime seconds. The second
 * constructor rebuilds the timing from a saved record. Two view-data objects are made on first
 * request and then updated in place by CaculateWorkTime. The progress value, the remaining time
 * and the done flag change only when CaculateWorkTime is called with the current game time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FarmWorker
{
    #region Fields
    private FarmWorkerData data;
    /// <summary>
    /// Set only by CaculateWorkTime, so IsWorkerDone returns false until that has been called at
    /// least once.
    /// </summary>
    private bool workerIsDone;

    // work time
    private DateTime endTime;
    private long startTimeTicks;
    /// <summary>
    /// Total job length in ticks, used as the divisor for progress; if workTime is 0 this is 0 and
    /// the float division gives NaN or infinity instead of throwing.
    /// </summary>
    private long deltaTimeTicks;
    /// <summary>
    /// A fraction rather than a percent: 0 at start and 1 at end, with no clamping, so it goes
    /// above 1 once the end time has passed.
    /// </summary>
    private float timeProcessPrecantage;
    // worker views data
    private FarmWorkerProgressionViewData progressionViewData;
    private FarmWorkerRunningViewData farmWorkerRunningViewData;
    #endregion

    #region Constructor/Initializer
    public FarmWorker(FarmWorkerData saveData, WorkerStartInformationData workerInfo, DateTime startTime)
    {
        // get data
        data = saveData;

        // get timmings information
        startTimeTicks = startTime.Ticks;
        // With workTime 120, endTime is two minutes after start and deltaTimeTicks is 120 ×
        // 10,000,000 = 1,200,000,000 ticks.
        endTime = startTime.AddSeconds(workerInfo.workTime);
        deltaTimeTicks = endTime.Ticks - startTimeTicks;

        // first initialization and save
        data.fieldIdentifier = workerInfo.farmField.fieldIdentifier;
        data.jobType = workerInfo.jobType;
        // Reset to None so that only a seeding job with a job attachment stores a crop type.
        data.seedCropType = FieldCropType.None;
        data.startTimeTicks = startTime.Ticks;
        data.endTimeTicks = endTime.Ticks;
        data.workerSalary = workerInfo.workerSalary;
        data.workerKey = workerInfo.workerKey;

        // attachments 
        data.vehicleGUID = workerInfo.vehicle.GetGUID();
        data.vehicleIdentifier = workerInfo.vehicle.typeIdentifier;

        data.jobAttachmentGUID = workerInfo.jobAttachment.GetGUID();

        // Both arrays are sized from the attachment count and filled index by index, so entry i in
        // each refers to the same attachment.
        data.attachmentsGUID = new string[workerInfo.attachments.Count];
        data.attachmentsIdentifiers = new string[workerInfo.attachments.Count];
        for (int i = 0; i < data.attachmentsGUID.Length; i++)
        {
            data.attachmentsGUID[i] = workerInfo.attachments[i].GetGUID();
            data.attachmentsIdentifiers[i] = workerInfo.attachments[i].AttachmentIdentifier;
        }

        if (data.jobType == JobTypes.Seeding)
        {
            if (workerInfo.jobAttachment != null)
            {
                data.seedCropType = workerInfo.jobAttachment.GetSelectedSeedType();
            }
        }
    }

    /// <summary>
    /// Restores a saved job without changing the record; timing comes from the stored ticks, so
    /// progress carries on from the original start.
    /// </summary>
    public FarmWorker(FarmWorkerData saveData)
    {
        data = saveData;

        // get timmings info
        startTimeTicks = data.startTimeTicks;
        endTime = new DateTime(data.endTimeTicks);
        deltaTimeTicks = data.endTimeTicks - startTimeTicks;
    }
    #endregion

    #region Public
    /// <summary>
    /// Built once; the equipment list is the vehicle identifier, if not empty, followed by the
    /// attachment identifiers, for example vehicle V with attachments a and b gives [V, a, b];
    /// remaining time and progress stay at their defaults until the next CaculateWorkTime.
    /// </summary>
    public FarmWorkerProgressionViewData GetFarmWorkerProgressionViewData()
    {
        if (progressionViewData == null)
        {
            progressionViewData = new FarmWorkerProgressionViewData();
            progressionViewData.workerKey = data.workerKey;
            progressionViewData.fieldIdentifier = data.fieldIdentifier;

            // initial data
            // equipments
            List<string> equipmentIdentifiers = new List<string>();
            if (!string.IsNullOrEmpty(data.vehicleIdentifier))
            {
                equipmentIdentifiers.Add(data.vehicleIdentifier);
            }
            equipmentIdentifiers.AddRange(data.attachmentsIdentifiers);
            progressionViewData.equipmentIdentifiers = equipmentIdentifiers.ToArray();

            // salary
            progressionViewData.workerSalary = data.workerSalary;
        }

        return progressionViewData;
    }

    /// <summary>
    /// Built once with hasWorkerHired false, and nothing in this class changes that value
    /// afterwards.
    /// </summary>
    public FarmWorkerRunningViewData GetFarmWorkerRunningViewData()
    {
        if (farmWorkerRunningViewData == null)
        {
            farmWorkerRunningViewData = new FarmWorkerRunningViewData();
            // initial data
            farmWorkerRunningViewData.fieldIdentifier = FieldIdentifier;
            farmWorkerRunningViewData.hasWorkerHired = false;
            farmWorkerRunningViewData.timeProcessPrecantage = 0;
        }
        return farmWorkerRunningViewData;
    }

    /// <summary>
    /// Progress is elapsed ticks divided by total ticks: for a 120 s job at 30 s this is 0.25, with
    /// 90 s remaining; only views already created are updated.
    /// </summary>
    public void CaculateWorkTime(DateTime currentGameTime)
    {
        // caculate progression
        timeProcessPrecantage = (float)(currentGameTime.Ticks - startTimeTicks) / (float)deltaTimeTicks;

        // update views
        if (progressionViewData != null)
        {
            // Turns negative once the current time is past endTime.
            progressionViewData.remaingTimeToComplete = (endTime - currentGameTime).TotalSeconds;
            progressionViewData.timeProcessPrecantage = timeProcessPrecantage;
        }
        if (farmWorkerRunningViewData != null)
        {
            farmWorkerRunningViewData.timeProcessPrecantage = timeProcessPrecantage;
        }

        // caculate if porcess has ended
        workerIsDone = currentGameTime >= endTime;
    }

    public bool IsWorkerDone()
    {
        return workerIsDone;
    }
    #endregion

    #region Properties/Accessors
    /// <summary>
    /// This accessor and the ones below return an empty or None value when data is null.
    /// </summary>
    public string FieldIdentifier
    {
        get
        {
            if (data == null)
            {
                return string.Empty;
            }
            return data.fieldIdentifier;
        }
    }

    public string WorkerKey
    {
        get
        {
            if (data == null)
            {
                return string.Empty;
            }
            return data.workerKey;
        }
    }

    public float TimeProcessPrecantage
    {
        get
        {
            return timeProcessPrecantage;
        }
    }

    public JobTypes JobType
    {
        get
        {
            if (data == null)
            {
                return JobTypes.None;
            }
            return data.jobType;
        }
    }

    public FieldCropType SeedCropType
    {
        get
        {
            if (data == null)
            {
                return FieldCropType.None;
            }
            return data.seedCropType;
        }
    }

    public string VehicleGUID
    {
        get
        {
            if (data == null)
            {
                return string.Empty;
            }
            return data.vehicleGUID;
        }
    }

    public string JobAttachmentGUID
    {
        get
        {
            if (data == null)
            {
                return string.Empty;
            }
            return data.jobAttachmentGUID;
        }
    }

    /// <summary>
    /// Returns the stored array itself, so changes made by a caller change the saved record.
    /// </summary>
    public string[] AttachmentsGUID
    {
        get
        {
            if (data == null)
            {
                return new string[0];
            }
            return data.attachmentsGUID;
        }
    }

    /// <summary>
    /// Gives access to the live record, the same one the new-job constructor filled in.
    /// </summary>
    public FarmWorkerData Data
    {
        get
        {
            return data;
        }
    }
    #endregion
}
