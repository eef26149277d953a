/*
 * Puts the translated text for a configured key into a TextMeshPro label and refreshes it whenever
 * the language changes. Start waits until localization is enabled and a language with rows is
 * loaded, then sets the text and subscribes to OnLocalizationUpdated. While localization is
 * disabled, the raw key is shown instead.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TSTextLocalization : MonoBehaviour
{
    [SerializeField] private int fontIndex = 0;
    [SerializeField] private string key = string.Empty;
    /// <summary>
    /// When false, SetText leaves the label's current text untouched while localization is enabled.
    /// </summary>
    [SerializeField] private bool localizeAutomatically = true;
    
    private TMPro.TextMeshProUGUI text;

    IEnumerator Start()
    {
        while (!TSLocalization.IsLocalizationEnabled || !TSLocalization.IsLanguagesSet)
        {
            yield return null;
        }

        text = gameObject.GetComponent<TMPro.TextMeshProUGUI>();
        if (text == null)
        {
            Debug.LogError("Could not find Text component on object named: " + name);
            yield break;
        }

        if (!String.IsNullOrEmpty(key))
        {
            SetText(text, key);
        }

        if (fontIndex > -1)
        {
            SetLabelFont(text);
        }

        // The subscription happens only after the first text is set, so updates raised while Start
        // is still waiting are not handled here.
        TSLocalization.OnLocalizationUpdated += UpdateText;
    }

    void OnDestroy()
    {
        TSLocalization.OnLocalizationUpdated -= UpdateText;
    }

    void UpdateText()
    {
        if (!TSLocalization.IsLocalizationEnabled)
        {
            return;
        }

        SetLabelFont(text);

        if (text != null && !String.IsNullOrEmpty(key))
        {
            SetText(text, key);
        }
    }

    /// <summary>
    /// Shows the key itself when localization is disabled, whatever localizeAutomatically is set
    /// to.
    /// </summary>
    private void SetText(TMPro.TextMeshProUGUI text, string key)
    {
        if (!TSLocalization.IsLocalizationEnabled)
        {
            text.SetText(key);
            return;
        }

        if (localizeAutomatically)
        {
            string translated = TSLocalization.GetTranslation(key);
            text.SetText(translated);
        }
    }

    private void SetLabelFont(TMPro.TextMeshProUGUI text)
    {
    }
}
