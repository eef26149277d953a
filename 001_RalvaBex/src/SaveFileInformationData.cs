/*
 * Serializable summaries of the save slots, three by default, each holding slot number, empty and
 * unknown flags, difficulty, mode, money, last save time and total playtime.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveFileInformationData
{
    public SaveFileInformationSlotData[] slots = new SaveFileInformationSlotData[3];
}

[Serializable]
public class SaveFileInformationSlotData
{
    public int slotNumber;
    public bool isEmpty = true;
    public bool dataUnkown = true;
    public DifficultyTypes difficultyType;
    public int money;
    public GamePlayModes gamePlayMode = GamePlayModes.FreeMode;
    public DateTime lastSavedDate = DateTime.Now;
    public TimeSpan totalPlayedTime = TimeSpan.Zero;
}
