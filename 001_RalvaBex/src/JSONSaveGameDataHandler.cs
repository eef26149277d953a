/*
 * Keeps one instance of T as the save data for a single SaveGameDataTypes entry and registers
 * itself under that type with the SaveGameDataManager singleton. Data goes to and from JSON
 * through Unity's JsonUtility. UsesStringData returns true, and every byte-based member throws
 * NotSupportedException. Reads and writes of Data are guarded by a lock, and isLoaded becomes true
 * after default or parsed data is in place, which the cached WaitUntil lets coroutines wait for.
 * Editor helpers read and write a ".txt" file named by unpackFileName through SaveGameDataUtil.
 */
using System;
using UnityEngine;
/// <summary>
/// The new() constraint lets LoadDefaultData and EditorCreateDefaultData build a fresh T.
/// </summary>
public sealed class JSONSaveGameDataHandler<T> : ISaveGameDataHandler where T : new ()
{

    private T data;
    private bool isLoaded;

    private string unpackFileName = string.Empty;
    private SaveGameDataTypes dataType = SaveGameDataTypes.NoData;
    private object dataLock = new object();

    private SaveGameDataManager SaveGameDataManager { get { return SaveGameDataManager.Instance; } }

    private WaitUntil waitUntil;
    public event Action OnDefaultDataLoaded;
    public event Action OnDataLoaded;
    public event Action OnWillSaveData;

    public JSONSaveGameDataHandler(SaveGameDataTypes type, string unpackFileName)
    {
        this.unpackFileName = unpackFileName;
        this.dataType = type;
        this.isLoaded = false;
    }

    public void AddDataHandler()
    {
        SaveGameDataManager.AddDataHandler(dataType, this);
    }

    public void RemoveDataHandler()
    {
        if (SaveGameDataManager.Exists) SaveGameDataManager.RemoveDataHandler(dataType);
    }

    public void LoadDefaultData()
    {
        Data = new T();

        if (OnDefaultDataLoaded != null) OnDefaultDataLoaded();
        // Set after the event is raised, so OnDefaultDataLoaded handlers still see IsDataLoaded as
        // false.
        this.isLoaded = true;
    }

    public void LoadedStringData(string json)
    {
        try
        {
            // If parsing throws, Data and isLoaded keep their earlier values, and the raw JSON is
            // logged before the exception.
            Data = JsonUtility.FromJson<T>(json);

            if (OnDataLoaded != null) OnDataLoaded();
            this.isLoaded = true;
        }
        catch (Exception exc)
        {
            Debug.LogError(json);
            Debug.LogException(exc);
        }
    }

    public string SaveStringData(ref Action mainThreadUpdateCallback)
    {
        bool running = true;
        mainThreadUpdateCallback = () =>
        {
            if (OnWillSaveData != null)
            {
                OnWillSaveData();
            }

            running = false;
        };

        // Blocks this thread, polling each millisecond, until whoever received the callback
        // through the ref parameter runs it. That run raises OnWillSaveData before the JSON is
        // built. Nothing in this class runs it, so a caller that never does keeps this loop
        // waiting.
        while (running)
        {
            System.Threading.Thread.Sleep(1);
        }
        mainThreadUpdateCallback = null;

        try
        {
            string json = JsonUtility.ToJson(Data);
            return json;
        }
        catch (Exception exc)
        {
            Debug.LogException(exc);
            return string.Empty;
        }
    }

    /// <summary>
    /// Same conversion as SaveStringData, but it neither waits nor raises OnWillSaveData.
    /// </summary>
    public string GetSaveStringData()
    {
        try
        {
            string json = JsonUtility.ToJson(Data);
            return json;
        }
        catch (Exception exc)
        {
            Debug.LogException(exc);
            return string.Empty;
        }
    }

    public string EditorPackStringData()
    {
        try
        {
            return SaveGameDataUtil.LoadStringData(unpackFileName + ".txt");
        }
        catch (Exception exc)
        {
            Debug.LogException(exc);
            return string.Empty;
        }
    }

    public void EditorCreateDefaultData()
    {
        // This local instance shadows the field, so Data is left untouched.
        T data = new T();
        try
        {
            string json = JsonUtility.ToJson(data);
            SaveGameDataUtil.SaveStringData(unpackFileName + ".txt", json);
        }
        catch (Exception exec)
        {
            Debug.LogException(exec);
        }
    }

    public void EditorUnPackStringData(string data)
    {
        try
        {
            SaveGameDataUtil.SaveStringData(unpackFileName + ".txt", data);
        }
        catch (Exception exc)
        {
            Debug.LogException(exc);
        }
    }

    public WaitUntil WaitDataIsLoaded()
    {
        // Built once and reused, so every caller yields on the same WaitUntil object.
        if (waitUntil == null)
        {
            waitUntil = new WaitUntil(() =>
            {
                return this.isLoaded;
            });
        }
        return waitUntil;
    }

    public T Data
    {
        get
        {
            lock (dataLock)
            {
                return this.data;
            }
        }
        set
        {
            lock (dataLock)
            {
                this.data = value;
            }
        }
    }

    public bool IsDataLoaded
    {
        get
        {
            return this.isLoaded;
        }
    }

    public bool UsesStringData
    {
        get
        {
            return true;
        }
    }

    #region UnUsedMethodes

    public void LoadByteData(byte[] data, int startIndex, int endIndex)
    {
        throw new NotSupportedException();
    }

    public void SaveByteData(byte[] data, ref int dataIndex)
    {
        throw new NotSupportedException();
    }

    public byte[] EditorPackByteData()
    {
        throw new NotSupportedException();
    }

    public void EditorUnpackByteData(byte[] data)
    {
        throw new NotSupportedException();
    }
    #endregion
}
