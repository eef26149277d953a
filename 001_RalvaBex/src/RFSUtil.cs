using UnityEngine;

/// <summary>
/// Sound helper: RFSUtil.AudioPlay(id, transform) and id.AudioPlay(transform) are the same call.
/// </summary>
public static class RFSUtil
{
    /// <summary>
    /// Plays the audio toolkit id at the transform and returns the playing object.
    /// </summary>
    public static AudioObject AudioPlay(this string audioID, Transform parent)
    {
        return AudioController.Play(audioID, parent);
    }
}
