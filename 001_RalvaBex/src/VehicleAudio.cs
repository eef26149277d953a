/*
 * Drives a vehicle's engine and horn sounds from its movement state. On enable, a coroutine waits
 * for the AudioController, creates engine-on, engine-off, idle and horn AudioObjects, mutes them,
 * and subscribes to global game state changes. Each Update then blends the three engine layers'
 * volume and pitch from smoothed throttle, torque and speed, sets the horn volume, and plays start
 * or stop clips when the engine state flips. OnDisable unsubscribes, then stops and nulls all four
 * objects, which Update treats as absent until the next enable.
 */
using System.Collections;
using UnityEngine;

public class VehicleAudio : MonoBehaviour
{
    /// <summary>
    /// Source of throttle, torque, speed, engine state and the vehicle; while it is null, Update
    /// does nothing and IsEngineRunning reports false.
    /// </summary>
    [SerializeField] PlayerVehicleMovement movement;

    // Audio clips are supplied via Inspector exported variables:
    [SerializeField] string ClipEngineStart;
    [SerializeField] string ClipEngineStop;
    [SerializeField] string ClipEngineOn;
    [SerializeField] string ClipEngineOff;
    [SerializeField] string ClipEngineIdle;
    [SerializeField] string ClipVehicleHorn;

    /// <summary>
    /// Set by InitializeAudioRoutine and cleared by OnDisable; Update skips all work while any of
    /// the three engine objects is null.
    /// </summary>
    AudioObject engineOn;
    AudioObject engineOff;
    AudioObject engineIdle;
    AudioObject vehicleHorn;

    /// <summary>
    /// Kept so that re-enabling stops a still-waiting initialization before starting another, which
    /// would otherwise create a second set of sounds.
    /// </summary>
    private Coroutine initRoutine;

    // Save the engine state the previous frame, to detect changes.
    bool wasEngineRunning = false;

    /// <summary>
    /// Last smoothed values, fed back as the start of the next SmoothStep; with t = 0.3 the eased
    /// factor is 0.216, so going from 0 toward 1 gives 0.216 in one frame.
    /// </summary>
    private float prevGasInput = 0;
    private float prevTorqueNormalized = 0;
    private float prevSpeedNormalized = 0;

    /// <summary>
    /// Pitch range mapped from normalized speed; with the defaults, ratio 0 gives 0.75, 0.5 gives
    /// 1.25 and 1 gives 1.75.
    /// </summary>
    [SerializeField, Range(0.25f, 1f)] private float minEngineSoundPitch = 0.75f;
    [SerializeField, Range(1.25f, 2f)] private float maxEngineSoundPitch = 1.75f;

    /// <summary>
    /// Returns false without a movement reference, so it can be read before a vehicle is assigned.
    /// </summary>
    private bool IsEngineRunning
    {
        get
        {
            if (movement == null)
                return false;

            return movement.vehicleActionHandler.IsEngineOn;
        }
    }

    /// <summary>
    /// Initialize audio variables and prepare to reinitialize audio if necessary
    /// </summary>
    private void OnEnable()
    {
        if (initRoutine != null)
            StopCoroutine(initRoutine);

        initRoutine = StartCoroutine(InitializeAudioRoutine());
    }

    /// <summary>
    /// Wait for audio controller to exist and then generate the vehicle sounds
    /// </summary>
    private IEnumerator InitializeAudioRoutine()
    {
        // Polls once per frame until the AudioController singleton exists, since no sound can be
        // created before then.
        while (AudioController.Instance == null)
            yield return null;

        //Log any errors for audio clip names
        if (!AudioController.IsValidAudioID(ClipEngineOn) && RFSSceneUtil.Current != null)
            Debug.LogWarning("AudioController: " + "ClipEngineOn variable is not a valid Audio ID! " + ClipEngineOn);

        if (!AudioController.IsValidAudioID(ClipEngineOff) && RFSSceneUtil.Current != null)
            Debug.LogWarning("AudioController: " + "ClipEngineOff variable is not a valid Audio ID! " + ClipEngineOff);

        if (!AudioController.IsValidAudioID(ClipEngineIdle) && RFSSceneUtil.Current != null)
            Debug.LogWarning("AudioController: " + "ClipEngineIdle variable is not a valid Audio ID! " + ClipEngineIdle);

        if (!AudioController.IsValidAudioID(ClipEngineStart) && RFSSceneUtil.Current != null)
            Debug.LogWarning("AudioController: " + "ClipEngineStart variable is not a valid Audio ID! " + ClipEngineStart);

        if (!AudioController.IsValidAudioID(ClipEngineStop) && RFSSceneUtil.Current != null)
            Debug.LogWarning("AudioController: " + "ClipEngineStop variable is not a valid Audio ID! " + ClipEngineStop);
        
        if (!AudioController.IsValidAudioID(ClipVehicleHorn) && RFSSceneUtil.Current != null)
            Debug.LogWarning("AudioController: " + "ClipVehicleHorn variable is not a valid Audio ID! " + ClipVehicleHorn);

        // Only the four continuous layers keep their AudioObjects; the start and stop clips are
        // played and stopped later by ID.
        engineOn = AudioController.Play(ClipEngineOn, transform);
        engineOff = AudioController.Play(ClipEngineOff, transform);
        engineIdle = AudioController.Play(ClipEngineIdle, transform);
        vehicleHorn = AudioController.Play(ClipVehicleHorn, transform);

        // A failed creation ends the routine before subscribing and muting; Update then skips
        // engine work if an engine layer is null.
        if (engineOn == null)
        {
            Debug.LogError("EngineOn sound not created correctly, will not play audio " + transform.name);
            yield break;
        }

        if (engineOff == null)
        {
            Debug.LogError("EngineOff sound not created correctly, will not play audio");
            yield break;
        }

        if (engineIdle == null)
        {
            Debug.LogError("EngineIdle sound not created correctly, will not play audio");
            yield break;
        }

        if (vehicleHorn == null)
        {
            Debug.LogError("VehicleHorn sound not created correctly, will not play audio");
            yield break;
        }

        // Subscribed only after all four sounds exist; OnDisable removes it, so each enable adds
        // one subscription.
        GameWorldManager.Instance.onGlobalGameStateChanged += MuteAudio;

        // Resetting wasEngineRunning to false means an engine that is already on plays the start
        // clip on the first Update.
        wasEngineRunning = false;
        engineOn.volume = 0;
        engineOff.volume = 0;
        engineIdle.volume = 0;
        vehicleHorn.volume = 0;
    }

