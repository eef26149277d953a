using System;
using System.Collections.Generic;

/// <summary>
/// Save container holding every active job.
/// </summary>
[Serializable]
public class FarmWorkersData
{
    public List<FarmWorkerData> workersData = new List<FarmWorkerData>();
}

/// <summary>
/// Saved record of one job; times are DateTime ticks so the job can resume after loading.
/// </summary>
[Serializable]
public class FarmWorkerData
{
    // reference
    public string fieldIdentifier;

    // job information
    public JobTypes jobType;

    // seeding data (only used if it is a seeding job)
    public FieldCropType seedCropType;

    // work timings
    public long startTimeTicks;
    /// <summary>
    /// Start and end ticks set the job length; progress is measured between them.
    /// </summary>
    public long endTimeTicks;

    // worker data
    public int workerSalary;
    public string workerKey;

    // vehicles 
    public string vehicleGUID;
    public string vehicleIdentifier;

    // job attachment
    public string jobAttachmentGUID;

    // attachments 
    public string[] attachmentsGUID;
    /// <summary>
    /// Parallel to attachmentsGUID: the same index refers to the same attachment.
    /// </summary>
    public string[] attachmentsIdentifiers;
}
