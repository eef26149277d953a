/*
 * Switches an attachment between Idle and Active from a single input action. Each switch updates
 * an Animator float, one of two looping audio clips, the owner's hitch height and the identifier
 * of the toggle action. Unlike the base class, its CurrentState setter does not touch the extra
 * objects. Instead, Update re-evaluates them every frame, together with a storage-empty alert and
 * per-frame draining of the attachment's storage, and all three consult the current farm job and
 * the field the player stands on. Awake creates the toggle action before UpdateActionIdentifier
 * reads it.
 */
using UnityEngine;

public class DualStateAttachmentAction : BaseVehicleAttachmentAction
{
    public string ActionIdentifierSetOn;
    public string ActionIdentifierSetOff;

    private FarmlandManager FarmlandManager
    {
        get
        {
            return SingleSceneSingleton<FarmlandManager>.Instance;
        }
    }
    private JobsManager JobsManager
    {
        get
        {
            return SingleSceneSingleton<JobsManager>.Instance;
        }
    }
    private InGameGUIManager InGameGUIManager
    {
        get
        {
            return SingleSceneSingleton<InGameGUIManager>.Instance;
        }
    }
    private PlayerGroup PlayerGroup
    {
        get
        {
            return global::PlayerGroupManager.PlayerGroup;
        }
    }
    /// <summary>
    /// The base setter's SetExtraObjects call is left out here; visibility is set every frame by
    /// UpdateExtraObjects instead.
    /// </summary>
    public override State CurrentState
    {
        get
        {
            return base.CurrentState;
        }
        set
        {
            if (currentState == value)
            {
                return;
            }
            currentState = value;
            if (OnCurrentStateChanged != null)
                OnCurrentStateChanged(currentState);
        }
    }

    public FarmStorageType useStorageTypeWhenActive;
    public bool useStorageWhenActive;

    [Tooltip("Desired height of PhysicalHitch when state becomes Idle")]
    public float IdleHitchHeight;
    [Tooltip("Desired height of PhysicalHitch when state becomes Active")]
    public float ActiveHitchHeight;

    [Tooltip("Audio that plays when state becomes Idle and stops when state changes")]
    public string AudioIDOnIdle;
    [Tooltip("Audio that plays when state becomes Active and stops when state changes")]
    public string AudioIDOnActive;
    private AudioObject activeIdleAudioObject;
    private AudioObject activeStateAudioObject;

    private AttachmentAction toggleAction;

    private bool isDisplayingAlert;
    
    void Awake()
    {
        IsWorkModeAction = true;
        // The identifier given here is replaced at once by UpdateActionIdentifier with the
        // state-specific suffix.
        toggleAction = new AttachmentAction(actionIdentifier, Action_ToggleState, "AttachmentAction1");
        availableActions.Add(toggleAction);

        UpdateActionIdentifier();
    }
    /// <summary>
    /// base.Start is not called, so the extra objects are first set by UpdateExtraObjects rather
    /// than by SetExtraObjects.
    /// </summary>
    protected override void Start()
    {
        UpdateExtraObjects();
    }

    private void UpdateExtraObjects()
    {
        JobHandler currentJob = null;
        FarmField currentField = null;

        if (SingleSceneSingleton<JobsManager>.Exists)
        {
            currentJob = JobsManager.GetCurrentFarmJob();
        }
        if (SingleSceneSingleton<FarmlandManager>.Exists)
        {
            currentField = FarmlandManager.GetCurrentPlayerStandingOnFarmField();
        }

        // Objects are hidden when not Active. They are also hidden when the owner uses product and
        // its storage is empty, and in addition there is no job or field, the job lists used
        // equipment, or the field differs from the job's field. Otherwise they are shown; for
        // example, Active with productUsage 0 shows them.
        if((CurrentState != State.Active) ||
           ((owner != null) && (owner.sheetData.productUsage > 0) && (owner.playerAttachmentData.storage.GetStorageLiter() <= 0) &&
           ((currentJob == null || currentField == null) ||
            (currentJob != null && (currentJob.GetJobInformation().equipmentUsed != null && currentJob.GetJobInformation().equipmentUsed.Count != 0) ||
            (currentField != null && currentJob != null && currentField != currentJob.GetJobInformation().field)))))
        {
            for (int i = 0; i < extraObjects.Length; i++)
            {
                if (extraObjects[i] != null)
                {
                    extraObjects[i].SetActive(false);
                }
            }
            for (int i = 0; i < extraParticleEmitters.Length; i++)
            {
                if (extraParticleEmitters[i] != null)
                {
                    extraParticleEmitters[i].Stop();
                }
            }
        }
        else
        {
            // The show branch assumes every array entry is assigned, unlike the hide branch above.
            for (int i = 0; i < extraObjects.Length; i++)
            {
                extraObjects[i].SetActive(true);
            }
            for (int i = 0; i < extraParticleEmitters.Length; i++)
            {
                extraParticleEmitters[i].Play();
            }
        }
    }

