/*
 * Holds one settings-screen option row. When import completes, three raw strings are mapped onto
 * the public enum fields: the view type, the category and the platform list. Each mapping is a
 * fixed switch on exact, case-sensitive text, and any text it does not recognize becomes a None
 * member instead of throwing. The public enum fields hold their parsed values only after
 * OnDatasheetImportComplete has run.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataGameOption", fileName = "New DataGameOption")]
public class DataGameOption : BaseDataSheetHandle
{
    public string nameKey;
    public string descriptionKey;
    public SettingsViewType Category;
    private string category;
    public SettingsOptionType ViewType;
    private string viewType;
    public string values;
    public bool isCategory;
    public bool onlyInGameplay;
    public SettingsPlatformType[] ShowInPlatforms;
    private string showInPlatforms;

    public override void OnDatasheetImportComplete()
    {
        base.OnDatasheetImportComplete();

        // The raw strings are parsed after the base import step, and they overwrite whatever the
        // enum fields held before.
        ViewType = ParseViewType(viewType);
        Category = ParseCategory(category);
        ShowInPlatforms = ParsePlatformTypesToShow(showInPlatforms);
    }

    /// <summary>
    /// Matches view-type names exactly. For example, "progressperc" in lower case falls to the
    /// default and gives SettingsOptionType.None.
    /// </summary>
    private static SettingsOptionType ParseViewType(string viewType)
    {
        switch (viewType)
        {
            case "Help":

                return SettingsOptionType.Help;
            case "Buttons":

                return SettingsOptionType.Buttons;
            case "Progress":

                return SettingsOptionType.Progress;
            case "ProgressPerc":

                return SettingsOptionType.ProgressPerc;
            case "OptionPicker":

                return SettingsOptionType.OptionPicker;
            case "Url":

                return SettingsOptionType.Url;
            default:

                return SettingsOptionType.None;
        }
    }

    /// <summary>
    /// Category names are matched in lower camel case, so "controlsController" gives
    /// Controls_Controller, while "Video" with a capital letter gives None.
    /// </summary>
    private static SettingsViewType ParseCategory(string category)
    {
        switch (category)
        {
            case "video":

                return SettingsViewType.Video;
            case "audio":

                return SettingsViewType.Audio;
            case "gameplay":
                
                return SettingsViewType.Gameplay;
            case "controls":
                
                return SettingsViewType.Controls;
            case "controlsController":
                
                return SettingsViewType.Controls_Controller;
            case "tobii":
                
                return SettingsViewType.Tobii;
            default:
                
                return SettingsViewType.None;
        }
    }

    private static SettingsPlatformType[] ParsePlatformTypesToShow(string showInPlatforms)
    {
        // A null or empty input keeps this single empty entry, so the result is a one-element
        // array holding None, not an empty array.
        string[] allTypesToShow = new string[] { string.Empty };

        if (showInPlatforms != null && showInPlatforms != string.Empty)
        {
            // Entries must be separated by a comma and one space. "PC, PS4" gives PC and PS4, but
            // "PC,PS4" stays one entry and maps to None.
            allTypesToShow = showInPlatforms.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        // The output keeps one slot per entry in input order, so an unknown name occupies its own
        // slot as None rather than being dropped.
        SettingsPlatformType[] platformsToShow = new SettingsPlatformType[allTypesToShow.Length];

        for (int i = 0; i < allTypesToShow.Length; i++)
        {
            switch (allTypesToShow[i])
            {
                case "PC":

                    platformsToShow[i] = SettingsPlatformType.PC;
                    break;
                case "XBOX":

                    platformsToShow[i] = SettingsPlatformType.XBOX;
                    break;
                case "XBOX_S":

                    platformsToShow[i] = SettingsPlatformType.XBOX_S;
                    break;
                case "XBOX_X":

                    platformsToShow[i] = SettingsPlatformType.XBOX_X;
                    break;
                case "PS4":

                    platformsToShow[i] = SettingsPlatformType.PS4;
                    break;
                case "PS4ProHD":

                    platformsToShow[i] = SettingsPlatformType.PS4ProHD;
                    break;
                case "PS4Pro4K":

                    platformsToShow[i] = SettingsPlatformType.PS4Pro4K;
                    break;
                default:

                    platformsToShow[i] = SettingsPlatformType.None;
                    break;
            }
        }

        return platformsToShow;
    }
}
