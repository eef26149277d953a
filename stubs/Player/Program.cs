// Stand-in for the Unity player and the player's devices: loads the first scene and runs frames at
// 1/60 s; each line of standard input runs on the next frame: `press <action>` holds a Rewired action
// on the primary player for that frame, `click <name>` clicks the active button of that name, and any
// other line runs in the in-game console.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const int FramesAfterInput = 120;

    public static void Main(string[] args)
    {
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            Volatile.Write(ref inputEnded, true);
        });
        reader.IsBackground = true;
        reader.Start();

        SceneBuilders.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        Stopwatch clock = Stopwatch.StartNew();
        int framesLeft = FramesAfterInput;
        bool started = false;
        string pressed = null;
        for (long frame = 1; !EngineHost.QuitRequested; frame++)
        {
            bool ended = Volatile.Read(ref inputEnded);
            // Typed lines wait until the scenes have started up, as the console opens after loading; a
            // pressed action is released on the next frame, before the next line.
            if (pressed != null)
            {
                Rewired.ReInput.players.GetPlayer(0).SetButton(pressed, false);
                pressed = null;
            }
            else if (!lines.IsEmpty)
            {
                if (started && lines.TryDequeue(out string command))
                {
                    if (command.StartsWith("press "))
                    {
                        pressed = command.Substring(6).Trim();
                        Rewired.ReInput.players.GetPlayer(0).SetButton(pressed, true);
                    }
                    else if (command.StartsWith("click "))
                    {
                        Click(command.Substring(6).Trim());
                    }
                    else
                    {
                        CommandHandlers.Execute(command);
                    }
                }
            }
            else if (ended && --framesLeft < 0)
            {
                Application.Quit();
                break;
            }
            EngineHost.Frame();
            started = SceneInitializer.AllCompleted && SceneGroupLoader.ActiveLoader == null;
            int wait = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
    }

    /// <summary>
    /// Clicks the first active button whose object has the name, as the mouse does.
    /// </summary>
    private static void Click(string name)
    {
        foreach (string scene in new[] { "DontDestroyOnLoad", "OverallManagersScene", "MainMenu", "GameScene" })
        {
            foreach (GameObject root in SceneManager.GetSceneByName(scene).GetRootGameObjects())
            {
                foreach (Button button in root.GetComponentsInChildren<Button>(false))
                {
                    if (button.name == name)
                    {
                        // The event system logs what a clicked button's handler throws, and the game goes on.
                        try
                        {
                            button.onClick.Invoke();
                        }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.LogException(e);
                        }
                        return;
                    }
                }
            }
        }
        UnityEngine.Debug.LogError("No active button is named " + name);
    }
}
