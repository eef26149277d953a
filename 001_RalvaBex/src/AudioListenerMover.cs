using UnityEngine;

public class AudioListenerMover : MonoBehaviour
{
    private Transform _transform;

    [SerializeField] private bool copyPosition = true;
    [SerializeField] private bool copyRotation = true;

    /// <summary>
    /// The transform is cached before claiming, so Update can use it. The most recently enabled
    /// mover becomes the claimant.
    /// </summary>
    void OnEnable()
    {
        _transform = transform;
        AudioListenerUtil.Claim(this);
    }

    void OnDisable()
    {
        AudioListenerUtil.Release(this);
    }

    void Update()
    {
        AudioListener audioListener = AudioListenerUtil.Get();

        if (audioListener != null)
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
