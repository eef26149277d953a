using UnityEngine;

/// <summary>
/// A preset for a quality configuration. Allows creation of different presets for each platform.
/// </summary>
[CreateAssetMenu(fileName = "New QualityConfiguration", menuName = "Real Farm Sim/Quality/New Quality Configuration")]
public class QualityConfigurationPreset : ScriptableObject
{
    /// <summary>
    /// Used as a value copy of a struct, so changes made to a copy do not change the asset.
    /// </summary>
    public QualityConfiguration configuration;
}
