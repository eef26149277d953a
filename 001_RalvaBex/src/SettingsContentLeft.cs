/*
 * Fills a row's left side by showing either the category header or the option label, and localizes
 * both texts with the same key so whichever is visible reads correctly.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class SettingsContentLeft
{
    public GameObject objectCategory;
    public GameObject objectOption;
    public TextMeshProUGUI textCategory;
    public TextMeshProUGUI textOption;

    public void Set(bool isCategory, string localizationKey)
    {
        objectCategory.SetActive(isCategory);
        objectOption.SetActive(!isCategory);

        GUIUtil.SetTextLocalization(textCategory, localizationKey);
        GUIUtil.SetTextLocalization(textOption, localizationKey);
    }
}
