/*
 * The view listens for icon set changes only while enabled, and reloads its sprite on enable, on a
 * new key and on each change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENRIREX
{
    /// <summary>
    /// Shows the icon for a key from the current icon set, and swaps it when the set changes.
    /// </summary>
    public class FENRIREXIconPlatformView : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        private string iconKey;

        private void OnEnable()
        {
            // FENRIREXIconPlatform.Instance must already exist before a view is enabled;
            // FENRIREXSettings.Awake creates it.
            FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated += OnPlatformTypeUpdated;
            UpdateIcon();
        }

        private void OnDisable()
        {
            FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated -= OnPlatformTypeUpdated;
        }

        public void SetIconKey(string iconKey)
        {
            this.iconKey = iconKey;
            UpdateIcon();
        }

        private void OnPlatformTypeUpdated(FENRIREXIconPlatformTypes platformType)
        {
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            // Without an image or a key, the sprite shown is left unchanged.
            if (image != null && !string.IsNullOrEmpty(iconKey))
            {
                image.sprite = FENRIREXIconPlatform.Instance.GetIcon(iconKey);
            }
        }
    }
}
