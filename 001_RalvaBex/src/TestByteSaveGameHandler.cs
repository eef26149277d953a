/*
 * Test save handler that registers itself with SaveGameDataManager under a given data type and
 * stands in as a block of zero bytes of a chosen size in megabytes. Saving writes that many zero
 * bytes into the shared buffer. Loading logs whether the received array has the expected size. The
 * editor pack and unpack methods move the block to and from a ByteData_<size>.bytes file, and the
 * string-based members throw NotSupportedException.
 */
using System;
using UnityEngine;

public class TestByteSaveGameHandler : ISaveGameDataHandler
{
    private SaveGameDataTypes type;
    private int mbDataSize = 25;

    /// <summary>
    /// Registration happens in the constructor, so creating the object is enough to join the save
    /// cycle; RemoveTestByteSaveGameHandler undoes it.
    /// </summary>
    public TestByteSaveGameHandler(int mbSize, SaveGameDataTypes type)
    {
        this.mbDataSize = mbSize;
        this.type = type;
        SingleSceneSingleton<SaveGameDataManager>.Instance.AddDataHandler(type, this);
    }

    public void RemoveTestByteSaveGameHandler()
    {
        SingleSceneSingleton<SaveGameDataManager>.Instance.RemoveDataHandler(type);
    }

    public bool UsesStringData
    {
        get { return false; }
    }

    public void LoadByteData(byte[] data, int startIndex, int endIndex)
    {
        // Measures the whole array with integer division and ignores startIndex and endIndex; e.g.
        // 26,214,400 bytes gives 25.
        int loadedMegabytes = data.Length / 1048576;
        if (mbDataSize == loadedMegabytes)
        {
            Debug.LogWarning("Data was correcly loaded: " + loadedMegabytes + "/" + mbDataSize);
        }
        else
        {
            Debug.LogError("Data was not correcly loaded: " + loadedMegabytes + "/" + mbDataSize);
        }
    }

    public void LoadDefaultData()
    {
        Debug.LogWarning("LoadDefaultData was called: " + mbDataSize);
    }

    public void LoadedStringData(string data)
    {
        throw new NotSupportedException();
    }

    public void SaveByteData(byte[] saveData, ref int currentByteIndex)
    {
        // 25 MB gives 26,214,400 bytes. saveData must have that much room after currentByteIndex,
        // or BlockCopy throws.
        int dataSize = mbDataSize * 1024 * 1024;
        byte[] emptyData = new byte[dataSize];
        Buffer.BlockCopy(emptyData, 0, saveData, currentByteIndex, dataSize);
        // Advances the shared index so the next handler writes after this block.
        currentByteIndex += dataSize;
    }

    public string SaveStringData(ref Action mainThreadUpdateCallback)
    {
        throw new NotSupportedException();
    }

    public string EditorPackStringData()
    {
        throw new NotSupportedException();
    }

    public byte[] EditorPackByteData()
    {
        return SaveGameDataUtil.LoadByteData("ByteData_" + mbDataSize + ".bytes");
    }

    public void EditorCreateDefaultData()
    {
    }

    public void EditorUnPackStringData(string data)
    {
        throw new NotSupportedException();
    }

    public void EditorUnpackByteData(byte[] data)
    {
        SaveGameDataUtil.SaveByteData("ByteData_" + mbDataSize + ".bytes", data);
    }
}
