using UnityEngine;

/// <summary>
/// Keeps a static reference to this object's listener and tracks which mover currently claims it.
/// </summary>
[RequireComponent(typeof(AudioListener))]
public class AudioListenerUtil : MonoBehaviour
{
    private static AudioListener audioListener;

    static AudioListenerMover currentMover;

    private static bool Log = false;

    void Awake()
    {
        audioListener = GetComponent<AudioListener>();
    }

    /// <summary>
    /// Claims the idea of the current audio listener to be from another object with an AudioListenerMover
    /// </summary>
    /// <param name="mover">the claiming object from which we will copy its position and rotation to the audiolistener</param>
    /// <returns>always true</returns>
    public static bool Claim(AudioListenerMover mover)
    {
        if (Log) Debug.Log("AudioListenerUtil::Claim called by object: " + mover.name, mover);
        currentMover = mover;
        return true;
    }

    /// <summary>
    /// Releases the audio listener from another object.
    /// </summary>
    /// <param name="mover">the compromising object</param>
    /// <returns>always true</returns>
    public static bool Release(AudioListenerMover mover)
    {
        if (Log) Debug.Log("AudioListenerUtil::Release called by object: " + mover.name, mover);
        // Only the current claimant clears the claim, so a newer claim survives an older mover
        // being disabled.
        if (currentMover == mover)
        {
            currentMover = null;
        }

        return true;
    }

    public static AudioListener Get()
    {
        // Falls back to a scene search when Awake has not run or the listener was destroyed.
        // Unity's null check treats destroyed objects as null.
        if (audioListener == null)
            audioListener = FindObjectOfType<AudioListener>();
        return audioListener;
    }
}
