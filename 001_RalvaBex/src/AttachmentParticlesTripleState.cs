/*
 * Keeps two particle groups per settings entry and plays the one that matches the triple-state
 * action's current state. A separate base action decides whether the attachment is working at all.
 * The triple-state action supplies the current state and the extra objects that must be active.
 * Each frame, Update evaluates state two and state three for every entry against that state, the
 * towing vehicle's speed and a shared one-second storage-growth window. Crop-reap events and rises
 * in stored volume open that window. isHarvesting reports the window while state two or three is
 * current.
 */
using UnityEngine;

public class AttachmentParticlesTripleState : MonoBehaviour 
{
    [System.Serializable]
    public struct AttachmentParticlesSettings
    {
        public bool onlyPlayWhenDriving;
        public bool onlyPlayWhenHarvesting;
        public FarmStorageType harvestType;
        /// <summary>
        /// Played while the action's current state is stateTwo; particlesStateThree is the group
        /// for stateThree.
        /// </summary>
        public ParticleSystem[] particlesStateTwo;
        public ParticleSystem[] particlesStateThree;
    }
    
    [SerializeField]
    AttachmentParticlesSettings[] particleSettings;
    
    [SerializeField]
    TripleStateAttachmentAction action;
    
    [SerializeField]
    BaseVehicleAttachmentAction baseAction;
    
    VehicleAttachment owner;
    
    /// <summary>
    /// Taken from the triple-state action, not from the base action.
    /// </summary>
    GameObject[] extraObjects;
    
    /// <summary>
    /// Storage volume seen at the previous storage check; each check compares against this last
    /// reading.
    /// </summary>
    double previousStorageAmount;
    
    /// <summary>
    /// Length in seconds of the harvesting window; the elapsed time grows only while timerStarted
    /// is set.
    /// </summary>
    float storageCheckCooldown = 1;
    float timeSinceStorageChecked;
    bool timerStarted;
    
    void Awake()
    {
        owner = GetComponent<VehicleAttachment>();
        if (owner == null)
        {
            Debug.LogError("AttachmentParticles script is not attached to an attachment.");
            return;
        }
        
        // Activates both groups' GameObjects and then stops emission, so every system starts
        // silent and can later be started with Play alone.
        EnableParticleGameObjects();
        DisableAllParticles();
        
        // The base action is looked up when not assigned; the state checks treat a missing one
        // as not active.
        if (baseAction == null)
        {
            baseAction = GetAction();
        }
        
        // Without a triple-state action the component logs an error and stays idle: extraObjects
        // stays unset and Update returns at once.
        if (action == null)
        {
            Debug.LogError("No triplestate defined.");
            return;
        }
        
        if (action != null)
        {
            extraObjects = action.extraObjects;
        }
    }
    
    void OnEnable()
    {
        if (owner == null)
        {
            return;
        }
        
        if (owner.cropInteractors == null)
        {
            return;
        }
        
        for (int i = 0; i < owner.cropInteractors.Length; i++)
        {
            owner.cropInteractors[i].OnReapCropEvent += OnReapCrop;
        }
        
        // Seeds the baseline so that storage already held at enable time is not taken for a rise.
        previousStorageAmount = owner.playerAttachmentData.storage.GetStorageLiter();
    }
    
    void OnDisable()
    {
        if (owner == null)
        {
            return;
        }
        
        if (owner.cropInteractors == null)
        {
            return;
        }
        
        for (int i = 0; i < owner.cropInteractors.Length; i++)
        {
            owner.cropInteractors[i].OnReapCropEvent -= OnReapCrop;
        }
        
        // Closes the harvesting window so isHarvesting reads false until a new rise or reap.
        timerStarted = false;
        timeSinceStorageChecked = storageCheckCooldown;
        
        DisableAllParticles();
    }
    
    void Update()
    {
        if (action == null)
        {
            return;
        }
        
        for (int i = 0; i < particleSettings.Length; i++)
        {
            bool onlyPlayWhenHarvesting = particleSettings[i].onlyPlayWhenHarvesting;
            bool onlyPlayWhenDriving = particleSettings[i].onlyPlayWhenDriving;
            FarmStorageType storageType = particleSettings[i].harvestType;
            
            // Each predicate compares the current state before it touches the storage timer. So
            // when stateTwo and stateThree differ, at most one of them advances the timer for an
            // entry per frame.
            bool shouldPlayStateTwo = ShouldPlayParticlesStateTwo(onlyPlayWhenDriving, onlyPlayWhenHarvesting, storageType);
            bool shouldPlayStateThree = ShouldPlayParticlesStateThree(onlyPlayWhenDriving, onlyPlayWhenHarvesting, storageType);
            
            // AreParticlesStopped covers both arrays, so a state's particles start only once every
            // system of both states reports stopped. After a state switch, the new group can
            // therefore start on a later frame than the old one stops.
            if (shouldPlayStateTwo && AreParticlesStopped(particleSettings[i]))
            {
                EnableParticlesStateTwo(particleSettings[i]);
            }
            else if (!shouldPlayStateTwo && !AreParticlesStopped(particleSettings[i]))
            {
                DisableParticlesStateTwo(particleSettings[i]);
            }
            
            if (shouldPlayStateThree && AreParticlesStopped(particleSettings[i]))
            {
                EnableParticlesStateThree(particleSettings[i]);
            }
            else if (!shouldPlayStateThree && !AreParticlesStopped(particleSettings[i]))
            {
                DisableParticlesStateThree(particleSettings[i]);
            }
        }
    }
    
