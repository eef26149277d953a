/*
 * Asset that groups job designs by kind and resolves a design from its identifier.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Jobs/Create Job Collection", fileName = "JobCollection")]
public class JobDesignCollection : ScriptableObject
{
    public JobDesignData[] JobsList = new JobDesignData[0];

    [Space]
    public JobDesignData CareerJob;

    [Space]
    public JobDesignData[] CareerJobsList = new JobDesignData[0];

    public JobDesignData TutorialJob;

    /// <summary>
    /// Searches JobsList, then CareerJobsList, then TutorialJob, and the first match wins.
    /// CareerJob is not searched, and an unknown identifier gives null.
    /// </summary>
    public JobDesignData GetJobDesignData(string identifier)
    {
        foreach (JobDesignData jobDesignData in JobsList)
        {
            if (jobDesignData.identifier == identifier)
            {
                return jobDesignData;
            }
        }

        foreach (JobDesignData jobDesignData in CareerJobsList)
        {
            if (jobDesignData.identifier == identifier)
            {
                return jobDesignData;
            }
        }

        if(TutorialJob.identifier == identifier)
        {
            return TutorialJob;
        }

        return null;
    }
}
