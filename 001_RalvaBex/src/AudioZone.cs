using UnityEngine;
using System.Collections;

public class AudioZone : MonoBehaviour
{
    /* A generic mechanic to trigger audio depending on
     * the player's proximity and time of day. As an example,
     * it can be used to create zones for area specific ambiences,
     * such as wind or custom music. The fade in/out in 3D space is
     * handled internally, and it also serves the purpose of an indirect
     * optimization, as outside of a given listening range, no audio
     * will be playing.
     */

    [Space]
    [SerializeField] string audioID;

    [Space]
    [SerializeField]
    float minDistance = 0;
    [SerializeField]
    float maxDistance = 0;

    [Space]
    [SerializeField] bool is2DAudio = false;

    [Space]
    [SerializeField] bool useTimeManager = false;
    /// <summary>
    /// Hours run from 0 to 24. Equal start and end give an empty window, and an end below the start
    /// wraps past midnight.
    /// </summary>
    [SerializeField, Range(0, 24)] int timeHourStart = 0;
    [SerializeField, Range(0, 24)] int timeHourEnd = 24;

    bool isInitialized = false;
    AudioObject audioObject;
    Coroutine fadeRoutine;

    IEnumerator Start()
    {
        // If we want to use TimeManager
        if (useTimeManager)
            // Wait until TimeManager has initialized
            yield return SingleSceneSingleton<TimeManager>.WaitForLoaded();

        yield return SingleSceneSingleton<PlayerGroupManager>.WaitForLoaded();

        SingleSceneSingleton<GameWorldManager>.Instance.onGlobalGameStateChanged += MuteAudio;

        isInitialized = true;
    }

    bool IsInsideTimeWindow()
    {
        if (!useTimeManager)
            return true;
        else
        {
            if (SingleSceneSingleton<TimeManager>.Exists)
            {
                int hour = SingleSceneSingleton<TimeManager>.Instance.DateTime.Hour;
                // Time window crossing the loop (like 4pm - 6am)
                if (timeHourEnd < timeHourStart)
                {
                    // Example: start 16 and end 6 play from 16:00 through 05:59.
                    if (hour < timeHourEnd || hour >= timeHourStart)
                        return true;
                }
                else
                {
                    if (hour >= timeHourStart && hour < timeHourEnd)
                        return true;
                }
            }

            // Also returns false when no TimeManager exists.
            return false;
        }
    }

    bool InstantiateAudioObject()
    {
        audioObject = RFSUtil.AudioPlay(audioID, transform);

        if (audioObject == null)
            return false;

        if (audioObject.primaryAudioSource != null)
        {
            // Both sources get the zone's distances, so 3D falloff matches the zone radius.
            audioObject.primaryAudioSource.minDistance = minDistance;
            audioObject.primaryAudioSource.maxDistance = maxDistance;
        }
        if (audioObject.secondaryAudioSource != null)
        {
            audioObject.secondaryAudioSource.minDistance = minDistance;
            audioObject.secondaryAudioSource.maxDistance = maxDistance;
        }

        return true;
    }

    public void Play()
    {
        InstantiateAudioObject();
    }

    public void Stop()
    {
        if (audioObject != null)
            audioObject.Stop();
    }

    void MuteAudio(bool state)
    {
        if (!state)
        {
            CurrentVolume = 0;
        }
        else if (!is2DAudio)
            CurrentVolume = 1;
    }

    void OnDrawGizmosSelected()
    {
        if (minDistance > 0)
            Gizmos.DrawWireSphere(transform.position, minDistance);
        if (maxDistance > 0)
            Gizmos.DrawWireSphere(transform.position, maxDistance);
    }

