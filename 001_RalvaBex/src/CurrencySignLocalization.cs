using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class CurrencySignLocalization : MonoBehaviour {

    TextMeshProUGUI currencySignText;

    /// <summary>
    /// The event handler is added and never removed.
    /// </summary>
    void Awake()
    {
        currencySignText = GetComponent<TextMeshProUGUI>();
        SingleSceneSingleton<GameSettingsManager>.Instance.ApplySettingsEvent += UpdateSign;
    }

    void OnEnable()
    {
        // Refreshes on every enable, since settings may have changed while disabled.
        UpdateSign(null);
    }

    private void UpdateSign(List<GameSettingObject> list)
    {
        currencySignText.SetText(UnitsUtil.GetCurrencySymbol());
    }
}
