/*
 * Keeps a TextMeshPro label showing the current currency symbol. The label is refreshed each time
 * the game settings manager applies settings and each time the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class CurrencySignLocalization : MonoBehaviour {

    TextMeshProUGUI currencySignText;

    /// <summary>
    /// The event handler is added here and removed in OnDestroy.
    /// </summary>
    void Awake()
    {
        currencySignText = GetComponent<TextMeshProUGUI>();
        SingleSceneSingleton<GameSettingsManager>.Instance.ApplySettingsEvent += UpdateSign;
    }

    void OnEnable()
    {
        UpdateSign(null);
    }

    void OnDestroy()
    {
        // The manager may already be gone when this object is destroyed, so the handler is only
        // removed while the manager still exists.
        if (SingleSceneSingleton<GameSettingsManager>.Exists)
        {
            SingleSceneSingleton<GameSettingsManager>.Instance.ApplySettingsEvent -= UpdateSign;
        }
    }

    private void UpdateSign(List<GameSettingObject> list)
    {
        currencySignText.SetText(UnitsUtil.GetCurrencySymbol());
    }
}
