/*
 * Turns slot numbers and fixed names into file names and passes reading, writing, existence checks
 * and deletion to a DefaultFileHandlerImplementation, with each result delivered through a
 * callback. Slot loads and saves start the implementation call on a new named thread and return at
 * once, while checks, deletes, settings and slot-information calls go straight to the
 * implementation on the caller's thread. Settings and slot information are turned into bytes with
 * BinaryFormatter before saving and rebuilt from the loaded bytes, and a null byte array reaches
 * the caller as a null object.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;

public class FileHandler
{
    #region Consts

    /// <summary>
    /// Format pattern for slot files: slot 2 becomes "save2". Every slot method builds its file
    /// name from this pattern.
    /// </summary>
    public const string saveFileName = "save{0}";
    const string settingsFileName = "settings";
    const string saveSlotInfoFileName = "saveinfo";
    const string fileExtension = ".farm";

    #endregion

    #region Fields

    /// <summary>
    /// Created once in the constructor. Every read, write, check and delete goes through this one
    /// instance.
    /// </summary>
    private DefaultFileHandlerImplementation fileHandlerImplementation;

    #endregion

    #region Methodes

    public FileHandler()
    {
        fileHandlerImplementation = new DefaultFileHandlerImplementation();
    }

    public void CheckGameSlotDataExists(int slotNumber, Action<bool> callback)
    {
        string fileName = string.Format(saveFileName, slotNumber);
        fileHandlerImplementation.CheckFileExists(fileName, callback);
    }

    public void LoadGameSlotData(int slotNumber, Action<byte[]> callback)
    {
        string fileName = string.Format(saveFileName, slotNumber);
        // The load runs off the calling thread, and this method returns before any data arrives.
        // Callers must act in the callback, not after the call.
        Thread thread = new Thread(() =>
        {
            fileHandlerImplementation.LoadBinaryFile(fileName, callback); 
        });
        thread.Name = "LoadingSlotToFile";
        thread.Start();
    }

    public void SaveGameSlotData(int slotNumber, byte[] data, Action<bool> doneCallback)
    {
        string fileName = string.Format(saveFileName, slotNumber);
        Thread thread = new Thread(() =>
        {
            fileHandlerImplementation.SaveBinaryFile(fileName, data, doneCallback);
        });
        thread.Name = "SavingSlotToFile";
        thread.Start();
    }

    public void DeleteGameSlotData(int slotNumber, Action<bool> callback)
    {
        string fileName = string.Format(saveFileName, slotNumber);
        fileHandlerImplementation.DeleteFile(fileName, callback);
    }

    #region Settings

    public void LoadSettingsData(Action<SettingsData> callback)
    {
        Action<byte[]> dataCallback = (data) =>
        {
            SettingsData loadedData = null;
            if (data != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    BinaryFormatter bf = new BinaryFormatter();

                    stream.Write(data, 0, data.Length);
                    // Write leaves the position at the end of the data. Rewinding lets Deserialize
                    // start reading from the first byte.
                    stream.Seek(0, SeekOrigin.Begin);
                    loadedData = (SettingsData)bf.Deserialize(stream);
                }
            }

            // Called with null when the loaded bytes were null, so callers must handle a missing
            // settings object.
            if (callback != null) callback(loadedData);
        };

        fileHandlerImplementation.LoadBinaryFile(settingsFileName, dataCallback);
    }

    public void SaveSettingsData(SettingsData data, Action<bool> doneCallback)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryFormatter b = new BinaryFormatter();
            b.Serialize(stream, data);

            // ToArray copies the whole stream contents whatever the position, so the serialized
            // bytes are handed over before the stream is disposed.
            fileHandlerImplementation.SaveBinaryFile(settingsFileName, stream.ToArray(), doneCallback);
        }
    }
    #endregion

    #region SaveSlotInfo

    public void LoadSaveInfosData(Action<SaveFileInformationData> callback)
    {
        Action<byte[]> dataCallback = (data) =>
        {
            SaveFileInformationData loadedData = null;
            if (data != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    BinaryFormatter bf = new BinaryFormatter();

                    stream.Write(data, 0, data.Length);
                    // Rewinds for the same reason as the settings load. Without it, Deserialize
                    // would start at the end of the written data.
                    stream.Seek(0, SeekOrigin.Begin);
                    loadedData = (SaveFileInformationData)bf.Deserialize(stream);
                }
            }

            if (callback != null) callback(loadedData);
        };

        fileHandlerImplementation.LoadBinaryFile(saveSlotInfoFileName, dataCallback);
    }

    public void SaveSaveInfoData(SaveFileInformationData data, Action<bool> doneCallback)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryFormatter b = new BinaryFormatter();
            b.Serialize(stream, data);

            fileHandlerImplementation.SaveBinaryFile(saveSlotInfoFileName, stream.ToArray(), doneCallback);
        }
    }
    #endregion

    #endregion
}
