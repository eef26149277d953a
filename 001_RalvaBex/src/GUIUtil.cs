/*
 * Null-tolerant helpers for TextMeshPro labels, UI images and GameObjects: each setter does
 * nothing when its target is null. The localised setters translate the key through TSLocalization
 * and write the result with SetText. The RTL variant then copies the active language's text
 * direction onto the label.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Null-safe setters for labels, images and objects. Localised text comes from TSLocalization.
/// </summary>
public static class GUIUtil
{
    public static void SetText(TextMeshProUGUI text, string value)
    {
        if (text != null)
            text.text = value;
    }

    public static void SetTextLocalization(TextMeshProUGUI text, string key)
    {
        SetText(text, TSLocalization.GetTranslation(key));
    }

    /// <summary>
    /// Also sets the label's text direction from the active language, as TSRTLFormatter does.
    /// </summary>
    public static void SetTextLocalizationWithRTLCheck(TextMeshProUGUI text, string key)
    {
        SetTextLocalization(text, key);
        // The direction changes only when a localization instance and a current language both
        // exist; otherwise the label keeps the direction it already had.
        if (text != null && TSLocalization.Exists && TSLocalization.Instance.CurrentLanguage != null)
            text.isRightToLeftText = TSLocalization.Instance.CurrentLanguage.isRightToLeft;
    }

    public static void SetTextColor(TextMeshProUGUI text, Color color)
    {
        if (text != null)
            text.color = color;
    }

    public static void SetTextFontMaterial(TextMeshProUGUI text, Material material)
    {
        if (text != null)
            text.fontSharedMaterial = material;
    }

    public static void SetActive(GameObject gameObject, bool state)
    {
        if (gameObject != null)
            gameObject.SetActive(state);
    }

    /// <summary>
    /// Deactivates the component's whole GameObject, not just the component.
    /// </summary>
    public static void SetActive(Component component, bool state)
    {
        if (component != null)
            component.gameObject.SetActive(state);
    }

    public static void SetImageColor(Image image, Color color)
    {
        if (image != null)
            image.color = color;
    }

    public static void SetImageFillAmount(Image image, float fillAmount)
    {
        // The amount is passed through as given, and Image itself keeps fillAmount within 0..1.
        if (image != null)
            image.fillAmount = fillAmount;
    }

    public static void SetImageSprite(Image image, Sprite sprite)
    {
        if (image != null)
            image.sprite = sprite;
    }

    /// <summary>
    /// Picks the key written for the running platform's wording.
    /// </summary>
    public static string GetPlatformLocalizationKey(string defaultKey, string xboxKey, string playStationKey)
    {
        // Xbox is tested before PlayStation, and every other platform gets the default key.
        if (PlatformUtil.IsXboxOne)
            return xboxKey;
        if (PlatformUtil.IsPS4)
            return playStationKey;
        return defaultKey;
    }

    public static string ReverseString(string value)
    {
        // Reverses UTF-16 code units, so surrogate pairs come out split; a null value throws,
        // unlike the null-checked setters.
        char[] characters = value.ToCharArray();
        Array.Reverse(characters);
        return new string(characters);
    }
}
