/*
 * Wraps the single fixed-size byte buffer that the save manager loads into and saves from. It is
 * allocated once and zeroed in place rather than reallocated.
 */
using System;
using UnityEngine;

public class SaveMemory
{
    public byte[] data;

    public SaveMemory(int dataSize)
    {
        data = new byte[dataSize];
    }

    public void Clear()
    {
        Array.Clear(data, 0, data.Length);
    }

    /// <summary>
    /// Copies to the start of the buffer. It returns false and copies nothing when newData is
    /// larger; bytes past newData keep their old values.
    /// </summary>
    public bool CopyDataToContainer(ref byte[] newData)
    {
        if (newData.Length > data.Length)
        {
            Debug.LogError("CopyDataToContainer failed, newData length = " + newData.Length + ", data length = " + data.Length);

            return false;
        }

        Array.Copy(newData, data, newData.Length);

        return true;
    }

    /// <summary>
    /// Reports capacity, not how many bytes were loaded.
    /// </summary>
    public int Length
    {
        get
        {
            if (data == null)
            {
                return 0;
            }

            return data.Length;
        }
    }

    public void PrintByteIndex(int index, int count)
    {
        for (int i = 0; ((index + i) < data.Length) && i < count; i++)
        {
            Debug.Log(data[index + i]);
        }
    }
}
