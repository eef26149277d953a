/*
 * Scene singleton that starts the menu GUI once the scene is ready. If no SceneGroupLoader is
 * active at Start, it initializes at once; otherwise it waits for the first completed scene
 * switch, unsubscribes and then initializes. Initialization pushes the root view controller's next
 * view a single time. The class also reports whether root navigation is free and switches to the
 * game's scene template.
 */
using UnityEngine;

public class MenuGUIManager : SingleSceneSingleton<MenuGUIManager>
{
    [Header("Navigation Controllers")]
    [SerializeField]
    private FENRIREX.TSNavigationController rootNavController;

    [Header("View Controllers")]
    [SerializeField]
    private RootViewController rootViewController;

    [Header("Scene Group Templates")]
    [SerializeField]
    private SceneGroupTemplate templateCurrent;

    [SerializeField]
    private SceneGroupTemplate templateToGame;

    private bool isInitialized;

    #region UnityEvents
    protected override void Awake()
    {
        SetInstance(this);
    }

    private void Start()
    {
        if (SceneGroupLoader.ActiveLoader == null)
        {
            InitializeGUI();
        }
        else
        {
            // The handler unsubscribes itself, so only the first completed switch triggers
            // initialization.
            TSSceneManager.OnSwitchCompleted += OnSwitchCompleted;
        }
    }

    private void OnSwitchCompleted(SceneGroupTemplate toTemplate)
    {
        TSSceneManager.OnSwitchCompleted -= OnSwitchCompleted;
        InitializeGUI();
    }
    #endregion

    public void InitializeGUI()
    {
        // A repeated call logs an error and pushes nothing.
        if (isInitialized)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Function has been called twice, initialization has already occured!");
            return;
        }

        if (rootNavController == null)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Root Navigation Controller is null!");
            return;
        }

        if (rootViewController == null)
        {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Menu Navigation Controller is null!");
            return;
        }

        // isInitialized is set only after a successful push, so an early return on a null
        // reference leaves a later call free to retry.
        rootViewController.PushNextViewController();

        isInitialized = true;
    }

    /// <summary>
    /// Navigation is allowed only when the root controller exists, is not blocked and is not in a
    /// transition.
    /// </summary>
    public bool CanNavigateInRoot()
    {
        if (this.rootNavController == null)
        {
            return false;
        }

        if (this.rootNavController.IsNavigationBlocked)
        {
            return false;
        }

        if (this.rootNavController.IsInTransition)
        {
            return false;
        }

        return true;
    }

    public void SwitchToGame()
    {
        TSSceneManager.SwitchToTemplate(templateCurrent, templateToGame);
    }
}
