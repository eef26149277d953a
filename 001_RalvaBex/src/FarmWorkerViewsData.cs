/// <summary>
/// Data handed to the progress view; filled by FarmWorker and updated each time work time is
/// calculated.
/// </summary>
public class FarmWorkerProgressionViewData
{
    // identification
    public string workerKey;

    // client picking
    public string fieldIdentifier;
    public string[] equipmentIdentifiers;

    //  client handling
    public int workerSalary;
    /// <summary>
    /// In seconds; negative after the job's end time.
    /// </summary>
    public double remaingTimeToComplete;
    public float timeProcessPrecantage;
}

/// <summary>
/// Per-field data for the running view, created with no worker hired and zero progress.
/// </summary>
public class FarmWorkerRunningViewData
{
    // reference
    public string fieldIdentifier;

    public bool hasWorkerHired; //used for in field poi
    
    public float timeProcessPrecantage;
}