    private void OnDisable()
    {
        // Checks Exists so Instance is not touched when the manager is gone.
        if (GameWorldManager.Exists)
            GameWorldManager.Instance.onGlobalGameStateChanged -= MuteAudio;

        StopLoop(ref engineOn);
        StopLoop(ref engineOff);
        StopLoop(ref engineIdle);
        StopLoop(ref vehicleHorn);
    }

    /// <summary>
    /// Takes the field by reference so it is both stopped and nulled, which makes Update and
    /// MuteAudio treat it as absent.
    /// </summary>
    private static void StopLoop(ref AudioObject audioObject)
    {
        if (audioObject != null)
            audioObject.Stop();
        audioObject = null;
    }

    void Update()
    {
        if (!PlayerGroupManager.Exists)
            return;

        if (movement == null)
            return; //Probably dont have the vehicle yet


        //Vehicle sound does not exist
        if (engineOn == null || engineOff == null || engineIdle == null)
            return;

        // Update audio sources (engine sound) according to vehicle movement variables.
        UpdateEngineSound();

        if (vehicleHorn != null)
            UpdateHornSound();

        // Check if engine state has changed in Active Vehicle
        if (wasEngineRunning != IsEngineRunning)
        {
            // Play engine start or stop sound
            if (IsEngineRunning == true)
            {
                // Both one-shots are stopped first, so a stop clip still sounding from a quick
                // restart does not overlap the start clip.
                AudioController.Stop(ClipEngineStart);
                AudioController.Stop(ClipEngineStop);

                AudioController.Play(ClipEngineStart, this.transform);
            }
            else if (AudioController.IsPlaying(ClipEngineStart) == false)
            {
                // If the engine turns off while the start clip still plays, no stop clip plays,
                // yet wasEngineRunning is updated below, so it is not retried.
                AudioController.Play(ClipEngineStop, this.transform);
            }

            wasEngineRunning = IsEngineRunning;
        }
    }

    private void UpdateHornSound()
    {
        // While the global game state is false the horn volume is left as it is, which keeps the
        // zero set by MuteAudio.
        if (!GameWorldManager.Instance.GlobalGameState || movement.vehicle == null)
            return;

        if (movement.vehicle.isHornEnabled)
            vehicleHorn.volume = 1;
        else
            vehicleHorn.volume = 0;
    }

