/*
 * Pushes the stored audio volumes into an AudioMixer, converting each 0 to 100 value to decibels.
 * Awake mutes the master channel at once. Start then waits until SettingManager exists and has
 * loaded its data before applying the stored volumes. SettingManager also calls ApplyAudioSettings
 * whenever volumes are applied or change.
 */
using System.Collections;
using UnityEngine;

public class AudioVolumeManager : SingleSceneSingleton<AudioVolumeManager>
{
    [SerializeField]
    private UnityEngine.Audio.AudioMixer masterMixer;

    private const string mixer_master_volume = "Master-Volume";
    private const string mixer_music_volume = "Music-Volume";
    private const string mixer_ambience_volume = "Ambience-Volume";
    private const string mixer_vehicle_volume = "Vehicle-Volume";

    protected override void Awake()
    {
        SetInstance(this);
        // LinearToDb(0) gives -80 dB, so everything stays silent until the saved volumes are
        // applied.
        SetVolume(mixer_master_volume, 0.0f);
    }

    private IEnumerator Start()
    {
        yield return SingleSceneSingleton<SettingManager>.WaitForLoaded();
        while (!SingleSceneSingleton<SettingManager>.Instance.SettingDataIsLoaded)
        {
            yield return null;
        }

        ApplyAudioSettings(SingleSceneSingleton<SettingManager>.Instance.CurrentData.audioConfiguration);
    }

    public void ApplyAudioSettings(AudioConfiguration audioConfiguration)
    {
        // Example: a stored 50 becomes 0.5, and log10(0.5) × 20 ≈ -6.02 dB.
        SetVolume(mixer_master_volume, audioConfiguration.masterVolume / 100.0f);
        SetVolume(mixer_music_volume, audioConfiguration.musicVolume / 100.0f);
        SetVolume(mixer_ambience_volume, audioConfiguration.ambienceVolume / 100.0f);
        SetVolume(mixer_vehicle_volume, audioConfiguration.vehicleVolume / 100.0f);
    }

    private void SetVolume(string id, float linearValue)
    {
        masterMixer.SetFloat(id, LinearToDb(linearValue));
    }

    public static float LinearToDb(float linearVal)
    {
        // Log10 of zero is negative infinity, so silence is clamped to -80 dB instead.
        if (linearVal == 0.0f)
        {
            return -80.0f;
        }

        return Mathf.Log10(linearVal) * 20.0f;
    }

    public static float DbToLinear(float dBVal)
    {
        // Inverse of LinearToDb: -6.02 dB gives about 0.5.
        return Mathf.Pow(10, dBVal / 20.0f);
    }
}
