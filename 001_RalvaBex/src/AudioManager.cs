/*
 * Keeps one persistent audio host across scenes, creating the audio controller under it. It starts
 * menu or in-game music whenever a scene switch begins.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioController audioControllerPrefab;

    private static AudioManager instance = null;

    private void Awake()
    {
        // The first instance survives scene loads; later copies destroy themselves and add no
        // second controller or handler.
        if (instance == null)
        {
            instance = this;

            Instantiate(audioControllerPrefab, transform);
            TSSceneManager.OnSwitchStarted += OnSwitchStarted;

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (instance == this)
        {
            // Applies music for the scene already current at startup, since no switch event
            // reports it.
            OnSwitchStarted(RFSSceneUtil.Current);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            TSSceneManager.OnSwitchStarted -= OnSwitchStarted;
            // Cleared so that a later AudioManager can become the instance.
            instance = null;
        }
    }

    private void OnSwitchStarted(SceneGroupTemplate toTemplate)
    {
        // Other scene templates leave the current music unchanged.
        if (toTemplate == SingleSceneSingleton<RFSSceneUtil>.Instance.MainMenu)
        {
            AudioController.PlayMusic("Real Farm Sim (Theme Song)", transform, 1f, 0f, 0f);
        }
        else if (toTemplate == SingleSceneSingleton<RFSSceneUtil>.Instance.Game)
        {
            // Parents the playlist's audio to this persistent object.
            AudioController.PlaylistParent = transform;
            AudioController.PlayMusicPlaylist("Playlist MUSIC In-Game");
        }
    }
}
