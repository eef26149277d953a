/*
 * Drives the title menu. Awake switches platform-specific buttons on or off once, a coroutine
 * fills in the welcome line each time the view is enabled, and the legend and achievements labels
 * are set before the view appears. The isShowing flag is true only between ViewDidAppear and
 * ViewWillDisappear, and every button handler returns early when it is false, so presses during
 * transitions or after Play or Quit are ignored. Handlers that leave for another screen first
 * store the selected button in DefaultSelected.
 */
using FENRIREX;
using UnityEngine;
using TMPro;
using System.Collections;
using ZENTAVIO;
using UnityEngine.EventSystems;

public class MainMenuViewController : TSViewController
{
    #region Private Fields 

    [SerializeField]
    private LegendButtonController legend;

    [SerializeField]
    private SelectGameSlotViewController selectGameSlotViewController;
    [SerializeField]
    private MenuOptionsEnabler menuOptionsEnabler;
    [SerializeField]
    private TSViewController creditsViewController;

    [SerializeField]
    private GameObject[] pcOnlyButtons;
    [SerializeField]
    private GameObject[] xboxOnlyButtons;

    [SerializeField]
    private TextMeshProUGUI textWelcomeUsername;

    [SerializeField]
    private TextMeshProUGUI[] textButtonAchievements;

    private bool isShowing;
    #endregion

    #region Initialization
    private void Awake()
    {
        // Only show PC only items when in PC.
        for ( int i = 0; i < pcOnlyButtons.Length; i++ )
        {
            pcOnlyButtons[ i ].SetActive( PlatformUtil.IsPC );
        }

        // Only show Xbox only items when in Xbox.
        for( int i = 0; i < xboxOnlyButtons.Length; i++)
        {
            xboxOnlyButtons[i].SetActive(PlatformUtil.IsXboxOne);
        }
    }
    #endregion

    #region Coroutines
    private Coroutine UpdateName()
    {
        return StartCoroutine(UpdateNameRoutine());
    }

    /// <summary>
    /// Polls once per frame until PSI.Instance exists, then builds the welcome line once; later
    /// name changes are not picked up by this run.
    /// </summary>
    private IEnumerator UpdateNameRoutine()
    {
        // We wait until the PlayerSoftwareInfrastructures is created.
        while (PSI.Instance == null)
        {
            yield return null;
        }

        string primaryPlayerId = PSI.Instance.PlayerProfile.GetMainPlayerIdentifier();

        // Falls back to the localized default name when there is no main player id. The welcome
        // translation is used as a format string with the name as {0}; an empty translation leaves
        // the text as it was.
        string playerName;
		if(!string.IsNullOrEmpty(primaryPlayerId))
        	playerName = PSI.Instance.PlayerProfile.GetPlayerName (primaryPlayerId);
		else
	        playerName = TSLocalization.GetTranslation ("mainmenu_namefarmer");

        if (textWelcomeUsername != null)
        {
            string welcomeText = TSLocalization.GetTranslation("mainmenu_welcome");
            if (!string.IsNullOrEmpty(welcomeText))
            {
                textWelcomeUsername.SetText(string.Format(welcomeText, playerName));
            }
        }
    }
    #endregion
    #region Override TSController Functions
    public override void OnViewEnabled()
    {
        UpdateName();
    }

    public override void ViewWillAppear( bool animated )
    {
        if ( legend != null )
        {
            legend.Clear();
            legend.AddStandardButton( StandardButtonType.Select);
        }

        // Each achievements label reads trophies on PS4 and achievements on every other platform.
        foreach (TextMeshProUGUI text in textButtonAchievements)
        {
            if ( PlatformUtil.IsPS4 )
            {
                GUIUtil.SetTextLocalization( text, "mainmenu_button_tropies" );
            }
            else
            {
                GUIUtil.SetTextLocalization( text, "mainmenu_button_achievements" );
            }
        }
    }

    public override void ViewDidAppear( bool animated )
    {
        base.ViewDidAppear( animated );
        isShowing = true;
    }

    public override void ViewWillDisappear( bool animated )
    {
        isShowing = false;
        base.ViewWillDisappear( animated );
    }

    public override void ViewDidDisappear( bool animated )
    {
        base.ViewDidDisappear( animated );
        // Clears the EventSystem selection so no button of this hidden menu stays selected.
        EventSystem.current.SetSelectedGameObject( null );
    }
    #endregion

    #region Event Callback Functions

    public void OnPressPlay()
    {
        if ( !isShowing)
            return;

        // Cleared before the push so further presses are ignored until ViewDidAppear runs again
        // when the menu is shown once more.
        isShowing = false;
        if ( selectGameSlotViewController == null )
            return;

        // Stores the pressed button as DefaultSelected before navigating; the other leaving
        // handlers do the same.
        DefaultSelected = EventSystem.current.currentSelectedGameObject;
        NavigationController.PushViewController( selectGameSlotViewController, true );
    }

    public void OnPressOptions()
    {
        if ( !isShowing)
            return;

        DefaultSelected = EventSystem.current.currentSelectedGameObject;
        menuOptionsEnabler.ShowOptions( NavigationController );
    }

    public void OnPressAchievements()
    {
        if ( !isShowing)
            return;

        // The native achievements UI needs a main player id, so nothing happens until PSI exists
        // and a main player is known.
        if ( PSI.Instance == null )
            return;

        string primaryPlayerId = PSI.Instance.PlayerProfile.GetMainPlayerIdentifier();
        if ( string.IsNullOrEmpty( primaryPlayerId ) )
            return;

        DefaultSelected = EventSystem.current.currentSelectedGameObject;
        PSI.Instance.Achievements.LaunchNativeAchievementsUI( primaryPlayerId );
    }

    public void OnPressCredits()
    {
        if ( !isShowing)
            return;

        DefaultSelected = EventSystem.current.currentSelectedGameObject;
        NavigationController.PushViewController(creditsViewController,true);
    }

    public void OnPressQuitToDesktop()
    {
        if ( !isShowing)
            return;

        if ( !PlatformUtil.IsPC)
            return;

        // Cleared so no other menu action runs while the application is shutting down.
        isShowing = false;
        PCUtil.QuitApplication();
    }
	
    public void OnPressSwitchUser()
    {
        if (!isShowing)
            return;

        // Switching users is only offered on Xbox One; other platforms ignore the press.
        if (!PlatformUtil.IsXboxOne)
            return;

        XboxOneUtil.OnSwitchUserButtonPressed();
    }
    #endregion

}
