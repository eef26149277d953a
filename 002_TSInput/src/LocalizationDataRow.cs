/*
 * Holds one translation key together with its text in each supported language and picks the text
 * that matches a language setting. Get maps the setting's language string to one of the
 * per-language fields, treats a null field as a missing translation, and falls back to the key or
 * an empty string. Any text it returns is cut down to maxLength characters.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalizationDataRow
{
    /// <summary>
    /// Lookup key for this row; Get returns it whenever no translation can be used.
    /// </summary>
    public string translationKey;
    /// <summary>
    /// Upper limit on the returned text length; zero or a negative value means no limit.
    /// </summary>
    public int maxLength;

    public string english;
    public string french;
    public string italian;
    public string german;
    public string spanish;
    public string brazilianPortuguese;
    public string russian;
    public string simplifiedChinese;
    public string polish;
    public string arabic;
    public string romanian;
    public string dutch;
    public string turkish;
    public string japanese;
    public string traditionalChinese;
    public string korean;
    public string danish;
    public string finnish;
    public string norwegian;
    public string swedish;
    public string hungarian;
    public string czech;

    private static Dictionary<string, int> s_LanguageMap;

    /// <summary>
    /// Each language string has its own case, and a string that no case matches returns the key at
    /// once, even when emptyStringIfNotExists is true. Only a null field counts as missing; an
    /// empty string is returned as it is.
    /// </summary>
    public string Get(LanguageSetting activeLanguageSetting, bool emptyStringIfNotExists = false, bool showWarningIfTranslationNotAvailable = false)
    {
        string text = string.Empty;

        switch (activeLanguageSetting.languageString)
        {
            case "en-US":
                text = english;
                break;

            case "fr-FR":
                text = french;
                break; 

            case "it-IT":
                text = italian;
                break;

            case "de-DE":
                text = german;
                break; ;

            case "es-ES":
                text = spanish;
                break;  

            case "pt-BR":
                text = brazilianPortuguese;
                break;

            case "ru-RU":
                text = russian;
                break;

            case "zh-cn":
                text = simplifiedChinese;
                break;

            case "pl-PL":
                text = polish;
                break; 

            case "ar-AE":
                text = arabic;
                break;

            case "ro":
                text = romanian;
                break;

            case "nl-NL":
                text = dutch;
                break;

            case "tr-TR":
                text = turkish;
                break;

            case "ja-JP":
                text = japanese;
                break;

            case "zh-tw":
                text = traditionalChinese;
                break;

            case "ko-KR":
                text = korean;
                break;

            case "da-DK":
                text = danish;
                break;

            case "fi-FI":
                text = finnish;
                break;

            case "nb-NO":
                text = norwegian;
                break;

            case "sv-SE":
                text = swedish;
                break;

            case "hu-HU":
                text = hungarian;
                break;

            case "cs-CZ":
                text = czech;
                break;

            default:
                return translationKey;
        }

        // The warning is logged before the fallback is chosen, so it appears whether the caller
        // gets the key or an empty string.
        if (text == null && showWarningIfTranslationNotAvailable)
        {
            UnityEngine.Debug.LogWarning("Translation is not available for translation key '" + translationKey + "' with current language string: " + activeLanguageSetting.languageString);
        }

        if (text == null && !emptyStringIfNotExists)
        {
            return translationKey;
        }

        if (text == null)
        {
            text = string.Empty;
        }

        // For example, with maxLength 5 the text "Bonjour" becomes "Bonjo"; a fallback key
        // returned above is never shortened.
        if (maxLength > 0 && text.Length > maxLength)
        {
            text = text.Substring(0, maxLength);
        }

        return text;
    }
}
