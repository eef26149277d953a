/*
 * Pushes the player's saved music and SFX volumes into two audio mixers, converting linear 0–1
 * values to decibels. It waits for the player data at startup, and UpdateAudioVolume can be called
 * again after the settings change.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class PlayerAudioSettingsApplier : SingleSceneSingleton<PlayerAudioSettingsApplier>
{
    public PlayerDataOld PlayerData => DataManager.PlayerData;

    [SerializeField]
    private AudioMixer musicAudioMixer;
    [SerializeField]
    private AudioMixer sfxAudioMixer;

    protected override void Awake()
    {
        SetInstance(this);
    }

    private IEnumerator Start()
    {
        // Polls once per frame, because the volumes cannot be read before the player data exists.
        while (PlayerData == null)
        {
            yield return null;
        }

        UpdateAudioVolume();
    }

    /// <summary>
    /// These must match the exposed parameter names in the mixers.
    /// </summary>
    private const string c_audio_exposed_music = "Music-Volume";
    private const string c_audio_exposed_sfx = "SFX-Volume";

    public static void UpdateAudioVolume() => SingleSceneSingleton<PlayerAudioSettingsApplier>.Instance.UpdateAudioVolumeInternal();

    private void UpdateAudioVolumeInternal()
    {
        musicAudioMixer.SetFloat(c_audio_exposed_music, LinearToDb(PlayerData.musicVolume));
        sfxAudioMixer.SetFloat(c_audio_exposed_sfx, LinearToDb(PlayerData.sfxVolume));
    }

    /// <summary>
    /// 1 gives 0 dB and 0.5 about −6.02 dB. 0 maps to −80 dB rather than Log10(0), which is
    /// negative infinity.
    /// </summary>
    private static float LinearToDb(float linearVal) => linearVal == 0.0f ? -80.0f : Mathf.Log10(linearVal) * 20.0f;

    private static float DbToLinear(float dBVal) => Mathf.Pow(10.0f, dBVal / 20.0f);
}
