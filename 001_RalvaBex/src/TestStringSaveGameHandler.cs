/*
 * Test save handler that registers itself with SaveGameDataManager under a given data type and
 * saves a fixed string. Loading logs a warning when the received string matches it and an error
 * otherwise. The editor methods move the string to and from TestFile.txt through SaveGameDataUtil,
 * and the byte-based members throw NotSupportedException.
 */
using System;
using UnityEngine;

public class TestStringSaveGameHandler : ISaveGameDataHandler
{
    private SaveGameDataTypes type;
    private string saveString = "A shit load of data to put here!!!!!";

    /// <summary>
    /// The constructor registers the handler, so it takes part in saving as soon as it exists;
    /// RemoveTestStringSaveGameHandler undoes it.
    /// </summary>
    public TestStringSaveGameHandler(string saveString, SaveGameDataTypes type)
    {
        this.saveString = saveString;
        this.type = type;
        SingleSceneSingleton<SaveGameDataManager>.Instance.AddDataHandler(type, this);
    }

    public void RemoveTestStringSaveGameHandler()
    {
        SingleSceneSingleton<SaveGameDataManager>.Instance.RemoveDataHandler(type);
    }

    public bool UsesStringData
    {
        get { return true; }
    }

    public void LoadByteData(byte[] data, int startIndex, int endIndex)
    {
        throw new NotSupportedException();
    }

    public void LoadDefaultData()
    {
        Debug.LogWarning("LoadDefaultData was called: " + saveString);
    }

    public void LoadedStringData(string data)
    {
        // Ordinal comparison, so a string that differs only in case counts as a failed load.
        if (saveString == data)
        {
            Debug.LogWarning("Data was correcly loaded: " + data + " - " + saveString);
        }
        else
        {
            Debug.LogError("Data was not correcly loaded: " + data + " - " + saveString);
        }
    }

    public void SaveByteData(byte[] saveData, ref int index)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Returns the string directly and never sets mainThreadUpdateCallback.
    /// </summary>
    public string SaveStringData(ref Action mainThreadUpdateCallback)
    {
        return saveString;
    }

    public string EditorPackStringData()
    {
        // Returns null while TestFile.txt does not exist; EditorCreateDefaultData writes it.
        return SaveGameDataUtil.LoadStringData("TestFile.txt");
    }

    public byte[] EditorPackByteData()
    {
        throw new NotSupportedException();
    }

    public void EditorCreateDefaultData()
    {
        SaveGameDataUtil.SaveStringData("TestFile.txt", saveString);
    }

    public void EditorUnPackStringData(string data)
    {
        SaveGameDataUtil.SaveStringData("TestFile.txt", data);
    }

    public void EditorUnpackByteData(byte[] data)
    {
        throw new NotSupportedException();
    }
}
