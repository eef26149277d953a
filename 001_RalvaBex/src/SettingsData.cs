/*
 * Serializable container for all stored settings: the localization string and the gameplay,
 * quality, audio and eye-tracking sections. SettingManager keeps one instance as its current data,
 * copies it with GetCopy and compares against it with Equals.
 */
using System;

[Serializable]
public class SettingsData
{
    public string localization;
    public GameplayConfiguration gameplayConfiguration;
    public QualityConfiguration qualityConfiguration;
    public AudioConfiguration audioConfiguration;
    public TobiiConfiguration tobiiConfiguration;

    public SettingsData()
    {
        // New data starts with an empty localization, which Internal_ApplyAll treats as leaving
        // the language as it is.
        localization = string.Empty;
    }

    public SettingsData GetCopy()
    {
        SettingsData newCopy = new SettingsData();
        newCopy.localization = localization;
        // The audio and eye-tracking sections are structs and are copied. The gameplay section is
        // a class, so the copy and the source share it.
        newCopy.qualityConfiguration = qualityConfiguration;
        newCopy.audioConfiguration = audioConfiguration;
        newCopy.gameplayConfiguration = gameplayConfiguration;
        newCopy.tobiiConfiguration = tobiiConfiguration;
        return newCopy;
    }

    /// <summary>
    /// other must not be null. GameplayConfiguration has no Equals of its own, so that section
    /// compares by reference, while the struct sections compare field by field.
    /// </summary>
    public bool Equals(SettingsData other)
    {
        if(localization != other.localization)
        {
            return false;
        }

        if (!qualityConfiguration.Equals(other.qualityConfiguration))
        {
            return false;
        }

        if (!audioConfiguration.Equals(other.audioConfiguration))
        {
            return false;
        }

        if (!gameplayConfiguration.Equals(other.gameplayConfiguration))
        {
            return false;
        }

        if (!tobiiConfiguration.Equals(other.tobiiConfiguration))
        {
            return false;
        }

        return true;
    }
}
