using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: NoExceptionLogged]

/// <summary>
/// Shared start for tests: a clean engine, a fresh save folder, and scenes through the player's builders.
/// </summary>
public static class Boot
{
    private static StringWriter log;

    /// <summary>
    /// Resets the engine and points persistentDataPath at a new temporary folder, which it returns.
    /// </summary>
    public static string Reset()
    {
        Log(true);
        EngineHost.Reset();
        // The engine reloads scripts on each play; the platform service's static flags would
        // otherwise outlive a test (Instance handed out before the new service has loaded).
        foreach (string flag in new[] { "isInitialized", "isApplicationQuitting" })
        {
            typeof(ZENTAVIO.PSI).GetField(flag, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        SceneBuilders.Register();
        return folder;
    }

    /// <summary>
    /// The log (standard output and error) since the last Reset, or a new one when fresh is set.
    /// </summary>
    public static StringWriter Log(bool fresh = false)
    {
        if (fresh || log == null)
        {
            log = new LockedWriter();
            Console.SetOut(log);
            Console.SetError(log);
        }
        return log;
    }

    /// <summary>
    /// The player's body walks into the interactable's trigger (the engine's trigger call, standing in
    /// for physics), then its action (GMInteract unless it names another) is pressed and released on
    /// the primary player.
    /// </summary>
    public static void Interact(InteractableObject interactable)
    {
        PlayerInputHandler body = PlayerGroupManager.PlayerGroup.playerInputHandler;
        Collider trigger = interactable.GetComponent<Collider>() ?? interactable.gameObject.AddComponent<BoxCollider>();
        typeof(PlayerInputHandler).GetMethod("OnTriggerEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(body, new object[] { trigger });
        Press(interactable.actionKey);
    }

    /// <summary>
    /// The action pressed for a frame on the primary player, then released for a frame.
    /// </summary>
    public static void Press(string action)
    {
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
        input.SetButton(action, true);
        Frames(1);
        input.SetButton(action, false);
        Frames(1);
    }

    /// <summary>
    /// The title of the popup the scene's popup view shows.
    /// </summary>
    public static string PopupTitle()
    {
        return UnityEngine.Object.FindObjectOfType<FENRIREX.TSPopupStandardView>().transform.Find("titleTXT").GetComponent<TMPro.TextMeshProUGUI>().text;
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

    /// <summary>
    /// Runs frames, with real time for the file threads between them, until the condition holds or
    /// a minute of wall time has passed (a slow machine's bound); true when it held.
    /// </summary>
    public static bool Until(Func<bool> until)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalMinutes < 1)
        {
            EngineHost.Frame();
            if (until())
            {
                return true;
            }
            System.Threading.Thread.Sleep(1);
        }
        return false;
    }
}

/// <summary>
/// A log that the save threads may write while a test reads it.
/// </summary>
public class LockedWriter : StringWriter
{
    public override void Write(char value) { lock (this) base.Write(value); }
    public override void Write(string value) { lock (this) base.Write(value); }
    public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
    public override string ToString() { lock (this) return base.ToString(); }
}

/// <summary>
/// After each test: the log of its game holds no exception.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public class NoExceptionLoggedAttribute : Xunit.Sdk.BeforeAfterTestAttribute
{
    public override void After(MethodInfo methodUnderTest)
    {
        Xunit.Assert.DoesNotContain("Exception", Boot.Log().ToString());
        Boot.Log(true);
    }
}
