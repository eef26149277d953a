/*
 * Plays and stops groups of particle systems on a vehicle attachment depending on whether the
 * attachment is working. Each frame, Update checks every settings entry against four things: the
 * action's state, the towing vehicle's speed, a storage-growth timer and the action's extra
 * objects. It toggles an entry's particles only when that entry's playing state has to change. All
 * entries share one timer: crop-reap events and rises in stored volume start it, and it stays open
 * for one second after the last rise. isHarvesting reports that same window.
 */
using UnityEngine;

public class AttachmentParticles : MonoBehaviour 
{
    /// <summary>
    /// One group of particle systems with its play conditions; harvestType ties the group to reap
    /// events of the matching crop type.
    /// </summary>
    [System.Serializable]
    public struct AttachmentParticlesSettings
    {
        public bool onlyPlayWhenDriving;
        public bool onlyPlayWhenHarvesting;
        public FarmStorageType harvestType;
        public ParticleSystem [] particles;
    }
    
    [SerializeField]
    AttachmentParticlesSettings[] particleSettings;
    
    [SerializeField]
    BaseVehicleAttachmentAction action;
    
    /// <summary>
    /// Found on the same GameObject in Awake; when missing, every lifecycle method exits early.
    /// </summary>
    VehicleAttachment owner;
    
    GameObject[] extraObjects;
    
    /// <summary>
    /// Storage volume seen at the previous storage check, so each check compares against the last
    /// reading rather than a fixed baseline.
    /// </summary>
    double previousStorageAmount;
    
    /// <summary>
    /// Length in seconds of the harvesting window; timeSinceStorageChecked counts toward it only
    /// while timerStarted is set.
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
        
        // Activates every particle GameObject and then stops emission, so the systems start silent
        // and Update can later start them with Play alone.
        EnableParticleGameObjects();
        DisableAllParticles();
        
        // An action assigned in the Inspector is kept; otherwise the first action with extra
        // objects is taken, and if none exists Update does nothing.
        if (action == null)
        {
            action = GetAction();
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
        
        // Seeds the baseline so that storage already held when the component is enabled does not
        // count as a rise on the first check.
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
        
        // Closes the harvesting window, so isHarvesting reads false and the next enable starts
        // from a clean timer.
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
            
            bool shouldPlay = ShouldPlayParticles(onlyPlayWhenDriving, onlyPlayWhenHarvesting, storageType);
            
            // Play runs only when every system in the entry is stopped, and Stop only when some
            // system still runs, so systems are not restarted each frame.
            if (shouldPlay && AreParticlesStopped(particleSettings[i]))
            {
                EnableParticles(particleSettings[i]);
            }
            else if (!shouldPlay && !AreParticlesStopped(particleSettings[i]))
            {
                DisableParticles(particleSettings[i]);
            }
        }
    }

    void EnableParticleGameObjects()
    {
        for (int j = 0; j < particleSettings.Length; j++)
        {
            for (int k = 0; k < particleSettings[j].particles.Length; k++)
            {
                particleSettings[j].particles[k].gameObject.SetActive(true);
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
    
    void DisableParticles(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particles.Length; j++)
        {
            // StopEmitting lets live particles finish their lifetime instead of vanishing; true
            // applies the stop to child systems too.
            particleSettings.particles[j].Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
    }
    
    void EnableParticles(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particles.Length; j++)
        {
            particleSettings.particles[j].Play(true);
        }
    }
    
    bool AreParticlesStopped(AttachmentParticlesSettings particleSettings)
    {
        for (int j = 0; j < particleSettings.particles.Length; j++)
        {
            if (particleSettings.particles[j].isStopped == false)
            {
                return false;
            }
        }
        
        return true;
    }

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
    
    bool ShouldPlayParticles(bool onlyPlayWhenDriving, bool onlyPlayWhenStorageIncreases, FarmStorageType storageType)
    {
        // Null when the attachment is not hitched; the first check below stops driving-only
        // entries before vehicleMovement is read for its speed.
        PlayerVehicleMovement vehicleMovement = GetVehicleMovement();
        
        if (onlyPlayWhenDriving && vehicleMovement == null)
        {
            return false;
        }

        if (action != null && action.CurrentState != BaseAction.State.Active)
        {
            return false;
        }
        
        if (onlyPlayWhenDriving && Mathf.Abs(vehicleMovement.currentSpeed) < 2)
        {
            return false;
        }
        
        // Comes after the cheaper checks, so the storage timer and baseline advance only on frames
        // where the entry could otherwise play.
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
    /// Returns true while the harvesting window is open, and opens it when stored volume rose since
    /// the previous call. Example: with the timer off, a reading of 105 after 100 starts the timer
    /// and returns true. Calls within the next second return true even without growth, and each
    /// further rise resets the elapsed time to 0. The first call after a full second without a rise
    /// closes the window and returns false, unless that same call sees another rise.
    /// </summary>
    bool HasStorageIncreasedSinceLastTime()
    {
        if (timerStarted)
        {
            timeSinceStorageChecked += Time.deltaTime;
        }
        
        double currentStorageAmount = owner.playerAttachmentData.storage.GetStorageLiter ();
        double previousStorageAmount = this.previousStorageAmount;
        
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
    /// A reap of a not-yet-harvested crop whose type matches any entry opens the window at once,
    /// before the storage reading has risen.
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
    
    PlayerVehicleMovement GetVehicleMovement()
    {
        // Walks connector, hitch, hitch owner and its movement, returning null at the first
        // missing link.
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
    
    public bool isHarvesting
    {
        get
        {
            return action != null && action.CurrentState == BaseAction.State.Active && timerStarted && timeSinceStorageChecked < storageCheckCooldown;
        }
    }
}
