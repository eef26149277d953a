/*
 * Applies screen resolution, window mode, vsync, LOD bias, texture limit, shadows and two shader
 * globals, for grass distance and terrain tessellation, from a quality configuration. Start
 * subscribes to the manager's global quality event and applies the current configuration at once
 * if the manager exists. OnDestroy unsubscribes so the static event stops calling into a destroyed
 * object. Each Apply method maps an enum option to an engine value, and an unlisted value takes
 * the case grouped with default.
 */
using UnityEngine;

public class GlobalQualitySetter : MonoBehaviour
{
    private void Start()
    {
        QualityManager.OnApplyGlobalQuality += ApplyGlobalQuality;

        if (SingleSceneSingleton<QualityManager>.Exists) ApplyGlobalQuality(QualityManager.Instance.GetConfiguration());
    }

    private void OnDestroy()
    {
        QualityManager.OnApplyGlobalQuality -= ApplyGlobalQuality;
    }

    private void ApplyGlobalQuality(QualityConfiguration configuration)
    {
        ApplyResolution(configuration);
        ApplyQualitySettings(configuration);
        ApplyGrassRenderDistance(configuration);
        ApplyTesselationQuality(configuration);

        ApplyShadowQualitySettings(configuration);
    }

    private void ApplyResolution(QualityConfiguration configuration)
    {
        var resolutions = Screen.resolutions;

        // Only a size the display reports as supported is applied, and with no match the
        // resolution stays as it is. Screen.resolutions can list the same width and height more
        // than once, for different refresh rates, and then SetResolution is called once per match
        // with the same size.
        for (var i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].width == configuration.resolution.width && resolutions[i].height == configuration.resolution.height)
            {
                // This keeps the current full-screen state, and the configured window mode is set
                // after the loop.
                Screen.SetResolution(resolutions[i].width, resolutions[i].height, Screen.fullScreen);
            }
        }

        Screen.fullScreen = !configuration.inWindowedMode;
    }

    private void ApplyQualitySettings(QualityConfiguration configuration)
    {
        // The enum's underlying integer is passed straight through as the vsync count.
        QualitySettings.vSyncCount = (int)configuration.vSyncCount;
        QualitySettings.lodBias = configuration.lodBias;

        // masterTextureLimit is the number of top mip levels skipped: 0 keeps full size, 1 halves
        // each texture dimension and 2 quarters it, so a 2048 texture is sampled at 1024 or 512.
        switch (configuration.textureQuality)
        {
            case QualityConfiguration.TextureQualityOption.Full:
            default:
                QualitySettings.masterTextureLimit = 0;
                break;
            case QualityConfiguration.TextureQualityOption.Half:
                QualitySettings.masterTextureLimit = 1;
                break;
            case QualityConfiguration.TextureQualityOption.Quarter:
                QualitySettings.masterTextureLimit = 2;
                break;

        }
    }

    private void ApplyShadowQualitySettings(QualityConfiguration configuration)
    {
        // Low allows hard shadows only and High allows hard and soft shadows. Off and any unlisted
        // value disable shadows.
        switch (configuration.shadowQuality)
        {
            case QualityConfiguration.ShadowQualityOption.Off:
            default:
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            case QualityConfiguration.ShadowQualityOption.Low:
                QualitySettings.shadows = ShadowQuality.HardOnly;
                break;
            case QualityConfiguration.ShadowQualityOption.High:
                QualitySettings.shadows = ShadowQuality.All;
                break;
        }
    }

    private void ApplyGrassRenderDistance(QualityConfiguration configuration)
    {
        var grassRenderDistance = 0f;
        // The distance doubles per step (12.5, 25, 50), and Off or any unlisted value writes 0.
        switch (configuration.grassRenderDistance)
        {
            case QualityConfiguration.GrassRenderDistance.OFF:
            default:
                grassRenderDistance = 0.0f;
                break;
            case QualityConfiguration.GrassRenderDistance.LowQuality:
                grassRenderDistance = 12.5f;
                break;
            case QualityConfiguration.GrassRenderDistance.MediumQuality:
                grassRenderDistance = 25f;
                break;
            case QualityConfiguration.GrassRenderDistance.HighQuality:
                grassRenderDistance = 50f;
                break;
        }

        // Written as a shader global, so every shader that reads this property id picks it up
        // without per-material setup.
        Shader.SetGlobalFloat(RFSHashes.TERRAIN_GRASS_DISTANCE, grassRenderDistance);
    }

    private void ApplyTesselationQuality(QualityConfiguration configuration)
    {
        var tessellationValue = 0f;
        // The tessellation factor doubles per step, from 0.5 at VeryLow to 8 at VeryHigh, and Off
        // or any unlisted value writes 0.
        switch (configuration.terrainTesselationQuality)
        {
            case QualityConfiguration.TesselationQualityOption.Off:
            default:
                tessellationValue = 0f;
                break;
            case QualityConfiguration.TesselationQualityOption.VeryLow:
                tessellationValue = 0.5f;
                break;
            case QualityConfiguration.TesselationQualityOption.Low:
                tessellationValue = 1f;
                break;
            case QualityConfiguration.TesselationQualityOption.Medium:
                tessellationValue = 2f;
                break;
            case QualityConfiguration.TesselationQualityOption.High:
                tessellationValue = 4f;
                break;
            case QualityConfiguration.TesselationQualityOption.VeryHigh:
                tessellationValue = 8f;
                break;
        }

        Shader.SetGlobalFloat(RFSHashes.SHADER_TERRAIN_TESSELLATION_QUALITY, tessellationValue);
    }
}
