using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// The game's hooks for FENRIREX: the log level, the sound of effects groups, and the icon
    /// settings that start FENRIREXIconPlatform. One instance serves the loaded scenes.
    /// </summary>
    public abstract class FENRIREXSettings : MonoBehaviour
    {
        private static FENRIREXSettings instance;

        protected DebugLogLevels DebugLevel
        {
            get { return FENRIREXDebug.DebugLevel; }
            set { FENRIREXDebug.DebugLevel = value; }
        }

        protected virtual void Awake()
        {
            instance = this;
            FENRIREXIconPlatform.Initialize(GetIconPlatformSettings());
        }

        protected abstract void OnPlayAudioByStringEffect(string audioName);

        protected abstract void OnStopAudioByStringEffect(string audioName);

        protected abstract IconPlatformSettings GetIconPlatformSettings();

        /// <summary>
        /// Without settings in the loaded scenes, effects play silently.
        /// </summary>
        internal static void PlayAudioByStringEffect(string audioName)
        {
            if (instance != null)
            {
                instance.OnPlayAudioByStringEffect(audioName);
            }
        }

        internal static void StopAudioByStringEffect(string audioName)
        {
            if (instance != null)
            {
                instance.OnStopAudioByStringEffect(audioName);
            }
        }
    }
}