    /// <summary>
    /// Update the engine sound based on current conditions
    /// </summary>
    private void UpdateEngineSound()
    {
        if (!GameWorldManager.Instance.GlobalGameState)
            return;

        // A PTO attachment in work mode with the engine on forces full throttle regardless of
        // driver input.
        float gasInput = movement.GetInputThrottle();
        if (movement.vehicle.HasPTOAttachmentInWorkMode() && IsEngineRunning == true)
            gasInput = 1;

        // prevGasInput is stored only at the end, so frames with the engine off never update it.
        float gasInputSmooth = Mathf.SmoothStep(prevGasInput, gasInput, 0.3f);

        float averageAbsMotorTorque = movement.GetAverageAbsoluteMotorTorque();
        float maxMotorTorque = movement.sheetData.maxMotorTorque; // Variable Speed is controlled by this value
        //Ensure engine increases speed even while putting down product
        if (movement.vehicle.IsInWorkMode())
            averageAbsMotorTorque = maxMotorTorque;

        // Example: average 150 of max 300 gives 0.5 before smoothing; in work mode the ratio is 1.
        float torqueNormalized = averageAbsMotorTorque / maxMotorTorque;
        torqueNormalized = Mathf.SmoothStep(prevTorqueNormalized, torqueNormalized, 0.3f);
        prevTorqueNormalized = torqueNormalized;



        float speed = movement.currentSpeed; 
        // Forward and reverse use separate maxima chosen by the sign of the current speed; speed 5
        // with driveSpeed 10 gives 0.5. Mathf.Lerp clamps its factor, so ratios outside 0..1 give
        // the end pitches.
        float maxSpeed = speed >= 0 ? movement.sheetData.driveSpeed : movement.sheetData.driveSpeedReverse;

        // A working PTO attachment pins speed at its maximum, so the ratio becomes 1 and the pitch
        // climbs toward the top.
        if (movement.vehicle.HasPTOAttachmentInWorkMode())
            speed = maxSpeed;

        float speedNormalized = speed / maxSpeed;

        speedNormalized = Mathf.SmoothStep(prevSpeedNormalized, speedNormalized, 0.3f);
        prevSpeedNormalized = speedNormalized;


        // With the engine off, playing layers glide down in pitch, and Pause(1f) is called only
        // once IsPlayingEngineAudio finds none playing and every pitch at or below 0.1.
        if (!IsEngineRunning)
        {
            ApplyEngineDisabledReducePitchEffect(engineOn);
            ApplyEngineDisabledReducePitchEffect(engineOff);
            ApplyEngineDisabledReducePitchEffect(engineIdle);

            if (!IsPlayingEngineAudio())
            {
                engineOn.Pause(1f);
                engineOff.Pause(1f);
                engineIdle.Pause(1f);
            }

            return;
        }

        // A layer that is not playing while the engine runs, for example after being paused,
        // restarts with Play(0f).
        if (engineOn.IsPlaying() == false)
            engineOn.Play(0f);

        if (engineOff.IsPlaying() == false)
            engineOff.Play(0f);

        if (engineIdle.IsPlaying() == false)
            engineIdle.Play(0f);
        

        if (engineOn)
        {
            // Volume is throttle magnitude times load; gas 0.5 and torque 0.8 give 0.4.
            float volumeValue = Mathf.Abs(gasInputSmooth) * torqueNormalized;
            engineOn.volume = Mathf.Clamp01(volumeValue);

            // The pitch eases toward the speed target by deltaTime * 5 of the gap, about 8% per
            // frame at 60 fps.
            engineOn.pitch = Mathf.Lerp(engineOn.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, speedNormalized), Time.deltaTime * 5);
        }

        if (engineOff)
        {
            // Fills what engineOn leaves, scaled by speed; engineOn 0.4 and speed 0.5 give 0.6 *
            // 0.5 = 0.3.
            float volumeValue = (1f - engineOn.volume) * speedNormalized;
            engineOff.volume = Mathf.Clamp01(volumeValue);

            engineOff.pitch = Mathf.Lerp(engineOff.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, speedNormalized), Time.deltaTime * 5);
        }

        if (engineIdle)
        {
            // With engineOn 0.4 and engineOff 0.3, idle is 1 - 0.6 * 0.3 = 0.82, so it only gets
            // quiet when engineOff is high and engineOn low.
            float volumeValue = 1 - (1 - engineOn.volume) * engineOff.volume;
            engineIdle.volume = Mathf.Clamp01(volumeValue);
            engineIdle.pitch = Mathf.Lerp(engineIdle.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, speedNormalized), Time.deltaTime * 5);
        }

        // Save input to smoothen out gas input
        prevGasInput = gasInputSmooth;
    }

    /// <summary>
    /// Only a false state mutes; on true, UpdateEngineSound and UpdateHornSound set the volumes
    /// again on their next run.
    /// </summary>
    private void MuteAudio(bool state)
    {
        if (state == false)
        {
            if (engineOn != null)
                engineOn.volume = 0;

            if (engineOff != null)
                engineOff.volume = 0;

            if (engineIdle != null)
                engineIdle.volume = 0;

            if (vehicleHorn != null)
                vehicleHorn.volume = 0;
        }
    }

    /// <summary>
    /// Used only on the engine-off path; returns true while any engine layer plays or keeps a pitch
    /// above 0.1.
    /// </summary>
    private bool IsPlayingEngineAudio()
    {
        //Are any sounds playing
        if (engineOn.IsPlaying() || engineOff.IsPlaying() || engineIdle.IsPlaying())
            return true;

        //Are any audios at a higher pitch than 0 to reduce the pitch of, the lower the threshold the longer audio playes at low pitch till vehicle becomes muted (0.1f will not fully mute)
        if (engineOn.pitch > 0.1f || engineOff.pitch > 0.1f || engineIdle.pitch > 0.1f)
            return true;

        return false;
    }

    /// <summary>
    /// Called each frame while the engine is off; at 60 fps a pitch of 1.0 drops to about 0.92
    /// after one frame, moving 5/60 of the way to zero.
    /// </summary>
    private void ApplyEngineDisabledReducePitchEffect(AudioObject audioObject)
    {
        if (audioObject == null || audioObject.primaryAudioSource == null)
            return;

        //Only lower the pitch if the audio is playing otherwise we can mute them fully
        if (audioObject.IsPlaying())
        {
            audioObject.pitch = Mathf.Lerp(audioObject.pitch, 0, Time.deltaTime * 5);
        }
    }
}
