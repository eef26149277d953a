using System;
using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// The icon set in use for input prompts. FENRIREXSettings starts it; views follow
    /// OnPlatformTypeUpdated.
    /// </summary>
    public class FENRIREXIconPlatform
    {
        public static FENRIREXIconPlatform Instance { get; private set; }

        public bool IsReady { get; private set; }

        public FENRIREXIconPlatformTypes CurrentPlatform { get; private set; }

        public event Action<FENRIREXIconPlatformTypes> OnPlatformTypeUpdated;

        private string dataResourcesPath;

        internal static void Initialize(IconPlatformSettings settings)
        {
            Instance = new FENRIREXIconPlatform();
            Instance.dataResourcesPath = settings.dataResourcesPath;
            Instance.CurrentPlatform = settings.targetPlatform;
            Instance.IsReady = true;
        }

        /// <summary>
        /// Listeners are told on every call, even when the set stays the same.
        /// </summary>
        public static void UpdatePlatformType(FENRIREXIconPlatformTypes platformType)
        {
            Instance.CurrentPlatform = platformType;

            if (Instance.OnPlatformTypeUpdated != null)
            {
                Instance.OnPlatformTypeUpdated(platformType);
            }
        }

        public static FENRIREXIconPlatformTypes GetCurrentRuntimePlatform(RuntimePlatform platform)
        {
            // Every platform starts with the keyboard set; PCControllerHandler switches to the
            // set of the controller in use.
            return FENRIREXIconPlatformTypes.PC;
        }

        /// <summary>
        /// Icons lie in one folder per set under the settings' resources path, named by key.
        /// </summary>
        internal Sprite GetIcon(string iconKey)
        {
            return Resources.Load<Sprite>(dataResourcesPath + "/" + CurrentPlatform + "/" + iconKey);
        }
    }
}
