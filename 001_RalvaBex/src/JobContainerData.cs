/*
 * Holds the saveable state of one job: step progress, rewards, spawned equipment, and the chosen
 * crop and job type. References to the design, farm group and target field are not serialized.
 * Each property setter also stores the object's identifier string, so a loaded instance carries
 * only identifiers and the objects must be looked up again, as JobHandler.ResumeJobFromSaveData
 * does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Serialized data for a job.
/// </summary>
[Serializable]
public class JobContainerData
{
    /// <summary>
    /// Index into the design's stepsList of the step in progress; JobHandler advances it, and it is
    /// saved with the job.
    /// </summary>
    public int currentStepIndex;

    public string farmerKey = string.Empty;

    public int targetJobTime = 0;

    public bool isTutorial = false;
    public bool canBeCanceled = true;

    public JobTypes selectedJobType;

    [NonSerialized]
    private JobDesignData jobDesignData;
    public string jobDesignDataIdentifier;

    public string currentCareerJobIdentifier;

    [NonSerialized]
    private FarmGroup farmGroup;
    public string farmIdentifier;

    [NonSerialized]
    private FarmField targetField;
    public string targetFieldIdentifier;

    public FieldCropType selectedCropType;

    public string spawnVehicleIdentifier;
    public string spawnedVehicleGUID;
    public List<string> spawnAttachmentIdentifiers = new List<string>();
    public List<string> spawnedAttachmentGUIDs = new List<string>();

    public float remainingStepComplationTime;

    public float jobCompletedTime;
    public bool rewardBonus;

    public int moneyReward;
    public float reputationReward;

    public int bonusMoneyReward;
    public float reputationPenalty;

    /// <summary>
    /// Runtime-only; these markers are not part of save data.
    /// </summary>
    [NonSerialized]
    public List<MapMarker> mapMarkers = new List<MapMarker>();


    /// <summary>
    /// Assign through this property, not the field, so jobDesignDataIdentifier stays in step;
    /// assigning null clears the identifier.
    /// </summary>
    public JobDesignData JobDesignData
    {
        get { return jobDesignData; }
        set
        {
            if (value != null)
            {
                jobDesignDataIdentifier = value.identifier;
            }
            else
            {
                jobDesignDataIdentifier = null;
            }
            jobDesignData = value;
        }
    }
    public string JobDesignDataIdentifier { get { return jobDesignDataIdentifier; } }

    public FarmGroup FarmGroup
    {
        get { return farmGroup; }
        set
        {
            if (value != null)
            {
                farmIdentifier = value.farmIdentifier;
            }
            else
            {
                farmIdentifier = null;
            }
            farmGroup = value;
        }
    }
    public string FarmIdentifier { get { return farmIdentifier; } }

    public FarmField TargetField
    {
        get { return targetField; }
        set
        {
            if (value != null)
            {
                targetFieldIdentifier = value.fieldIdentifier;
            }
            else
            {
                targetFieldIdentifier = null;
            }
            targetField = value;
        }
    }
    public string TargetFieldIdentifier { get { return targetFieldIdentifier; } }
}
