/*
 * Plays an attachment's looping work sound, keeping one audio object paused at volume 0 until
 * conditions allow it. Awake reads the clip ID from the attachment datasheet, and Setup picks the
 * action and gating flags for that clip. OnEnable then restarts a coroutine that creates the audio
 * object. Update asks ShouldPlayAudio each frame and pauses or unpauses the object. The storage
 * check shares previousStorageAmount and a short timer across frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttachmentAudio : MonoBehaviour
{
    /// <summary>
    /// Replaced in Awake by the datasheet value, so the inspector value is not used.
    /// </summary>
    [SerializeField] private string audioClip;
    [SerializeField] private BaseVehicleAttachmentAction action;
    [SerializeField] private bool onlyPlayWhenDriving;
    /// <summary>
    /// When set, the sound runs only while the attachment's stored litres rise, with a short hold
    /// after each rise.
    /// </summary>
    [SerializeField] private bool onlyPlayWhenStorageIncreases;
    [Tooltip("Audio only activates when these objects are active.")]
    [SerializeField] private GameObject[] extraObjects;

    private AudioObject audioObject;
    private VehicleAttachment owner;
    private double previousStorageAmount;
    /// <summary>
    /// Seconds, unscaled, that a detected storage rise keeps the sound on before storage is read
    /// again.
    /// </summary>
    private float storageCheckCooldown = 0.2f;
    private float timeSinceStorageChecked;
    private Coroutine initRoutine;
    private bool timerStarted;

    private void Awake()
    {
        owner = GetComponent<VehicleAttachment>();

        if (owner == null)
        {
            Debug.LogError("AttachmentAudio script is not attached to an attachment.");
        }

        // The datasheet is looked up by the attachment's identifier, so the clip and flags follow
        // the attachment type.
        audioClip = DataSheet.AttachmentModel.GetById(owner.AttachmentIdentifier).audioClip;
        Setup(audioClip);
    }

    private void OnEnable()
    {
        if (initRoutine != null)
        {
            StopCoroutine(initRoutine);
        }

        // Restarting on each enable stops any coroutine left over from an earlier enable.
        initRoutine = StartCoroutine(InitializeAudioRoutine());
    }

    private IEnumerator InitializeAudioRoutine()
    {
        // AudioController.Play needs the singleton, so this polls once per frame until it exists.
        while (SingletonMonoBehaviour<AudioController>.Instance == null)
        {
            yield return null;
        }

        if (audioClip == null || audioClip == string.Empty)
        {
            yield break;
        }

        // An unknown ID only logs a warning, and only while a scene is current; playing is still
        // attempted.
        if (!AudioController.IsValidAudioID(audioClip))
        {
            if (RFSSceneUtil.Current != null)
            {
                Debug.LogWarning("AudioController: AudioClip variable is not a valid Audio ID (this is set in the attachment datasheet)! " + audioClip);
            }
        }

        // Stops an object left from a previous enable, so re-enabling never stacks two sounds.
        if (audioObject != null)
        {
            audioObject.Stop();
        }

        audioObject = AudioController.Play(audioClip, transform);

        if (audioObject == null)
        {
            Debug.LogError("Attachment sound not created correctly, will not play audio" + transform.name);
            yield break;
        }

        // Subscribed only after a successful Play; OnDisable's removal is a no-op if this line
        // never ran.
        SingleSceneSingleton<GameWorldManager>.Instance.onGlobalGameStateChanged += MuteAudio;

        // Starts paused and silent so that Update alone decides when it becomes audible.
        audioObject.Pause();
        audioObject.volume = 0f;

        // Baseline for the first storage comparison, so storage present before enabling does not
        // count as a rise.
        previousStorageAmount = owner.playerAttachmentData.storage.GetStorageLiter();
    }

    private void OnDisable()
    {
        if (initRoutine != null)
        {
            StopCoroutine(initRoutine);
        }

        // Unsubscribes only while the manager exists, so no new instance is fetched during
        // teardown.
        if (SingleSceneSingleton<GameWorldManager>.Exists)
        {
            SingleSceneSingleton<GameWorldManager>.Instance.onGlobalGameStateChanged -= MuteAudio;
        }
    }

    private void Update()
    {
        if (audioObject == null)
        {
            return;
        }

        // With no action chosen in Setup, the sound stays paused and silent.
        if (action == null)
        {
            return;
        }

        bool isDriving = ShouldPlayAudio();

        // Now toggle this audioObject instance accordingly.
        if (isDriving && audioObject.IsPaused(true))
        {
            // Volume is restored here because pausing and MuteAudio both set it to 0.
            audioObject.Unpause();
            audioObject.volume = 1f;
        }
        else if (!isDriving && !audioObject.IsPaused(true))
        {
            audioObject.Pause();
            audioObject.volume = 0f;
        }
    }

    private void Setup(string audioClip)
    {
        if (audioClip == null || audioClip == string.Empty)
        {
            return;
        }

        // Takes the first action that has extra objects; its list replaces the serialized one.
        action = GetAction();

        if (action != null)
        {
            extraObjects = action.extraObjects;
        }

        // The clip ID sets the two gating flags. For example, "AttachmentPlowing" needs driving,
        // while "AttachmentHarvesting" needs rising storage.
        switch (audioClip)
        {
            case "AttachmentCultivating":
                onlyPlayWhenDriving = true;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentFertilizer":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentForageHarvesting":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = true;
                break;
            case "AttachmentHarvesting":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = true;
                break;
            case "AttachmentManureSpreader":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentMower":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentPesticide":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentPlowing":
                onlyPlayWhenDriving = true;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentSlurry":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentSowing":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentTedderLiner":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            case "AttachmentWatering":
                onlyPlayWhenDriving = false;
                onlyPlayWhenStorageIncreases = false;
                break;
            // Unrecognised IDs log an error and get both conditions.
            default:
                Debug.LogError("Unknown audioclip!");
                onlyPlayWhenDriving = true;
                onlyPlayWhenStorageIncreases = true;
                break;
        }
    }

    private BaseVehicleAttachmentAction GetAction()
    {
        // Actions with a null or empty extraObjects array are skipped; null results if none
        // qualify.
        BaseVehicleAttachmentAction[] actions = owner.GetActions();

        for (var i = 0; i < actions.Length; i++)
        {
            if (actions[i].extraObjects != null && actions[i].extraObjects.Length > 0)
                return actions[i];
        }

        return null;
    }

    private bool ShouldPlayAudio()
    {
        PlayerVehicleMovement vehicleMovement = GetVehicleMovement();

        // A false global game state silences the sound whatever else holds.
        if (SingleSceneSingleton<GameWorldManager>.Exists && !SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState)
        {
            return false;
        }

        // This runs before the speed check, so vehicleMovement is non-null when its speed is read.
        if ( onlyPlayWhenDriving && vehicleMovement == null)
        {
            return false;
        }

        if (action != null && action.CurrentState != BaseAction.State.Active)
        {
            return false;
        }

        // Speed magnitude under 2 counts as standing still, in either direction.
        if (onlyPlayWhenDriving && Mathf.Abs(vehicleMovement.currentSpeed) < 2)
        {
            return false;
        }

        // Runs last but one, so the storage baseline and timer advance only on frames that reach
        // it.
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
    
    private bool ExtraObjectsAreActive()
    {
        if (extraObjects == null)
        {
            return true;
        }

        // Every listed object must be active itself; one inactive object mutes the sound.
        for (int i = 0; i < extraObjects.Length; i++)
        {
            if (!extraObjects[i].activeSelf)
            {
                return false;
            }
        }

        return true;
    }

    private bool HasStorageIncreasedSinceLastTime()
    {
        if (timerStarted)
        {
            // Unscaled time keeps the hold running while time scale is 0.
            timeSinceStorageChecked += Time.unscaledDeltaTime;
        }

        // Example: storage goes from 100 to 105 L, so the method returns true and starts the
        // timer. For 0.2 s it returns true without reading storage. Then it reads again, and at an
        // unchanged 105 it returns false.
        if (timerStarted && timeSinceStorageChecked < storageCheckCooldown)
        {
            return true;
        }

        if (timerStarted)
        {
            timerStarted = false;
            timeSinceStorageChecked = 0;
        }

        double currentStorageAmount = owner.playerAttachmentData.storage.GetStorageLiter();
        double tempStorageAmount = previousStorageAmount;
        // The baseline updates on every read, so only growth since the last read counts.
        previousStorageAmount = currentStorageAmount;

        if (currentStorageAmount > tempStorageAmount)
        {
            timerStarted = true;
            return true;
        }

        return false;
    }

    private PlayerVehicleMovement GetVehicleMovement()
    {
        // Follows the connector, its linked hitch and that hitch's owner to the towing vehicle's
        // movement; any missing link gives null.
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

    private void MuteAudio(bool state)
    {
        // Only silences the sound and leaves it unpaused; Update pauses it once the game state
        // reads false.
        if (!state && audioObject != null)
        { 
            audioObject.volume = 0;
        }
    }
}
