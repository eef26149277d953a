/*
 * Forwards Unity's pre-cull callback from each camera carrying this component to one shared static
 * event, passing along that camera.
 */
using System;
using UnityEngine;

public class CameraPreCullEvent : MonoBehaviour
{
    private Camera cam;
    /// <summary>
    /// Static, so handlers stay subscribed until removed, whichever cameras exist.
    /// </summary>
    private static event Action<Camera> OnCameraPreCull;

    private void Awake()
    {
        // Null when the object has no Camera, and then handlers receive null.
        cam = GetComponent<Camera>();
    }

    private void OnPreCull()
    {
        OnCameraPreCull?.Invoke(cam);
    }
    public static void SubscribeToPreCull(Action<Camera> action)
    {
        OnCameraPreCull += action;
    }
    public static void UnSubscribeFromPreCull(Action<Camera> action)
    {
        OnCameraPreCull -= action;
    }

}
