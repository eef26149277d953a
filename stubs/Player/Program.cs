// Stand-in for the Unity player: loads the first scene and runs frames at 1/60 s; each line of
// standard input runs in the in-game console on the next frame.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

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
        for (long frame = 1; !EngineHost.QuitRequested; frame++)
        {
            bool ended = Volatile.Read(ref inputEnded);
            // Typed lines wait until the scenes have started up, as the console opens after loading.
            if (!lines.IsEmpty)
            {
                if (started && lines.TryDequeue(out string command))
                {
                    CommandHandlers.Execute(command);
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
}
