/*
 * Plays and stops groups of particle systems on a vehicle depending on whether a front attachment
 * is connected, whether the vehicle is moving and whether the attachment reports harvesting. Awake
 * finds the PlayerVehicle on the same object, activates every particle GameObject and stops all
 * systems, so each group starts idle. Each frame Update tracks attach and detach. It then asks
 * ShouldPlayParticles for every settings group and calls Play or Stop only when the group's
 * current state differs from the wanted one. OnDisable stops everything.
 */
using UnityEngine;

public class VehicleParticles : MonoBehaviour
{
    /// <summary>
    /// One group of particle systems that are started and stopped together, with flags that add
    /// conditions to playing.
    /// </summary>
    [System.Serializable]
    public struct VehicleParticlesSettings
    {
        public bool onlyPlayWhenDriving;
        public bool onlyPlayWhenHarvesting;
        public ParticleSystem[] particles;
    }

    [SerializeField] private VehicleParticlesSettings[] particleSettings;

    private float storageCheckCooldown = 1f;
    private PlayerVehicle owner;
    private double previousStorageAmount;
    private float timeSinceStorageChecked;
    private bool frontAttachmentIsConnected;

    void Awake()
    {
        owner = GetComponent<PlayerVehicle>();
        if (owner == null)
        {
            Debug.LogError("VehicleParticles script is not attached to a vehicle.");
            return;
        }

        EnableParticleGameObjects();
        DisableAllParticles();
    }

    private void Update()
    {
        // Check if we should aktivate the update loop
        if (!frontAttachmentIsConnected && owner.frontAttachmentController.ConnectedAttachment != null)
        {
            // On the frame the attachment appears, its current storage liters are recorded and the
            // connected flag is set; on detach the flag is cleared.
            previousStorageAmount = owner.frontAttachmentController.ConnectedAttachment.playerAttachmentData.storage.GetStorageLiter();
            frontAttachmentIsConnected = true;
        }
        else if (frontAttachmentIsConnected && owner.frontAttachmentController.ConnectedAttachment == null)
        {
            frontAttachmentIsConnected = false;
        }

        //only do logic if attachment is connected
        for (int i = 0; i < particleSettings.Length; i++)
        {
            bool onlyPlayWhenStorageIncreases = particleSettings[i].onlyPlayWhenHarvesting;
            bool onlyPlayWhenDriving = particleSettings[i].onlyPlayWhenDriving;

            // A group never plays while no front attachment is connected, whatever its flags.
            bool playParticles = ShouldPlayParticles(onlyPlayWhenDriving, onlyPlayWhenStorageIncreases) && frontAttachmentIsConnected;

            // Play is issued only when every system in the group is stopped, and Stop only when at
            // least one is running, so a group with some systems playing is left as it is when it
            // should play.
            if (playParticles && AreParticlesStopped(particleSettings[i]))
            {
                EnableParticles(particleSettings[i]);
            }
            else if (!playParticles && !AreParticlesStopped(particleSettings[i]))
            {
                DisableParticles(particleSettings[i]);
            }
        }
    }

    private void EnableParticleGameObjects()
    {
        for (int i = 0; i < particleSettings.Length; i++)
        {
            for (int j = 0; j < particleSettings[i].particles.Length; j++)
            {
                particleSettings[i].particles[j].gameObject.SetActive(true);
            }
        }
    }

    private bool ShouldPlayParticles(bool onlyPlayWhenDriving, bool onlyPlayWhenStorageIncreases)
    {
        PlayerVehicleMovement vehicleMovement = owner.vehicleMovement;
        AttachmentParticles attachmentParticles = null;
        AttachmentParticlesTripleState attachmentParticlesTripleState = null;

        // The attachment's particle components are read only while connected; otherwise both stay
        // null and the harvesting checks below pass.
        if(frontAttachmentIsConnected)
        {
            attachmentParticles = owner.frontAttachmentController.ConnectedAttachment.attachmentParticles;
            attachmentParticlesTripleState = owner.frontAttachmentController.ConnectedAttachment.attachmentParticlesTripleState;
        }

        //Conditions_carryLoad
        if (onlyPlayWhenDriving && vehicleMovement == null)
        {
            return false;
        }

        // Uses the absolute speed, so reversing counts too: a speed of -3 passes, while 1.5 in
        // either direction fails.
        if (onlyPlayWhenDriving && Mathf.Abs(vehicleMovement.currentSpeed) < 2f)
        {
            return false;
        }

        //Harvesting conditions
        if (onlyPlayWhenStorageIncreases && attachmentParticles != null && !attachmentParticles.isHarvesting)
        {
            return false;
        }

        // Each harvesting component that is present must report harvesting; when neither is
        // present, the harvesting flag does not block playback.
        if (onlyPlayWhenStorageIncreases && attachmentParticlesTripleState != null && !attachmentParticlesTripleState.isHarvesting)
        {
            return false;
        }

        return true;
    }

    private void OnDisable()
    {
        DisableAllParticles();
    }

    private void DisableAllParticles()
    {
        for (int i = 0; i < particleSettings.Length; i++)
        {
            DisableParticles(particleSettings[i]);
        }
    }

    private void DisableParticles(VehicleParticlesSettings particleSettings)
    {
        for (int i = 0; i < particleSettings.particles.Length; i++)
        {
            // StopEmitting with children included halts new emission on each system and its
            // children while live particles play out.
            particleSettings.particles[i].Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
    }

    private void EnableParticles(VehicleParticlesSettings particleSettings)
    {
        for (int i = 0; i < particleSettings.particles.Length; i++)
        {
            // Play(true) also starts child particle systems.
            particleSettings.particles[i].Play(true);
        }
    }

    private bool AreParticlesStopped(VehicleParticlesSettings particleSettings)
    {
        for (int i = 0; i < particleSettings.particles.Length; i++)
        {
            if (!particleSettings.particles[i].isStopped)
            {
                return false;
            }
        }

        return true;
    }
}
