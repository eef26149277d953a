/*
 * Keeps the camera's HDR flag and the extended view component on the same object in step with two
 * settings managers. Awake caches both components. Start subscribes to each manager's apply event
 * and pushes that manager's current configuration at once if it exists. OnDestroy removes both
 * handlers.
 */
using UnityEngine;

public class CameraQualitySetter : MonoBehaviour
{
    private Camera cameraComponent;
    private CustomExtendedView extendedView;

    private void Awake()
    {
        cameraComponent = GetComponent<Camera>();
        extendedView = GetComponent<CustomExtendedView>();
    }

    private void Start()
    {
        QualityManager.OnApplyCameraQuality += ApplyCameraSettings;
        TobiiSettingManager.OnApplySettings += ApplyExtendedViewSettings;

        // Applying the current configuration here gives an object created after the last apply the
        // same settings, without waiting for the next change.
        if (SingleSceneSingleton<QualityManager>.Exists) ApplyCameraSettings(SingleSceneSingleton<QualityManager>.Instance.GetConfiguration());
        if (SingleSceneSingleton<TobiiSettingManager>.Exists) ApplyExtendedViewSettings(SingleSceneSingleton<TobiiSettingManager>.Instance.GetConfiguration());
    }

    private void OnDestroy()
    {
        QualityManager.OnApplyCameraQuality -= ApplyCameraSettings;
        TobiiSettingManager.OnApplySettings -= ApplyExtendedViewSettings;
    }

    private void ApplyCameraSettings(QualityConfiguration configuration)
    {
        // A missing component makes either handler return early, so this can sit on objects that
        // lack one of them.
        if (cameraComponent == null) return;

        cameraComponent.allowHDR = configuration.hdrCamera;
    }

    private void ApplyExtendedViewSettings(TobiiConfiguration configuration)
    {
        if (extendedView == null) return;

        extendedView.SetSettings(configuration);
    }
}