    /// <summary>
    /// The state flips only when the required actions are satisfied, but onFinished is invoked in
    /// either case.
    /// </summary>
    private void Action_ToggleState(System.Action onFinished)
    {
        if (AreRequiredActionsInDesiredState())
        {
            TriggerStateChange();
        }
        if(onFinished != null)
            onFinished();
    }
    /// <summary>
    /// Left empty, so key remapping does not reach this action's toggle.
    /// </summary>
    public override void UpdateActionKey(string actionId, string newRewiredKey)
    {
    }

    public override void SetActionState()
    {
        if (owner != null && owner.Animator != null)
        {
            // The Animator float is 1 while Active and -1 otherwise.
            owner.Animator.SetFloat(Name, (CurrentState == State.Active) ? 1 : -1);
        }
        // At most one of the two audio clips runs: the clip for the current state starts if it is
        // not already playing, and the other one stops.
        SetStateAudio(ref activeIdleAudioObject, AudioIDOnIdle, CurrentState == State.Idle);
        SetStateAudio(ref activeStateAudioObject, AudioIDOnActive, CurrentState == State.Active);
        // ControlWheelActiveState is set only when this action holds exactly one entry.
        if (availableActions.Count == 1)
        {
            availableActions[0].ControlWheelActiveState = (CurrentState == State.Active);
        }
    }
    public override void ResetActionState()
    {
        base.ResetActionState();  // will Base Call SetActionState on its own
        // Hitch height is changed only when the two heights differ, and owner must be set by then
        // because it is used without a null check.
        if (IdleHitchHeight != ActiveHitchHeight)
        {
            if (CurrentState == State.Active)
            {
                owner.TrySetHitchHeight(ActiveHitchHeight);
            }
            else if (CurrentState == State.Idle)
            {
                owner.TrySetHitchHeight(IdleHitchHeight);
            }
        }
        UpdateActionIdentifier();
    }
    public override void TriggerStateChange()
    {
        // The state None is left unchanged by the toggle, but SetActionState and the identifier
        // update still run.
        if (CurrentState == State.Idle)
        {
            CurrentState = State.Active;
        }
        else if (CurrentState == State.Active)
        {
            CurrentState = State.Idle;
        }
        SetActionState();
        if(IdleHitchHeight != ActiveHitchHeight)
        {
            if(CurrentState == State.Active)
            {
                owner.TrySetHitchHeight(ActiveHitchHeight);
            }
            else if (CurrentState == State.Idle)
            {
                owner.TrySetHitchHeight(IdleHitchHeight);
            }
        }
        UpdateActionIdentifier();
    }

    /// <summary>
    /// The suffix names what pressing the toggle does next; for example, "ToggleAction" with
    /// ActionIdentifierSetOff "Off" gives "ToggleAction_Off" while Active.
    /// </summary>
    private void UpdateActionIdentifier()
    {
        if (CurrentState == State.Active)
        {
            toggleAction.actionIdentifier = actionIdentifier + "_" + ActionIdentifierSetOff;
        }
        else
        {
            toggleAction.actionIdentifier = actionIdentifier + "_" + ActionIdentifierSetOn;
        }
    }

    /// <summary>
    /// The handle is passed by reference so the caller's field tracks the playing clip, and a new
    /// clip starts only when none is held, which avoids duplicates.
    /// </summary>
    private void SetStateAudio(ref AudioObject audioObject, string audioID, bool state)
    {
        if (state)
        {
            if (audioObject == null)
            {
                audioObject = RFSUtil.AudioPlay(audioID, transform);
            }
        }
        else
        {
            if (audioObject != null)
            {
                audioObject.Stop();
                audioObject = null;
            }
        }
    }

