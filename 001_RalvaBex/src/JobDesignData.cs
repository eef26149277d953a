/*
 * Asset describing one job: its identifier, the localization keys for title, subtitle and
 * description, three debug flags, and the ordered steps that JobHandler runs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Jobs/Create Job", fileName = "New Job")]
public class JobDesignData : ScriptableObject
{
    public bool debugLine = false;
    public bool debugWarningLine = false;
    public bool debugErrorLine = false;

    public string identifier = string.Empty;

    public string titleKey = string.Empty;
    public string subTitleKey = string.Empty;
    public string descriptionKey = string.Empty;
    public List<JobStepDesignData> stepsList = new List<JobStepDesignData>();
}
