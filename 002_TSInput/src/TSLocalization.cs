/*
 * Loads the translation table from a JSON resource for one chosen language and answers text, font
 * and culture queries from the rest of the game. On Start it picks a language from the system
 * language and signals the scene initializer once loading is done. LoadLocalization parses the
 * file, rebuilds the key-to-row map and raises OnLocalizationUpdated so that listeners can
 * refresh. Static wrappers forward to the single instance and return empty or null results while
 * no instance exists. Fonts are looked up per size, preferring an installed OS font listed for the
 * current platform, and are cached on the active language setting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;

public class TSLocalization : SingleSceneSingleton<TSLocalization>
{
    public delegate void TSLocalizationUpdateHandler();
    /// <summary>
    /// Raised only after a successful load of a different language; a request for the language that
    /// is already active does not raise it.
    /// </summary>
    public static event TSLocalizationUpdateHandler OnLocalizationUpdated;

    [SerializeField] private LocalizationSettings settings;
    [SerializeField] private SceneInitializer sceneInitializer;

    [SerializeField] private string localizationFileName = "Localization/localization";

    private LanguageSetting activeLanguageSetting;

    public static bool IsLocalizationEnabled = true;

    private static bool useTestLocalization = false;

    private string sceneInitializerIdentifier;
    private Dictionary<string, LocalizationDataRow> activeLocalizationRows = new Dictionary<string, LocalizationDataRow>();

    /// <summary>
    /// Static, so duplicate-key warnings are logged only during the first successful load in a run,
    /// not on later language switches.
    /// </summary>
    private static bool CheckedForDuplicates = false;

    protected override void Awake()
    {
        SetInstance(this);
        sceneInitializerIdentifier = name.ToString(); 
        // Registers with the scene initializer under this object's name; Start calls Complete with
        // the same identifier, so the two calls are paired by that name.
        sceneInitializer.WaitForCompletion(sceneInitializerIdentifier);
    }

    void Start()
    {
        LoadSystemDefaultLocalization();
        sceneInitializer.Complete(sceneInitializerIdentifier);
    }

    /// <summary>
    /// Chooses which language to load: the first setting whose unityRepresentative matches the
    /// system language, or else the first entry in the list. Chinese is treated as
    /// ChineseSimplified and Unknown as English before matching.
    /// </summary>
    public void LoadSystemDefaultLocalization()
    {
        if (settings == null)
        {
            Debug.LogError("The localization settings script object is not set");
            return;
        }

        if (settings.languageSettings == null || settings.languageSettings.Count == 0)
        {
            Debug.LogError("The localization settings script object has no language data in it.");
            return;
        }

        LanguageSetting defaultSetting = settings.languageSettings[0];

        SystemLanguage systemLanguage = Application.systemLanguage;

        if (systemLanguage == SystemLanguage.Chinese)
        {
            systemLanguage = SystemLanguage.ChineseSimplified;
        }

        if (systemLanguage == SystemLanguage.Unknown)
        {
            systemLanguage = SystemLanguage.English;
        }

        LanguageSetting systemLanguageSetting = settings.languageSettings.Find(l => l.unityRepresentative == systemLanguage);

        if (systemLanguageSetting != null)
        {
            defaultSetting = systemLanguageSetting;
        }

        if (defaultSetting != null)
        {
            LoadLocalization(defaultSetting.languageString);
        }
    }

    /// <summary>
    /// Returns true without reloading or raising the event when the language is already active. The
    /// active setting is replaced only after the file has been parsed, so a failed load keeps the
    /// previous language and its rows.
    /// </summary>
    public bool LoadLocalization(string languageString)
    {
        if (settings == null)
        {
            Debug.LogError("The localozation setting scripte object is not set");
            return false;
        }

        if (activeLanguageSetting != null && activeLanguageSetting.languageString == languageString)
        {
            return true;
        }

        LanguageSetting activeSetting = settings.languageSettings.Find(l => l.languageString == languageString);

        if (activeSetting == null)
        {
            Debug.LogError("Could not load language settings for given language string: " + languageString);
            return false;
        }

        TextAsset binAsset = Resources.Load<TextAsset>(localizationFileName);
        if (binAsset == null)
        {
            Debug.LogError("LocalizationData: Could not load localization data. Name: " + localizationFileName);
            return false;
        }

        // read the file
        LocalizationData localizationData = null;
        try
        {
            // The JSON parse is wrapped in a try block so that malformed data is logged and
            // reported through the null check below instead of being thrown to the caller.
            localizationData = JsonUtility.FromJson<LocalizationData>(binAsset.text);
            Resources.UnloadAsset(binAsset);
        }
        catch (Exception e)
        {
            Debug.LogException(e);    
        }

        if (localizationData == null)
        {
            Debug.LogError("Could not convert the asset text to LocalizationData");
            return false;
        }

        activeLanguageSetting = activeSetting;
        activeLocalizationRows.Clear();
        for (int i = 0; i < localizationData.LOCALIZATION.Count; i++)
        {
            LocalizationDataRow row = localizationData.LOCALIZATION[i];

            if (string.IsNullOrEmpty(row.translationKey))
            {
                Debug.LogWarning("TSLocalization: data row has null \"stringName\"! Skipping entry");
                continue;
            }

            // When two rows share a key, the first row is kept and later ones are ignored.
            if (activeLocalizationRows.ContainsKey(row.translationKey))
            {
                if (!CheckedForDuplicates) 
                {
                    Debug.LogWarning("[TSLocalization] DUPLICATE KEY: "+row.translationKey);
                }
            }
            else
            {
                activeLocalizationRows.Add(row.translationKey, row);
            }
        }

        CheckedForDuplicates = true;

        if (OnLocalizationUpdated != null)
        {
            OnLocalizationUpdated();
        }

        return true;
    }

    /// <summary>
    /// Passes the warning flag on explicitly, so callers of this wrapper get warnings by default,
    /// while the private method's own default is off.
    /// </summary>
    public static string GetTranslation(string key, bool emptyStringIfNotExists = false, bool showWarningIfTranslationNotAvailable = true)
    {
        if (TSLocalization.Instance != null)
        {
            return TSLocalization.Instance.GetTranslationInternal(key, emptyStringIfNotExists, showWarningIfTranslationNotAvailable);
        }

        return string.Empty;
    }

    private string GetTranslationInternal(string key, bool emptyStringIfNotExists = false, bool showWarningIfTranslationNotAvailable = false)
    {
        if (String.IsNullOrEmpty(key))
        {
            return string.Empty;
        }

        // The default result is the key, or an empty string when requested; it is kept when no
        // languages are loaded or when the key has no row.
        string toReturn = !emptyStringIfNotExists ? key : string.Empty;      

        if (IsLanguagesSet)
        {
            if (activeLocalizationRows.ContainsKey(key))
            {
                toReturn = activeLocalizationRows[key].Get(activeLanguageSetting, emptyStringIfNotExists, showWarningIfTranslationNotAvailable);
            }
        }

        // Test mode replaces the result with one asterisk per character of the key, not of the
        // translation; for example, the key "menu_play" becomes "*********".
        if (useTestLocalization)
        {
            char[] charList = new char[key.Length];
            for (int i = 0; i < charList.Length; i++)
            {
                charList[i] = '*';
            }
            toReturn = new string(charList);
        }

        return toReturn;
    }

    public static Font GetFont(int fontSize)
    {
        if (TSLocalization.Instance != null)
        {
            return TSLocalization.Instance.GetFontInternal(fontSize);
        }

        return null;
    }

    /// <summary>
    /// Each font size is resolved once per language and then served from that language's
    /// loadedFonts cache. The platform picks which list of font names is tried; the first name
    /// found among the OS-installed fonts is used to build a dynamic font, and otherwise the
    /// setting's assigned font is cached and returned.
    /// </summary>
    public Font GetFontInternal(int fontSize)
    {
        if (!IsLanguagesSet)
        {
            return null;
        }

        if (activeLanguageSetting.loadedFonts.ContainsKey(fontSize))
        {
            return activeLanguageSetting.loadedFonts[fontSize];
        }

        List<string> inbuildFonts = new List<string>();
        if (Application.platform == RuntimePlatform.Android)
        {
            inbuildFonts = activeLanguageSetting.useBuiltInAndroidFonts;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            inbuildFonts = activeLanguageSetting.useBuiltInIOSFonts;
        }
        else
        {
            inbuildFonts = activeLanguageSetting.useBuiltInStandard;
        }

        string fontName = string.Empty;

        if (inbuildFonts != null && inbuildFonts.Count > 0)
        {
            List<string> installedFonts = new List<string>(Font.GetOSInstalledFontNames());
            for (int i = 0; i < inbuildFonts.Count; i++)
            {
                if (installedFonts.Contains(inbuildFonts[i]))
                {
                    fontName = inbuildFonts[i];
                    break;
                }
            }
        }

        if (!string.IsNullOrEmpty(fontName))
        {
            Font newFont = Font.CreateDynamicFontFromOSFont(fontName, fontSize);
            activeLanguageSetting.loadedFonts.Add(fontSize, newFont);
        }
        else
        {
            activeLanguageSetting.loadedFonts.Add(fontSize, activeLanguageSetting.font);
        }

        return activeLanguageSetting.loadedFonts[fontSize];
    }

    public List<LanguageSetting> AllLanguagesNames
    {
        get
        {
            if (settings == null)
            {
                return new List<LanguageSetting>();
            }

            return settings.languageSettings;
        }
    }

    public LanguageSetting CurrentLanguage
    {
        get
        {
            if (activeLanguageSetting == null)
            {
                return null;
            }

            return activeLanguageSetting;
        }
    }

    /// <summary>
    /// Builds a specific culture from the active language string, for example for number
    /// formatting, and falls back to the thread's current culture when nothing is loaded.
    /// </summary>
    public static CultureInfo CurrentCultureInfo
    {
        get
        {
            if (TSLocalization.Instance == null || TSLocalization.Instance.activeLanguageSetting == null)
            {
                return CultureInfo.CurrentCulture;
            }

            return CultureInfo.CreateSpecificCulture(TSLocalization.Instance.activeLanguageSetting.languageString);
        }
    }

    /// <summary>
    /// Returns 0 when no entry matches, so the result cannot tell the first language apart from a
    /// miss; GetLanguageIndex returns -1 instead.
    /// </summary>
    public int GetCurrentLanguageIndex()
    {
        for (int i = 0; i < settings.languageSettings.Count; i++)
        {
            if (CurrentLanguage.languageString == settings.languageSettings[i].languageString)
            {
                return i;
            }
        }

        return 0;
    }

    public static bool IsLanguagesSet
    {
        get
        {
            if (TSLocalization.Exists)
            {
                return TSLocalization.Instance.GetIsLangauagesSet();
            }

            return false;
        }
    }

    /// <summary>
    /// A language counts as set only when settings exist, a language is active and at least one
    /// translation row was loaded.
    /// </summary>
    public bool GetIsLangauagesSet()
    {
        if (settings == null)
        {
            return false;
        }

        if (activeLanguageSetting == null)
        {
            return false;
        }

        if (activeLocalizationRows == null || activeLocalizationRows.Count == 0)
        {
            return false;
        }


        return true;
    }

    public int GetLanguageIndex(string languageName)
    {
        List<LanguageSetting> all = AllLanguagesNames;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].name == languageName)
            {
                return i;
            }
        }
        return -1;
    }

    public string GetLanguageNameFromString(string langaugeString)
    {
        List<LanguageSetting> all = AllLanguagesNames;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].languageString == langaugeString)
            {
                return all[i].name;
            }
        }   
        return string.Empty;
    }

    public string GetLanguageStringFromName(string languageName)
    {
        List<LanguageSetting> all = AllLanguagesNames;
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].name == languageName)
            {
                return all[i].languageString;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Wraps to the start: with three languages, index 2 gives index 0.
    /// </summary>
    public string GetNextLanguage(int currentLanguage)
    {
        List<LanguageSetting> all = AllLanguagesNames;

        if (currentLanguage >= all.Count - 1)
        {
            currentLanguage = -1;
        }

        currentLanguage++;
        return all[currentLanguage].name;
    }

    /// <summary>
    /// Wraps to the end: with three languages, index 0 gives index 2.
    /// </summary>
    public string GetPreviousLanguage(int currentLanguage)
    {
        List<LanguageSetting> all = AllLanguagesNames;

        if (currentLanguage <= 0)
        {
            currentLanguage = all.Count;
        }

        currentLanguage--;
        return all[currentLanguage].name;
    }
}
