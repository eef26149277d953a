/*
 * Shows the pause menu: it hides PC-only buttons on other platforms, sets up the select and back
 * legend, and sends button presses to resume, save, settings, help or quit. isShowing is set only
 * once the view has fully appeared and is cleared on disappearing or quitting. Every handler
 * checks it, so presses during transitions or repeated quits are ignored. Both quit options ask
 * for confirmation, save, and quit only after the save reports success.
 */
using FENRIREX;
using TSInput;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseMenuViewController : TSViewController
{
	[SerializeField]
	private TSEffectsGroup inEffectBottom;
	[SerializeField]
	private TSEffectsGroup outEffectBottom;

	[SerializeField]
	private LegendButtonController legend;

	[SerializeField]
	private GameObject[] pcOnlyButtons;

	[SerializeField]
	private TSViewController settingsViewController;

	[SerializeField]
	private HelpViewController helpViewController;

	// Private
	private GameObject firstDefaultSelected;
	private bool isShowing;

	private const string quitButtonKey = "common_button_quit";
	private const string cancelButtonKey = "common_button_cancel";

	private const string quitPanelTitlekey = "quit_title";
	private const string quitToMainMenuMessageKey = "quit_mainmenu";
	private const string quitToDesktopMessageKey = "quit_desktop";

	private void Awake()
	{
		firstDefaultSelected = DefaultSelected;

		for (int i = 0; i < pcOnlyButtons.Length; ++i)
		{
			pcOnlyButtons[i].SetActive(PlatformUtil.IsPC);
		}
	}

	public override void ViewWillAppear(bool animated)
	{
		base.ViewWillAppear(animated);

		if (inEffectBottom != null)
		{
			inEffectBottom.Play(true);
		}

		legend.Clear();
		legend.AddStandardButton(StandardButtonType.Select, null);
		legend.AddStandardButton(StandardButtonType.Back, OnPressCustomBack);
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
		isShowing = true;
	}

	public override void ViewWillDisappear(bool animated)
	{
		legend.Clear();
		// Cleared before the base call, so handlers ignore presses for the whole disappear
		// transition.
		isShowing = false;
		base.ViewWillDisappear(animated);
	}

	public override void ViewDidDisappear(bool animated)
	{
		base.ViewDidDisappear(animated);

		if (outEffectBottom != null)
		{
			outEffectBottom.Play(true);
		}
	}

	//custom back function to bypass default view controller behaviour and go back to game instead
	public void OnPressCustomBack()
	{
		if (!isShowing)
		{
			return;
		}
		if (SingleSceneSingleton<InGameGUIManager>.Exists)
		{
			SingleSceneSingleton<InGameGUIManager>.Instance.HidePauseMenu();
		}
		DefaultSelected = firstDefaultSelected;
		EventSystem.current.SetSelectedGameObject(null);
	}

	public void OnPressSaveGame()
	{
		if (!isShowing)
		{
			return;
		}
		if (SingleSceneSingleton<SaveGameDataManager>.Exists)
		{
			SaveGameDataManager.SaveData();
		}
	}

	public void OnPressSettings()
	{
		if (!isShowing)
		{
			return;
		}
		// Remembers the focused button so it is focused again on returning from settings.
		DefaultSelected = EventSystem.current.currentSelectedGameObject;
		NavigationController.PushViewController(settingsViewController);
	}

	public void OnPressHelp()
	{
		if (!isShowing)
		{
			return;
		}
		DefaultSelected = EventSystem.current.currentSelectedGameObject;
		NavigationController.PushViewController(helpViewController);
	}

	public void OnPressMainMenu()
	{
		if (!isShowing)
		{
			return;
		}
		if (!SingleSceneSingleton<InGameGUIManager>.Exists)
		{
			return;
		}
		
		AskQuitQuestionAndSaveData(quitPanelTitlekey, quitToMainMenuMessageKey, QuitToMainMenu);
	}

	public void OnPressQuitToDesktop()
	{
		if (!isShowing)
		{
			return;
		}
		// Quitting to desktop is allowed only on PC, matching the PC-only buttons hidden in Awake.
		if (!PlatformUtil.IsPC) 
		{ 
			return;
		}
		if (!SingleSceneSingleton<InGameGUIManager>.Exists)
		{
			return;
		}
		
		AskQuitQuestionAndSaveData(quitPanelTitlekey, quitToDesktopMessageKey, QuitToDesktop);
	}

	//common function to ask the quit question and save data before quit
	private void AskQuitQuestionAndSaveData(string questionTitleKey, string questionMessageKey, System.Action saveDoneCallback)
	{
		System.Action<bool> saveCallback = delegate(bool success) {
			if (success && saveDoneCallback != null)
			{
				saveDoneCallback();
			}
		};
		
		System.Action yesCallback = delegate() {
			if (SingleSceneSingleton<SaveGameDataManager>.Exists)
			{
				SaveGameDataManager.SaveData(saveCallback);
			}
		};
		
		TSPopup.PushDoubleButtonsMessageLocalized(TSPopupPriority.Default, questionTitleKey, questionMessageKey, quitButtonKey, cancelButtonKey, 
		yesCallback, null);
	}

	/// <summary>
	/// Reached only from the save callback, so it checks isShowing again and clears it before
	/// switching, so that a repeated callback has no effect.
	/// </summary>
	private void QuitToMainMenu()
	{
		if (!isShowing)
		{
			return;
		}
		isShowing = false;
		SingleSceneSingleton<InGameGUIManager>.Instance.SwitchToMainMenu();
	}

	private void QuitToDesktop()
	{
		if (!isShowing)
		{
			return;
		}
		isShowing = false;
		PCUtil.QuitApplication();
	}

	private SaveGameDataManager SaveGameDataManager
	{
		get
		{
			return SingleSceneSingleton<SaveGameDataManager>.Instance;
		}
	}
}
