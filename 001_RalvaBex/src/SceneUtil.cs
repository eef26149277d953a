using System.Collections;
using UnityEngine.SceneManagement;

public static class SceneUtil
{
    /// <summary>
    /// The terrain is one of the game group's scenes: waits until each of them is loaded.
    /// </summary>
    public static IEnumerator WaitUntilTerrainSceneIsLoaded()
    {
        while (!RFSSceneUtil.Exists || !RFSSceneUtil.Instance.Game.Scenes.TrueForAll(s => SceneManager.GetSceneByName(s).isLoaded))
        {
            yield return null;
        }
    }
}
