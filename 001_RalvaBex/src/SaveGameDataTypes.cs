/// <summary>
/// Key of each data block in a save slot. The numbers are written into save files: never reorder
/// or reuse them, add new members at the end.
/// </summary>
public enum SaveGameDataTypes
{
    NoData = 0,
    PlaySettings = 1,
    PlayerEconomyData = 2,
    TimeData = 3,
    MarketData = 4,
    WeatherData = 5,
    FarmOwners = 6,
    FarmTerrainData = 7,
    FarmCropData = 8,
    FarmWorkersData = 9,
    JobsManagerData = 10,
    MoveableObjectData = 11,
    AchievementData = 12,
    PlayerData = 13,
    EquipmentData = 14,
    FarmFieldData = 15,
    FarmGroupData = 16
}
