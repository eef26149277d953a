/*
 * Loads OverallManagersScene additively if it is not yet loaded, then destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OverallManagersSceneCreator : MonoBehaviour
{
    #region UnityEvents
    private void Awake()
    {
        if (!SceneManager.GetSceneByName("OverallManagersScene").isLoaded)
        {
            TSSceneManager.LoadScene("OverallManagersScene", false, LoadSceneMode.Additive);
        }

        Destroy(this.gameObject);
    }
    #endregion
}