    #region Audio Zone Logic
    void Update()
    {
        // Get crucial references
        if (!isInitialized)
            return;
        if (PlayerGroupManager.PlayerGroup == null)
            return;

        // Disallow while another operation is ongoing
        if (fadeRoutine != null)
            return;

        // Interrupt if game is paused
        if (!SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState)
            return;

        // Monitor player location
        Vector3 playerPosition = PlayerGroupManager.PlayerGroup.GetPlayerLocation();

        // Get player distance information
        bool isInsideRange = (transform.position - playerPosition).sqrMagnitude < (maxDistance * maxDistance);

        // This is within the specified time window
        if (IsInsideTimeWindow())
        {
            // We need to start playing
            if (audioObject == null)
            {
                // If using a 2D AudioSource, we can still initialize if within maxDistance, as we'll setup a linear fade later on
                if (!is2DAudio || isInsideRange)
                {
                    // 3D audio starts anywhere inside the time window and relies on the source's
                    // falloff. 2D audio starts only within maxDistance.
                    bool success = InstantiateAudioObject();
                    if (!success)
                        return;

                    // Update returns early while fadeRoutine is set, so the fade alone controls
                    // volume until it ends.
                    fadeRoutine = StartCoroutine(AudioFadeInOutRoutine(true));
                    return;
                }
            }

            // Handle 2D falloff based on distance from listener
            if (is2DAudio)
            {
                if (isInsideRange)
                    CurrentVolume = Calculate2DVolumeLinear(playerPosition);
                // Player is outside the fade range, stop the sound.
                else
                    Stop();
            }
        }
        // Ending time window
        else
        {
            // Fades out only when something is audible.
            if (CurrentVolume != 0)
            {
                fadeRoutine = StartCoroutine(AudioFadeInOutRoutine(false));
            }
        }
    }
    #endregion

    #region Audio Math
    float CurrentVolume
    {
        get
        {
            // Reads as 0 and ignores writes when no audio object exists.
            if (audioObject != null)
                return audioObject.volume;
            else
                return 0;
        }
        set
        {
            if (audioObject != null)
                audioObject.volume = value;
        }
    }

    float Calculate2DVolumeLinear(Vector3 target)
    {
        // Remap distance into volume
        Vector3 worldPosition = transform.position;
        // Example: min 10, max 30 and distance 20 give t 10 of range 20, so volume is 0.5.
        float distance = Vector3.Distance(worldPosition, target);

        // Inside min -> full volume
        if (distance <= minDistance)
            return 1f;

        // Outside max -> silence
        if (distance >= maxDistance)
            return 0f;

        // Linear fade between min and max
        float range = maxDistance - minDistance;
        // Reached only when min < distance < max, so range is always positive here.
        float t = distance - minDistance;

        return Mathf.Lerp(1f, 0f, t / range);
    }
    #endregion

    #region Routines

    IEnumerator AudioFadeInOutRoutine(bool fadeIn)
    {
        // A fixed 5 s fade in scaled time, so it stalls while the time scale is 0.
        float fadeInDuration = 5.0f;
        while (fadeInDuration > 0)
        {
            float targetVolume = 1;

            // Handle 2D falloff based on distance from listener
            if (is2DAudio)
            {
                if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
                    yield break;
                if (PlayerGroupManager.PlayerGroup == null)
                    yield break;

                Vector3 playerPosition = PlayerGroupManager.PlayerGroup.GetPlayerLocation();

                targetVolume = Calculate2DVolumeLinear(playerPosition);
            }

            // Example: after 2 s, progress is 0.4, so fade-in gives 0.4 of target and fade-out
            // gives 0.6. The last step ends just short of 1.
            float progress = (5f - fadeInDuration) / 5f;

            if (fadeIn)
            {
                CurrentVolume = targetVolume * progress;
            }
            else
            {
                CurrentVolume = targetVolume - (targetVolume * progress);
            }

            fadeInDuration -= Time.deltaTime;
            yield return null;
        }

        // Fade out means kill the audio
        if (!fadeIn)
            Stop(); // Disable the object so it can be reused

        // Clearing this lets Update resume control.
        fadeRoutine = null;
    }
    #endregion
}
