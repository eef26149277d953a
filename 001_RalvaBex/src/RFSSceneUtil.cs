using UnityEngine.SceneManagement;

/// <summary>
/// Knows the two scene groups of the game; Current is the one whose active scene is loaded.
/// </summary>
public class RFSSceneUtil : SingleSceneSingleton<RFSSceneUtil>
{
    public SceneGroupTemplate MainMenu;
    public SceneGroupTemplate Game;

    /// <summary>
    /// Null without an instance or while a switch has neither group loaded.
    /// </summary>
    public static SceneGroupTemplate Current
    {
        get
        {
            if (!Exists)
            {
                return null;
            }
            if (SceneManager.GetSceneByName(Instance.Game.ActiveScene).isLoaded)
            {
                return Instance.Game;
            }
            return SceneManager.GetSceneByName(Instance.MainMenu.ActiveScene).isLoaded ? Instance.MainMenu : null;
        }
    }

    public static bool IsInGame()
    {
        return Exists && Current == Instance.Game;
    }

    protected override void Awake()
    {
        SetInstance(this);
    }
}
