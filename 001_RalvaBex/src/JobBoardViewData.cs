using System.Collections.Generic;

/// <summary>
/// What the jobs board shows: the farm owner and the jobs on offer.
/// </summary>
public class JobBoardViewData
{
    public string farmerNameKey;
    public string farmerAvaterFile;
    public float farmerReputation;
    public List<JobBoardViewCellData> jobs = new List<JobBoardViewCellData>();
}
