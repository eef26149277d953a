/*
 * Formats money and numbers with the currency culture from the scene's SettingManager, read anew
 * on every call.
 */
using System.Globalization;

public static class UnitsUtil
{
    static CultureInfo CurrentCultureInfo { get { return SingleSceneSingleton<SettingManager>.Instance.GetCurrencyCulture (); } }
    /// <summary>
    /// Retrieve currency symbol, depending on language.
    /// </summary>
    /// <returns>The currency symbol.</returns>
    public static string GetCurrencySymbol()
    {
        // nl-NL gives the euro sign; any other culture name, en-US included, gives the dollar
        // sign.
        switch (CurrentCultureInfo.Name) {
        case "en-US":
        default: return "$";
        case "nl-NL": return "€";
        }
    }
    public static string CurrencyToString(int currency)
    {
        // N0 adds group separators and drops decimals: 1234567 becomes 1,234,567 under en-US.
        return currency.ToString("N0", CurrentCultureInfo);
    }
    public static string ConvertFloatString(float value)
    {
        return value.ToString("N", CurrentCultureInfo);
    }
    public static string ConvertFloatStringPercentage(float percentage)
    {
        // P multiplies by 100, so 0.25 shows as 25 with the culture's percent sign.
        return percentage.ToString("P", CurrentCultureInfo);
    }
}
