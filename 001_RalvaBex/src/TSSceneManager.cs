using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes and switches between scene groups; lives in the managers scene, which stays loaded.
/// </summary>
public class TSSceneManager : SingleSceneSingleton<TSSceneManager>
{
    public static event Action<SceneGroupTemplate> OnSwitchStarted;
    public static event Action<SceneGroupTemplate> OnSwitchCompleted;

    /// <summary>
    /// True once a switch has loaded a group, false while the first scene was opened directly.
    /// </summary>
    public static bool DidLoadFromOtherScene { get; internal set; }

    protected override void Awake()
    {
        SetInstance(this);
        DidLoadFromOtherScene = false;
    }

    public static void LoadScene(string sceneName, bool async, LoadSceneMode mode)
    {
        if (async)
        {
            SceneManager.LoadSceneAsync(sceneName, mode);
        }
        else
        {
            SceneManager.LoadScene(sceneName, mode);
        }
    }

    /// <summary>
    /// A null target means the main menu. A switch started while another runs replaces it.
    /// </summary>
    public static void SwitchToTemplate(SceneGroupTemplate current, SceneGroupTemplate to)
    {
        new SceneGroupLoader(current, to != null ? to : RFSSceneUtil.Instance.MainMenu).Run(Instance);
    }

    internal static void RaiseSwitchStarted(SceneGroupTemplate to)
    {
        OnSwitchStarted?.Invoke(to);
    }

    internal static void RaiseSwitchCompleted(SceneGroupTemplate to)
    {
        OnSwitchCompleted?.Invoke(to);
    }
}
