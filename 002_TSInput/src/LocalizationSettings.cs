/*
 * Defines the asset that lists the languages the game offers, with the font, platform font names,
 * text direction and Unity language for each one. The first entry is the fallback that
 * TSLocalization uses when the system language has no match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
[CreateAssetMenu(fileName = "LocalizationSettings", menuName = "TSLocalization/New LocalizationSettings")]
public class LocalizationSettings : ScriptableObject
{
    public List<LanguageSetting> languageSettings = new List<LanguageSetting>();
}

[Serializable]
public class LanguageSetting
{
    public string name = string.Empty;
    public string languageString = string.Empty;
    public Font font;
    public SystemLanguage unityRepresentative = SystemLanguage.Unknown;
    public bool isRightToLeft = false;
    public string PS4LanguageString = string.Empty;
    public string XboxOneSystemLanguage = string.Empty;

    public List<string> useBuiltInAndroidFonts = new List<string>();
    public List<string> useBuiltInIOSFonts = new List<string>();
    public List<string> useBuiltInStandard = new List<string>();

    [HideInInspector]
    public Dictionary<int, Font> loadedFonts = new Dictionary<int, Font>();
}
