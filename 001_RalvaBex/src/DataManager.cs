/*
 * Keeps one player data object, loaded from a JSON file in Unity's persistent data path when the
 * singleton wakes, or newly created when the file is absent. SavePlayerData writes that object
 * back and reports the outcome through an optional callback; LoadPlayerData returns a freshly
 * parsed copy without replacing the held one.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
    public static PlayerDataOld PlayerData
    {
        get
        {
            return Instance != null ? Instance.playerData : null;
        }
    }

    private void Awake()
    {
        try
        {
            if (File.Exists(C_PLAYERDATA_PATH))
            {
                var jsonString = File.ReadAllText(C_PLAYERDATA_PATH);
                playerData = JsonUtility.FromJson<PlayerDataOld>(jsonString);
            }
            else
            {
                playerData = new PlayerDataOld();
            }
        }
        catch (Exception ex)
        {
            // An unreadable or corrupt file starts fresh, as a missing one does, so PlayerData is
            // never left null.
            Debug.LogError("Error while loading data: " + ex);
            playerData = new PlayerDataOld();
        }
    }

    public void SavePlayerData(Action<bool> callback)
    {
        try
        {
            // ToJson without pretty printing gives a single line, the form LoadPlayerData reads
            // back through lines[0].
            var jsonString = JsonUtility.ToJson(playerData);
            var path = Application.persistentDataPath + "/playerdata.dat";

            File.WriteAllText(path, jsonString, Encoding.UTF8);

            Debug.Log("Economy saved at: " + Application.persistentDataPath + "/playerdata.dat");

            if (callback != null)
            {
                callback(true);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Error while saving data: " + ex);

            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>
    /// Read and parse errors reach the caller instead of the callback, which only ever receives
    /// true.
    /// </summary>
    public PlayerDataOld LoadPlayerData(Action<bool> callback)
    {
        var path = Application.persistentDataPath + "/playerdata.dat";
        var lines = File.ReadAllLines(path, Encoding.UTF8);
        var jsonString = lines[0];
        var result = JsonUtility.FromJson<PlayerDataOld>(jsonString);

        if (callback != null)
        {
            callback(true);
        }

        return result;
    }

    private PlayerDataOld playerData;

    private static readonly string C_PLAYERDATA_PATH =
        Application.persistentDataPath + "/playerdata.dat";
}
