using UnityEngine;

public class FarmlandBrushesAudio : MonoBehaviour
{
    /* This script will play an audio clip based on whether
     * any of the referenced FarmlandBrushes are interacting
     * with the environment.
     */

    [SerializeField] FarmlandLineBrush[] brushes;
    [SerializeField] string audioID;

    /// <summary>
    /// Seconds without any brush contact before the sound stops, so brief lifts don't cut it.
    /// </summary>
    [SerializeField] float audioIDTimeout = 0.5f;

    AudioObject activeAudioObject;
    float lastBrushCollidingTimestamp;

    void Update()
    {
        // Check that at least one brush is touching farmland
        bool atLeastOneBrush = false;
        for (int i = 0; i < brushes.Length; i++)
        {
            // Null brush entries are skipped.
            if (brushes[i] == null)
                continue;

            if (brushes[i].IsCollidingWithFarmland)
            {
                atLeastOneBrush = true;
                break;
            }
        }

        if (atLeastOneBrush)
        {
            lastBrushCollidingTimestamp = Time.time;
            SetAudio(true);
        }
        else if (Time.time - lastBrushCollidingTimestamp > audioIDTimeout)
        {
            SetAudio(false);
        }
    }

    void SetAudio(bool state)
    {
        // Start audio if one is not already running
        if (state)
        {
            // Only one sound runs at a time, and repeated calls while one exists do nothing.
            if (activeAudioObject == null)
            {
                activeAudioObject = RFSUtil.AudioPlay(audioID, transform);
            }
            else 
                return;
        }

        // Stop audio if it is running...
        else if (activeAudioObject != null)
        {
            activeAudioObject.Stop();
            activeAudioObject = null;
        }
    }
}