    private void UseStorageWhenActive()
    {
        JobHandler currentJob = null;
        FarmField currentField = null;

        if (SingleSceneSingleton<JobsManager>.Exists)
        {
            currentJob = JobsManager.GetCurrentFarmJob();
        }
        if (SingleSceneSingleton<FarmlandManager>.Exists)
        {
            currentField = FarmlandManager.GetCurrentPlayerStandingOnFarmField();
        }
        // The flag is set every frame before the state checks, and it is true only while the
        // player stands on the current job's field.
        if(currentField != null && currentJob != null)
        {
            if (currentField == currentJob.GetJobInformation().field)
            {
                ConsoleCommandsIngame.CheatNoSeedsRequired = true;
            }
            else
            {
                ConsoleCommandsIngame.CheatNoSeedsRequired = false;
            }
        }
        else
        {
            ConsoleCommandsIngame.CheatNoSeedsRequired = false;
        }

        if (CurrentState != State.Active)
        {
            return;
        }
        if (owner.sheetData.productUsage == 0)
        {
            return;
        }
        // Nothing is drained when useStorageWhenActive is off, or when the job uses no equipment
        // and the player is on the job's own field.
        if (!useStorageWhenActive || (currentJob != null && currentJob.GetJobInformation().equipmentUsed.Count <= 0 && currentField != null && currentJob != null && currentJob.GetJobInformation().field != null && currentField == currentJob.GetJobInformation().field))
        {
            return;
        }
        if (owner.playerAttachmentData.storage.GetStorageLiter(useStorageTypeWhenActive) <= 0)
        {
            return;
        }
        // The drain is productUsage per second; at 2 per second and deltaTime 0.5 it asks for 1.
        // If that removal is refused, whatever is left of that type is removed instead.
        if (!owner.playerAttachmentData.storage.TryRemoveStorageLiter(useStorageTypeWhenActive, owner.sheetData.productUsage * Time.deltaTime))
        {
            owner.playerAttachmentData.storage.TryRemoveStorageLiter(useStorageTypeWhenActive, owner.playerAttachmentData.storage.GetStorageLiter(useStorageTypeWhenActive));
        }
    }
    private void UpdateWarningImage()
    {
        if(owner == null)
        {
            return;
        }
        JobHandler currentJob = null;
        FarmField currentField = null;

        if (SingleSceneSingleton<JobsManager>.Exists)
        {
            currentJob = JobsManager.GetCurrentFarmJob();
        }
        if (SingleSceneSingleton<FarmlandManager>.Exists)
        {
            currentField = FarmlandManager.GetCurrentPlayerStandingOnFarmField();
        }
        // The alert applies only when the attachment is hitched to the player group's vehicle,
        // Active, set to use storage, and empty.
        if (owner.IsAttached && PlayerGroup.vehicle == owner.Connector.LinkedHitch.Owner.Owner && CurrentState == State.Active && useStorageWhenActive && owner.playerAttachmentData.storage.GetStorageLiter() <= 0)
        {
            if ((currentJob == null || currentField == null) ||
               (currentJob != null && (currentJob.GetJobInformation().equipmentUsed != null && currentJob.GetJobInformation().equipmentUsed.Count != 0) ||
               (currentField != null && currentJob != null && currentField != currentJob.GetJobInformation().field)))
            {
                // isDisplayingAlert keeps the alert from being shown again every frame.
                if (!isDisplayingAlert)
                {
                    InGameGUIManager.ShowAlertMessage("attachment_storage_empty_alert", string.Empty);
                    isDisplayingAlert = true;
                }
                return;
            }
        }

        // The alert is hidden as soon as the conditions above stop holding.
        if (isDisplayingAlert)
        {
            InGameGUIManager.HideAlertMessage("attachment_storage_empty_alert");
            isDisplayingAlert = false;
        }
    }
    /// <summary>
    /// The order each frame is visuals first, then the alert, then storage consumption.
    /// </summary>
    void Update()
    {
        UpdateExtraObjects();
        UpdateWarningImage();
        UseStorageWhenActive();
    }
}
