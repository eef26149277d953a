using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one switch from a scene group to another; ActiveLoader is the switch running, null when none.
/// </summary>
public class SceneGroupLoader
{
    private static SceneGroupLoader activeLoader;

    /// <summary>
    /// A switch ends with the scene manager that runs it.
    /// </summary>
    public static SceneGroupLoader ActiveLoader
    {
        get { return activeLoader != null && activeLoader.host != null ? activeLoader : null; }
    }

    public static event Action ClearLoadedCacheDataEvent;

    /// <summary>
    /// Each listener must call the callback it is given before the switch goes on.
    /// </summary>
    public static event Action<SceneGroupTemplate, Action> SwitchRaiseLoadSaveEvent;

    private readonly SceneGroupTemplate from;
    private readonly SceneGroupTemplate to;
    private MonoBehaviour host;
    private IEnumerator routine;

    public SceneGroupLoader(SceneGroupTemplate from, SceneGroupTemplate to)
    {
        this.from = from;
        this.to = to;
    }

    public void Run(MonoBehaviour host)
    {
        if (ActiveLoader != null)
        {
            ActiveLoader.host.StopCoroutine(ActiveLoader.routine);
        }
        this.host = host;
        activeLoader = this;
        routine = Switch();
        host.StartCoroutine(routine);
    }

    private IEnumerator Switch()
    {
        Debug.Log("SceneGroupLoader: switching to " + to.ActiveScene);
        TSSceneManager.RaiseSwitchStarted(to);
        ClearLoadedCacheDataEvent?.Invoke();
        if (SwitchRaiseLoadSaveEvent != null)
        {
            Delegate[] listeners = SwitchRaiseLoadSaveEvent.GetInvocationList();
            int waiting = listeners.Length;
            foreach (Action<SceneGroupTemplate, Action> listener in listeners)
            {
                listener(to, () => waiting--);
            }
            while (waiting > 0)
            {
                yield return null;
            }
        }

        if (from != null)
        {
            foreach (string scene in from.Scenes)
            {
                if (SceneManager.GetSceneByName(scene).isLoaded)
                {
                    yield return Wait(SceneManager.UnloadSceneAsync(scene));
                }
            }
        }
        // The flag and the active scene are set before the new scenes' Start methods run.
        TSSceneManager.DidLoadFromOtherScene = true;
        UnityAction<Scene, LoadSceneMode> activate = (scene, mode) =>
        {
            if (scene.name == to.ActiveScene)
            {
                SceneManager.SetActiveScene(scene);
            }
        };
        SceneManager.sceneLoaded += activate;
        foreach (string scene in to.Scenes)
        {
            yield return Wait(SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive));
        }
        SceneManager.sceneLoaded -= activate;

        // One frame lets the new scenes' Start methods register what they wait for.
        yield return null;
        while (!SceneInitializer.AllCompleted)
        {
            yield return null;
        }
        activeLoader = null;
        Debug.Log("SceneGroupLoader: switched to " + to.ActiveScene);
        TSSceneManager.RaiseSwitchCompleted(to);
    }

    private static IEnumerator Wait(AsyncOperation operation)
    {
        while (!operation.isDone)
        {
            yield return null;
        }
    }
}