    /// <summary>
    /// Both arrays of every entry are activated, since either group may be played later.
    /// </summary>
    void EnableParticleGameObjects()
    {
        for (int j = 0; j < particleSettings.Length; j++)
        {
            for (int k = 0; k < particleSettings[j].particlesStateTwo.Length; k++)
            {
                particleSettings[j].particlesStateTwo[k].gameObject.SetActive(true);
            }
            
            for (int k = 0; k < particleSettings[j].particlesStateThree.Length; k++)
            {
                particleSettings[j].particlesStateThree[k].gameObject.SetActive(true);
            }
        }
    }
    
    void DisableAllParticles()
    {
        for (int j = 0; j < particleSettings.Length; j++)
        {
            DisableParticles(particleSettings[j]);
        }
    }
    
    /// <summary>
    /// Stops both groups at once; startup and disable use this, while Update stops one group at a
    /// time through the state-specific versions.
    /// </summary>
    void DisableParticles(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particlesStateTwo.Length; j++)
        {
            // StopEmitting lets live particles finish their lifetime; true also stops child
            // systems.
            particleSettings.particlesStateTwo[j].Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
        
        for (int j = 0; j < particleSettings.particlesStateThree.Length; j++)
        {
            particleSettings.particlesStateThree[j].Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
    }
    
    void DisableParticlesStateTwo(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particlesStateTwo.Length; j++)
        {
            particleSettings.particlesStateTwo[j].Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
    }
    
    void DisableParticlesStateThree(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particlesStateThree.Length; j++)
        {
            particleSettings.particlesStateThree[j].Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
    }
    
    void EnableParticlesStateTwo(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particlesStateTwo.Length; j++)
        {
            particleSettings.particlesStateTwo[j].Play(true);
        }
    }
    
