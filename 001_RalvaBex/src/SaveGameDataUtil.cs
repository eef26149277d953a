/*
 * Reads and writes whole text or byte files in a SaveData/Unpacked folder next to the
 * application's data folder. Each call resolves its path through FilePath, which creates the
 * folder when it is missing, so callers never need to prepare it.
 */
using System.IO;
using UnityEngine;

public class SaveGameDataUtil
{
    public static string LoadStringData(string fileName)
    {
        string path = FilePath(fileName);
        if (!File.Exists(path))
        {
            // A missing file yields null rather than an exception, so callers must check for it.
            return null;
        }

        return File.ReadAllText(path);
    }

    public static void SaveStringData(string fileName, string text)
    {
        string path = FilePath(fileName);
        // Overwrites any existing file of that name.
        File.WriteAllText(path, text);
    }

    public static byte[] LoadByteData(string fileName)
    {
        string path = FilePath(fileName);
        if (!File.Exists(path))
        {
            return null;
        }

        return File.ReadAllBytes(path);
    }

    public static void SaveByteData(string fileName, byte[] data)
    {
        string path = FilePath(fileName);
        File.WriteAllBytes(path, data);
    }

    private static string FilePath(string fileName)
    {
        // Takes the parent of Application.dataPath, so the folder sits beside the data folder
        // rather than inside it.
        string folderPath = Path.GetDirectoryName(Application.dataPath);
        folderPath += "/SaveData/Unpacked/";
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        return Path.Combine(folderPath, fileName);
    }
}
