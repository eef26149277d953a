/*
 * Coordinates the in-game UI around one root navigation stack, onto which it pushes the job,
 * field, silo, career and menu views. Each push is gated by CanNavigateInRoot, and the menus also
 * by HasBlockingUI. Every frame, Update works out whether any UI is blocking and pauses or resumes
 * the world's global game state through GameWorldManager. It then polls the primary player's menu,
 * options and field-information buttons. A pair of visibility flags decides whether the
 * interactable notification shows, weighed against HUD alerts, job warnings and open menus.
 * Initialization runs once, either in Start or after the scene group loader finishes its switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using TSInput;
using UnityEngine;

public class InGameGUIManager : SingleSceneSingleton<InGameGUIManager>
{
    [Header("Navigation Controllers")]
    [SerializeField] private TSNavigationController rootNavController;
    [SerializeField] private PauseMenuNavigationController menuNavController;

    [SerializeField] private IngameOptionsNavigationController optionsNavController;

    [Header("View Controllers")]
    [SerializeField] private InteractableNotificationViewController interactableNotificationViewController;
    [SerializeField] private RootViewController rootViewController;
    [SerializeField] private HUDViewController hudViewController;
    [SerializeField] private JobsBoardViewController jobsBoardViewController;
    [SerializeField] private JobEndViewController jobCompleteViewController;
    [SerializeField] private JobEndViewController jobFailedViewController;
    [SerializeField] private FieldInformationViewController fieldInformationViewController;

    [SerializeField] private SiloViewController siloViewController;

    [SerializeField] private CareerJobPopupViewController careerJobPopupViewController;
    [SerializeField] private FaderView faderView;

    [Header("Scene Group Templates")]
    [SerializeField] private SceneGroupTemplate templateCurrent;
    [SerializeField] private SceneGroupTemplate templateToMainMenu;

    [SerializeField] private AttachmentStorageIndicatorContainer storageContainer;

    /// <summary>
    /// Set from outside; while it is true, UnSupressInteractableMessage keeps the interactable
    /// notification hidden.
    /// </summary>
    [HideInInspector] public bool isShowingJobWarning;

    private TSViewController CurrentTopViewController
    {
        get { return rootNavController.TopViewController; }
    }

    /// <summary>
    /// Set only after every required reference passes the checks in InitializeGUI, so a failed
    /// check leaves it false and a later call can try again.
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// Records that this class itself turned the global game state off, so it turns the state back
    /// on only when it was the one that paused it.
    /// </summary>
    private bool didBlockGlobalGameState;
    private bool hasBlockingUI;

    /// <summary>
    /// Fetched again every frame in Update, after the popup check.
    /// </summary>
    private Rewired.Player playerInput;
    /// <summary>
    /// The state the interactable notification should have if nothing suppressed it;
    /// ShowInteractableMessage sets it and HideInteractableMessage clears it.
    /// </summary>
    private bool interactableVisible;
    /// <summary>
    /// While true the notification stays hidden even if interactableVisible is true; the menus set
    /// it and UnSupressInteractableMessage clears it.
    /// </summary>
    private bool interactableIsSupressed;

    public Action<List<WheelItemData>> onWheelDataUpdated;

    protected override void Awake()
    {
        // Registers this object as the singleton instance; the base Awake is not called.
        SetInstance(this);
    }

    private void Start()
    {
        // Without an active loader there is no pending scene switch, so the GUI initializes at
        // once; otherwise it waits for the switch to complete.
        if (SceneGroupLoader.ActiveLoader == null)
        {
            InitializeGUI();
        }
        else
        {
            TSSceneManager.OnSwitchCompleted += OnSwitchCompleted;
        }
    }

    private void Update()
    {
        // Runs before the popup check so that the blocking state, and with it the global game
        // state, is still updated while a popup is open.
        CheckForBlockingNavigation();


        // While a popup is open, none of the menu, options or field-information buttons are read.
        if (TSPopup.IsShowingPopup()) {
            return;
        }

        playerInput = SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer();



        if (playerInput != null && playerInput.GetButtonDown("UIMenu")) {
            if (menuNavController.IsShowing) {
                HidePauseMenu();
            }
            else {
                ShowPauseMenu();
            }
        }

        if (playerInput != null && playerInput.GetButtonDown("UIOptions")) {
            if (optionsNavController.IsShowing) {
                HideOptionsMenu();
            }
            else {
                ShowOptionsMenu();
            }
        }

        // The press is ignored when the player stands on no field; the field lookup runs again to
        // get the argument.
        if (playerInput != null && playerInput.GetButtonDown("GameFieldInformation") && FarmlandManager.Instance.GetCurrentPlayerStandingOnFarmField() != null) {
            ShowFieldInformation(FarmlandManager.Instance.GetCurrentPlayerStandingOnFarmField());
        }
    }



    public bool HasBlockingUI()
    {
        // Any stacked view counts as blocking here, even the options menu, unlike
        // CheckForBlockingNavigation, which leaves the options menu out; otherwise the flag from
        // the last Update is returned.
        if (rootNavController.NavigationStackCount > 1) {
            return true;
        }
        return hasBlockingUI;
    }

    public bool IsShowingControlWheel() {
        if (hudViewController != null)
	    {
	        return hudViewController.IsShowingControlWheel();
	    }
        return false;
    }

    public void SetStorageIndicatorGrayedOut(bool value)
    {
        storageContainer.GrayedOut = value;
    }

    public bool IsStorageBound(FarmStorage farmStorage)
    {
        return storageContainer.IsStorageBound(farmStorage);
    }

    public void BindStorageIndicator(FarmStorage farmStorage, SeedChoserAttachmentAction seedChoserAttachmentAction)
    {
        storageContainer.SetFarmStorage(farmStorage, seedChoserAttachmentAction);
    }

    /// <summary>
    /// Blocking means any of these: a pushed view other than the options menu, a running
    /// transition, an open popup or an active fader. For example, opening the jobs board raises the
    /// stack count to 2. On the next frame the global game state is set to false and
    /// didBlockGlobalGameState to true. After the board closes, the state is restored only if it is
    /// still false and this class was the one that cleared it.
    /// </summary>
    private void CheckForBlockingNavigation()
    {
        // Without a game world there is no global state to toggle, and hasBlockingUI keeps its
        // previous value.
        if (!GameWorldManager.Exists) {
            return;
        }

        hasBlockingUI = false;

        if (rootNavController.NavigationStackCount > 1 && !optionsNavController.IsShowing) {
            hasBlockingUI = true;
        }

        if (rootNavController.IsInTransition) {
            hasBlockingUI = true;
        }

        if (TSPopup.IsShowingPopup()) {
            hasBlockingUI = true;
        }

        if (faderView.isActive) {
            hasBlockingUI = true;
        }

        if (hasBlockingUI && GameWorldManager.Instance.GlobalGameState) {
            GameWorldManager.Instance.SetGlobalGameState(false);
            didBlockGlobalGameState = true;
        }
        else if (!hasBlockingUI && didBlockGlobalGameState && !GameWorldManager.Instance.GlobalGameState) {
            GameWorldManager.Instance.SetGlobalGameState(true);
            didBlockGlobalGameState = false;
        }
    }

    /// <summary>
    /// Unsubscribes first so the handler runs only for the first completed switch.
    /// </summary>
    private void OnSwitchCompleted(SceneGroupTemplate toTemplate)
    {
        TSSceneManager.OnSwitchCompleted -= OnSwitchCompleted;

        InitializeGUI();
    }

    /// <summary>
    /// Each required reference is checked in turn, and the first null one is logged and ends the
    /// call. Only when all pass does the root view controller push its first view and the flag get
    /// set.
    /// </summary>
    public void InitializeGUI()
    {
        // A second call after a successful one only logs an error.
        if (isInitialized) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Function has been called twice, initialization has already occured!");
            return;
        }

        if (rootNavController == null) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Root Navigation Controller is null!");
            return;
        }

        if (menuNavController == null) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Menu Navigation Controller is null!");
            return;
        }

        if (optionsNavController == null) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Options Navigation Controller is null!");
            return;
        }

        if (rootViewController == null) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Menu Navigation Controller is null!");
            return;
        }

        if (jobsBoardViewController == null) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Jobs Boards View Controller is null!");
            return;
        }
        if (jobCompleteViewController == null) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Jobs Complete View Controller is null!");
            return;
        }
        if (jobFailedViewController == null) {
            Debug.LogError("GUIManagerIngame::InitializeGUI: Jobs Failed View Controller is null!");
            return;
        }

        rootViewController.PushNextViewController();

        isInitialized = true;
    }

    /// <summary>
    /// Navigation is refused while the root controller is missing, blocked or animating; every Show
    /// and Hide method below except ShowJobCareerPanel checks this first.
    /// </summary>
    public bool CanNavigateInRoot()
    {
        if (rootNavController == null) {
            return false;
        }

        if (rootNavController.IsNavigationBlocked) {
            return false;
        }

        if (rootNavController.IsInTransition) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The view gets its target board before it is pushed, so it has data when it appears; the job
    /// end and field views follow the same order.
    /// </summary>
    public void ShowJobsBoard(JobBoardHandler jobsBoard)
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (jobsBoardViewController == null) {
            return;
        }

        jobsBoardViewController.SetTargetJobsBoard(jobsBoard);
        rootNavController.PushViewController(jobsBoardViewController, true);
    }

    public void ShowJobComplete(JobEndViewData jobEndViewData)
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (jobCompleteViewController == null) {
            return;
        }
        jobCompleteViewController.SetJobEndViewData(jobEndViewData);
        rootNavController.PushViewController(jobCompleteViewController, true);
    }

    public void ShowJobFailed(JobEndViewData jobEndViewData)
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (jobFailedViewController == null) {
            return;
        }

        jobFailedViewController.SetJobEndViewData(jobEndViewData);
        rootNavController.PushViewController(jobFailedViewController, true);
    }

    /// <summary>
    /// The alert view is activated if it is inactive and then given the message; sourceID
    /// identifies the alert for IsShowingAlertMessage.
    /// </summary>
    public void ShowAlertMessage(string messageKey, string sourceID = "", float timeInSeconds = 0)
    {
        if (!hudViewController.alertView.gameObject.activeSelf) {
            hudViewController.alertView.gameObject.SetActive(true);
        }
        hudViewController.alertView.ShowAlert(messageKey, sourceID, timeInSeconds);
    }

    public bool IsShowingAlertMessage(string sourceID)
    {
        return hudViewController.alertView.IsShowingAlert(sourceID);
    }

    /// <summary>
    /// Once the last alert message is gone, the interactable notification may return through
    /// UnSupressInteractableMessage, which checks the count again.
    /// </summary>
    public void HideAlertMessage(string messageKey)
    {
        if (hudViewController.alertView.gameObject.activeSelf) {
            hudViewController.alertView.DisableAlert(messageKey);
        }

        if (hudViewController.alertView.GetMessageAmount() == 0 ) {
            UnSupressInteractableMessage();
        }
    }

    public void ShowFieldInformation(FarmField farmField)
    {
        if (!CanNavigateInRoot()) {
            return;
        }
        
        if (fieldInformationViewController == null) {
            return;
        }

        fieldInformationViewController.SetFarmField(farmField);
        rootNavController.PushViewController(fieldInformationViewController, true);
    }

    /// <summary>
    /// Unlike the other Show methods, this pushes without checking CanNavigateInRoot or any
    /// reference for null.
    /// </summary>
    public void ShowJobCareerPanel(string titleKey, string descriptionKey, Action onOkButtonPressed = null)
    {
        careerJobPopupViewController.SetData(titleKey, descriptionKey, onOkButtonPressed);
        rootNavController.PushViewController(careerJobPopupViewController, false);
    }

    /// <summary>
    /// Refused if the pause or options menu is already open or anything is blocking; the
    /// interactable notification is suppressed before the menu controller is pushed onto the root
    /// stack.
    /// </summary>
    public void ShowPauseMenu()
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (menuNavController == null) {
            return;
        }

        if (menuNavController.IsShowing) {
            return;
        }

        if (optionsNavController.IsShowing) {
            return;
        }

        if (HasBlockingUI()) {
            return;
        }

        menuNavController.ShowPauseMenu();
        SupressInteractableMessage();
        rootNavController.PushNavigationController(menuNavController);
    }

    /// <summary>
    /// Only tells the menu controller to hide and lifts the suppression; nothing is popped from the
    /// root stack here.
    /// </summary>
    public void HidePauseMenu()
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (menuNavController == null) {
            return;
        }

        menuNavController.HidePauseMenu();
        UnSupressInteractableMessage();
    }

    public IEnumerator FadeIn()
    {
        yield return faderView.Fade(true);
    }


    public IEnumerator FadeOut()
    {
        yield return faderView.Fade(false);
    }

    /// <summary>
    /// Hides the notification without touching interactableVisible, so UnSupressInteractableMessage
    /// can restore it later.
    /// </summary>
    public void SupressInteractableMessage()
    {
        if (interactableNotificationViewController.gameObject.activeInHierarchy) {
            interactableNotificationViewController.gameObject.SetActive(false);
        }
        interactableIsSupressed = true;
    }

    /// <summary>
    /// Suppression stays while any alert message is shown or a job warning is active. Once it is
    /// lifted, the notification is shown again with its stored keys if it was visible before, and
    /// kept hidden otherwise.
    /// </summary>
    public void UnSupressInteractableMessage() {

        if (hudViewController.alertView.GetMessageAmount() != 0) {
            return;
        }

        if (isShowingJobWarning) {
            return;
        }

        interactableIsSupressed = false;

        if (interactableVisible) {
            ShowInteractableMessage(interactableNotificationViewController.GetDescriptionKey(), interactableNotificationViewController.GetActionKey());
        }
        else {
            interactableNotificationViewController.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The data is always stored and the visible flag set, but the object is activated only when
    /// not suppressed, so a message that arrives during a menu appears once the menu closes.
    /// </summary>
    public void ShowInteractableMessage(string descriptionKey, string actionKey)
    {
        interactableNotificationViewController.SetData(descriptionKey, actionKey);
        interactableVisible = true;
        if (!interactableIsSupressed) {
            interactableNotificationViewController.gameObject.SetActive(interactableVisible);
        }
    }

    /// <summary>
    /// Returns an empty string while the notification object is inactive, which includes while it
    /// is suppressed.
    /// </summary>
    public string GetCurrentInteractableKeyShown() {
        if (!interactableNotificationViewController.gameObject.activeSelf) {
            return string.Empty;
        }
        return interactableNotificationViewController.GetActionKey();
    }

    public string GetCurrentInteractableDescriptionShown()
    {
        if (!interactableNotificationViewController.gameObject.activeSelf) {
            return string.Empty;
        }
        return interactableNotificationViewController.GetDescriptionKey();
    }

    public void HideInteractableMessage()
    {
        interactableVisible = false;
        if (interactableNotificationViewController.gameObject.activeInHierarchy) {
            interactableNotificationViewController.gameObject.SetActive(interactableVisible);
        }
    }

    /// <summary>
    /// Refused while the options or pause menu is open; unlike ShowOptionsMenu it does not consult
    /// HasBlockingUI.
    /// </summary>
    public void ShowSiloStorage(FarmStorage fromStorage, FarmStorage toStorage)
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (optionsNavController == null) {
            return;
        }

        if (optionsNavController.IsShowing) {
            return;
        }

        if (menuNavController.IsShowing) {
            return;
        }

        siloViewController.SetRelatedStorages(fromStorage, toStorage);
        rootNavController.PushViewController(siloViewController);
    }
    
    /// <summary>
    /// shopType and shopNameKey are passed on to the options controller. The tab shown last is
    /// reopened, and when none is stored the map tab key is used.
    /// </summary>
    public void ShowOptionsMenu(string shopType = null, string shopNameKey = "")
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (optionsNavController == null) {
            return;
        }

        if (optionsNavController.IsShowing) {
            return;
        }

        if (menuNavController.IsShowing) {
            return;
        }

        if (HasBlockingUI()) {
            return;
        }

        SupressInteractableMessage();

        string tabToShow = optionsNavController.identifierOfLastTab;

        if (tabToShow == string.Empty || tabToShow == null) {
            tabToShow = "menu_button_map";
        }

        optionsNavController.ShowIngameOptions(tabToShow, shopType, shopNameKey);
        rootNavController.PushNavigationController(optionsNavController);
    }

    public void HideOptionsMenu()
    {
        if (!CanNavigateInRoot()) {
            return;
        }

        if (optionsNavController == null) {
            return;
        }

        // The options controller decides through shouldSaveOnHide whether a save is due; the flag
        // is reset after every hide, whether or not a save happened.
        optionsNavController.HideIngameOptions();

        if (SingleSceneSingleton<SaveGameDataManager>.Exists && optionsNavController.shouldSaveOnHide)
        {
            SingleSceneSingleton<SaveGameDataManager>.Instance.SaveData();
        }

        optionsNavController.shouldSaveOnHide = false;
        UnSupressInteractableMessage();
    }

    public void SetControlWheel(string vehicleIdentifier, bool active, bool heldDown)
    {
        if (hudViewController != null) {
            hudViewController.SetControlWheel(vehicleIdentifier, active, heldDown);
        }
    }

    /// <summary>
    /// The wheel data is passed on only when at least one subscriber exists.
    /// </summary>
    public void RaiseUpdateWheelData(List<WheelItemData> data)
    {
        if ( onWheelDataUpdated != null) {
            onWheelDataUpdated(data);
        }
    }

    /// <summary>
    /// Switches from the current scene group template to the main-menu template.
    /// </summary>
    public void SwitchToMainMenu()
    {
        TSSceneManager.SwitchToTemplate(templateCurrent, templateToMainMenu);
    }

    public IngameOptionsNavigationController GetIngameOptionsNavigationController()
    {
        return optionsNavController;
    }

    public PauseMenuNavigationController GetIngamePauseMenuNavigationController()
    {
        return menuNavController;
    }

    public HUDViewController GetHUDViewController()
    {
        return hudViewController;
    }


    public bool IsInitialized
    {
        get { return isInitialized; }
    }

}
