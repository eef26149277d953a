using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared start for tests: a clean engine, a fresh save folder, and scenes through the player's builders.
/// </summary>
public static class Boot
{
    /// <summary>
    /// Resets the engine and points persistentDataPath at a new temporary folder, which it returns.
    /// </summary>
    public static string Reset()
    {
        EngineHost.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        SceneBuilders.Register();
        return folder;
    }

    /// <summary>
    /// Resets, loads the scene and runs frames until the condition holds (or all frames without one).
    /// </summary>
    public static bool Scene(string name, int frames = 300, Func<bool> until = null)
    {
        Reset();
        SceneManager.LoadScene(name);
        return Frames(frames, until);
    }

    /// <summary>
    /// Runs up to frames frames, stopping early once until holds; true when it held (or none was given).
    /// </summary>
    public static bool Frames(int frames, Func<bool> until = null)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame();
            if (until != null && until())
            {
                return true;
            }
        }
        return until == null;
    }
}