    void EnableParticlesStateThree(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particlesStateThree.Length; j++)
        {
            particleSettings.particlesStateThree[j].Play(true);
        }
    }
    
    /// <summary>
    /// A running system in either array makes the whole entry count as playing.
    /// </summary>
    bool AreParticlesStopped(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particlesStateTwo.Length; j++)
        {
            if (particleSettings.particlesStateTwo[j].isStopped == false)
            {
                return false;
            }
        }
        
        for (int j = 0; j < particleSettings.particlesStateThree.Length; j++)
        {
            if (particleSettings.particlesStateThree[j].isStopped == false)
            {
                return false;
            }
        }
        
        return true;
    }
    
    /// <summary>
    /// Returns the first action with a non-empty extraObjects array, or null when none qualifies;
    /// the result serves only as the base action.
    /// </summary>
    BaseVehicleAttachmentAction GetAction()
    {
        BaseVehicleAttachmentAction[] actions = owner.GetActions();
        
        for (int j = 0; j < actions.Length; j++)
        {
            if (actions[j].extraObjects != null && actions[j].extraObjects.Length > 0)
            {
                return actions[j];
            }
        }
        
        return null;
    }
    
    bool ShouldPlayParticlesStateTwo(bool onlyPlayWhenDriving, bool onlyPlayWhenStorageIncreases, FarmStorageType storageType)
    {
        // Null when the attachment is not hitched; the check below drops driving-only entries
        // before the speed is read.
        PlayerVehicleMovement vehicleMovement = GetVehicleMovement();
        
        if (onlyPlayWhenDriving && vehicleMovement == null)
        {
            return false;
        }
        
        if (baseAction == null || baseAction.CurrentState != BaseAction.State.Active)
        {
            return false;
        }
        
        // Only the group whose state is the action's current one can pass; the other predicate
        // returns false here.
        if (action != null && action.currentActiveState != action.stateTwo)
        {
            return false;
        }
        
        // Speed below 2 in either direction counts as standing still.
        if (onlyPlayWhenDriving && Mathf.Abs(vehicleMovement.currentSpeed) < 2)
        {
            return false;
        }
        
        // Placed after the cheaper checks, so the timer and baseline advance only when this
        // state's group could otherwise play.
        if (onlyPlayWhenStorageIncreases && !HasStorageIncreasedSinceLastTime())
        {
            return false;
        }
        
        if (!ExtraObjectsAreActive())
        {
            return false;
        }
        
        return true;
    }
    
    bool ShouldPlayParticlesStateThree(bool onlyPlayWhenDriving, bool onlyPlayWhenStorageIncreases, FarmStorageType storageType)
    {
        PlayerVehicleMovement vehicleMovement = GetVehicleMovement();
        
        if (onlyPlayWhenDriving && vehicleMovement == null)
        {
            return false;
        }
        
        if (baseAction == null || baseAction.CurrentState != BaseAction.State.Active)
        {
            return false;
        }
        
        if (action != null && action.currentActiveState != action.stateThree)
        {
            return false;
        }
        
        if (onlyPlayWhenDriving && Mathf.Abs(vehicleMovement.currentSpeed) < 2)
        {
            return false;
        }
        
        if (onlyPlayWhenStorageIncreases && !HasStorageIncreasedSinceLastTime())
        {
            return false;
        }
        
        if (!ExtraObjectsAreActive())
        {
            return false;
        }
        
        return true;
    }
    
    bool ExtraObjectsAreActive()
    {
        // With no extra objects the check passes; otherwise every object's own activeSelf flag
        // must be set.
        if (extraObjects == null) return true;
        
        for (int i = 0; i < extraObjects.Length; i++)
        {
            if (!extraObjects[i].activeSelf)
            {
                return false;
            }
        }
        
        return true;
    }
    
    /// <summary>
    /// Returns true while the one-second window is open, and opens it on a rise in stored volume.
    /// Example: with the timer off, a reading of 105 after 100 starts the timer and returns true.
    /// Calls within the next second return true even without growth, and each rise resets the
    /// elapsed time to 0. The first call after a second without a rise closes the window and
    /// returns false, unless that call itself sees a rise.
    /// </summary>
    bool HasStorageIncreasedSinceLastTime()
    {
        if (timerStarted)
        {
            timeSinceStorageChecked += Time.deltaTime;
        }
        
        double currentStorageAmount = owner.playerAttachmentData.storage.GetStorageLiter ();
        double previousStorageAmount = this.previousStorageAmount;
        
        // Baseline moves on every call, whichever branch follows.
        this.previousStorageAmount = currentStorageAmount;
        
        if (timerStarted && timeSinceStorageChecked < storageCheckCooldown)
        {
            if (currentStorageAmount > previousStorageAmount)
            {
                timeSinceStorageChecked = 0;
            }
            
            return true;
        }
        else
        {
            // Window expired: the timer resets, so a rise seen below starts a fresh one-second
            // window.
            if (timerStarted)
            {
                timerStarted = false;
                timeSinceStorageChecked = 0;
            }
            
            if (currentStorageAmount > previousStorageAmount)
            {
                timerStarted = true;
                
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// A reap of a not-yet-harvested crop whose type matches any entry opens the window before the
    /// storage reading rises.
    /// </summary>
    void OnReapCrop(FieldCrop crop)
    {
        for (int i = 0; i < particleSettings.Length; i++)
        {
            FieldCropType cropType = crop.Type;
            
            if (particleSettings[i].harvestType.GetFieldCropType() == cropType)
            {
                if (!crop.IsHarvested)
                {
                    timerStarted = true;
                    timeSinceStorageChecked = 0;
                }
            }
        }
    }
    
    /// <summary>
    /// Walks connector, hitch, hitch owner and its movement, returning null at the first missing
    /// link.
    /// </summary>
    PlayerVehicleMovement GetVehicleMovement()
    {
        if (owner.Connector.LinkedHitch == null)
        {
            return null;
        }
        
        if (owner.Connector.LinkedHitch.Owner == null)
        {
            return null;
        }
        
        if (owner.Connector.LinkedHitch.Owner.OwnerMovement == null)
        {
            return null;
        }
        
        return owner.Connector.LinkedHitch.Owner.OwnerMovement;
    }
    
    /// <summary>
    /// Unlike the play checks, this ignores the base action; it needs state two or three to be
    /// current and the window to be open.
    /// </summary>
    public bool isHarvesting
    {
        get
        {
            if (action != null)
            {
                if (action.currentActiveState == action.stateTwo || action.currentActiveState == action.stateThree)
                {
                    return timerStarted && timeSinceStorageChecked < storageCheckCooldown;
                }
            }
            
            return false;
        }
    }
}
