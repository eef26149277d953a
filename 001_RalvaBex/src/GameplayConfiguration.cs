/*
 * Holds the player's currency, unit and clock-format choices and converts them to and from the
 * settings menu's identifier/value string pairs. Values are written out as enum member names and
 * parsed back by name, so the two methods round-trip. SettingManager reads these fields to pick a
 * formatting culture.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameplayConfiguration
{
    public enum Currency
    {
        Dollar,
        Euro
    }

    public enum Measurement
    {
        Metric,
        Imperial
    }

    public enum TimeNotation
    {
        twentyFourHour,
        twelveHour
    }

    public Currency currency;
    public Measurement measurement;
    public TimeNotation timeNotation;

    public static readonly GameplayConfiguration Default = new GameplayConfiguration
    {
        currency = Currency.Dollar,
        measurement = Measurement.Metric,
        timeNotation = TimeNotation.twentyFourHour
    };

    /// <summary>
    /// Returns false for unknown identifiers so the caller can ignore them. A value that names no
    /// enum member throws from Enum.Parse. The value must be non-empty because its first character
    /// is read.
    /// </summary>
    public bool TryApplySetting(string settingId, string settingValue)
    {
        // Upper-cases the first letter; e.g. "euro" becomes "Euro" and then parses to
        // Currency.Euro.
        settingValue = settingValue[0].ToString().ToUpper() + settingValue.Substring(1);

        switch (settingId)
        {
            case "OP_playsetting_currency":
                currency = (Currency)Enum.Parse(typeof(Currency), settingValue, true);
                break;
            case "OP_playsetting_measurement":
                measurement = (Measurement)Enum.Parse(typeof(Measurement), settingValue, true);
                break;
            case "OP_playsetting_timenotation":
                timeNotation = (TimeNotation)Enum.Parse(typeof(TimeNotation), settingValue, true);
                break;
            default:
                return false;
        }

        return true;
    }

    public List<GameSettingObject> ToGameSettingObjects()
    {
        List<GameSettingObject> gameplayConfigurationSettingObject = new List<GameSettingObject>();
        gameplayConfigurationSettingObject.Add(new GameSettingObject("OP_playsetting_currency", currency.ToString()));
        gameplayConfigurationSettingObject.Add(new GameSettingObject("OP_playsetting_measurement", measurement.ToString()));
        // Writes member names as they are, e.g. "twentyFourHour" for the default clock format.
        gameplayConfigurationSettingObject.Add(new GameSettingObject("OP_playsetting_timenotation", timeNotation.ToString()));
        return gameplayConfigurationSettingObject;
    }
}
