/*
 * Reads, writes, checks and deletes binary files by bare name, turning each name into a path with
 * FilePath and reporting the outcome through an optional callback invoked before the method
 * returns. Exceptions from the file operation itself are caught and become a fallback result: null
 * data, false or "doesn't exist". In the editor files go to a SaveData folder beside the project's
 * Assets folder; elsewhere they go to the persistent data path.
 */
using System;
using System.IO;
using UnityEngine;

public class DefaultFileHandlerImplementation
{
    /// <summary>
    /// Format pattern for numbered save names: string.Format(saveFileName, 2) gives "save2", which
    /// is stored as "save2.farm".
    /// </summary>
    public const string saveFileName = "save{0}";
    private const string settingsFileName = "settings";
    private const string saveSlotInfoFileName = "saveinfo";
    /// <summary>
    /// FilePath appends this to every name, so callers pass names without an extension.
    /// </summary>
    private const string fileExtension = ".farm";

    private bool isEditor;
    private string dataPath;
    private string persistentDataPath;

    /// <summary>
    /// The editor flag and Unity paths are cached once here because FilePath reads them on every
    /// call.
    /// </summary>
    public DefaultFileHandlerImplementation()
    {
        isEditor = PlatformUtil.IsRunningInEditor;
        dataPath = Application.dataPath;
        persistentDataPath = Application.persistentDataPath;
    }

    public void LoadBinaryFile(string fileName, Action<byte[]> callback)
    {
        string path = FilePath(fileName);
        // Stays null when the file is missing or the read throws, so the callback gets null in
        // both cases and can't tell them apart.
        byte[] data = null;

        if (File.Exists(path))
        {
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch(Exception e)
            {
                if(Debug.isDebugBuild)
                {
                    Debug.LogException(e);
                }
            }
        }

        if(callback != null)
        {
            callback.Invoke(data);
        }
    }

    public void SaveBinaryFile(string fileName, byte[] data, Action<bool> doneCallback)
    {
        string path = FilePath(fileName);

        try
        {
            File.WriteAllBytes(path, data);
        }
        catch(Exception e)
        {
            // Here logging happens only in the editor, unlike Load and Delete, which log in any
            // debug build.
            if (isEditor) { Debug.LogException(e); }

            if (doneCallback != null)
            {
                doneCallback(false);
            }

            // Returning early keeps the success callback below from firing as well.
            return;
        }

        if(doneCallback != null)
        {
            doneCallback(true);
        }
    }

    public void CheckFileExists(string fileName, Action<bool> doneCallback)
    {
        string path = FilePath(fileName);
        bool exists = false;

        try
        {
            exists = File.Exists(path);
        }
        catch(Exception e)
        {
            if (isEditor) { Debug.LogException(e); }
        }

        if(doneCallback != null)
        {
            doneCallback(exists);
        }
    }

    public void DeleteFile(string fileName, Action<bool> doneCallback)
    {
        string path = FilePath(fileName);
        // File.Delete doesn't throw for a missing file, so deleting a name that doesn't exist
        // still reports true.
        bool success = true;

        try
        {
            File.Delete(path);
        }
        catch (Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogException(e);
            }

            success = false;
        }

        if (doneCallback != null)
        {
            doneCallback(success);
        }
    }

    public string FilePath(string fileName)
    {
        fileName += fileExtension;

        // Example: in the editor, a dataPath of ".../Project/Assets" turns "settings" into
        // ".../Project/SaveData/settings.farm"; elsewhere the file sits directly in the persistent
        // data path.
        if (isEditor)
        {
            string directoryName = Path.GetDirectoryName(dataPath);
            directoryName += "/SaveData";

            // The folder is created on demand, so in the editor even a lookup such as
            // CheckFileExists creates it.
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            return Path.Combine(directoryName, fileName);
        }

        return Path.Combine(persistentDataPath, fileName);
    }
}
