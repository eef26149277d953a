/*
 * Moves the single scene audio listener onto whichever enabled mover was enabled most recently,
 * copying its position and/or rotation each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioListenerMover : MonoBehaviour
{
    private Transform _transform;

    /// <summary>
    /// Acts as a stack shared by all movers: when the last one disables, the one before it takes
    /// over.
    /// </summary>
    private static readonly List<AudioListenerMover> s_enabledMovers = new List<AudioListenerMover>();

    [SerializeField] private bool copyPosition = true;
    [SerializeField] private bool copyRotation = true;

    void OnEnable()
    {
        _transform = transform;
        s_enabledMovers.Add(this);
        AudioListenerUtil.Claim(this);
    }

    void OnDisable()
    {
        s_enabledMovers.Remove(this);
        AudioListenerUtil.Release(this);
    }

    void Update()
    {
        AudioListener audioListener = AudioListenerUtil.Get();

        // Only the newest entry writes, so earlier movers never override it.
        if (audioListener != null && s_enabledMovers.Count > 0 && s_enabledMovers[s_enabledMovers.Count - 1] == this)
        {
            if (copyPosition)
            {
                audioListener.transform.position = _transform.position;
            }

            if (copyRotation)
            {
                audioListener.transform.rotation = _transform.rotation;
            }
        }
    }
}
