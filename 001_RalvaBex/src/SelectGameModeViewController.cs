/*
 * Controls the game mode menu. Highlighting a mode button shows its title and description.
 * Pressing it stores the mode as the new-game mode, and a double press on the same button creates
 * an empty save slot asynchronously. The callback then switches to the game when creation
 * succeeds. Two flags block presses, highlight updates and Back while the slot is being created or
 * once the game has started.
 */
using System;
using UnityEngine;
using FENRIREX;
using TMPro;

public class SelectGameModeViewController : FENRIREX.TSViewController
{
    [SerializeField]
    private TextMeshProUGUI gameModeTitleText = null;
    [SerializeField]
    private TextMeshProUGUI gameModeDiscriptionText = null;
    [SerializeField]
    private LegendButtonController legend = null;
    [SerializeField]
    private GameObject[] buttonObjects = null;

    [SerializeField]
    private string freeDiscriptionKey = "gamemode_description_free";
    [SerializeField]
    private string careerDiscriptionKey = "gamemode_description_career";

    /// <summary>
    /// Set while waiting for the save slot callback, and cleared when it arrives.
    /// </summary>
    private bool isWaitingForSaveSlot = false;
    /// <summary>
    /// Set once the game switch has begun; never cleared here.
    /// </summary>
    private bool didStartGame = false;

    private PlaySettingsManager PlaySettings
    {
        get
        {
            return SingleSceneSingleton<PlaySettingsManager>.Instance;
        }
    }
    private SaveGameDataManager SaveGameData
    {
        get
        {
            return SingleSceneSingleton<SaveGameDataManager>.Instance;
        }
    }

    public override void ViewDidDisappear(bool animated)
    {
        if (legend != null)
        {
            legend.Clear();
        }
    }

    private void ContinueWithCurrentSelectedGameMode()
    {
        if (isWaitingForSaveSlot || didStartGame)
        {
            return;
        }
        PlaySettings.IsNewGame = true;
        isWaitingForSaveSlot = true;
        // The mode chosen earlier in OnGamePlayModeButtonPressed is already stored in the play
        // settings, so this only starts the save slot creation.
        SaveGameData.CreateEmptySaveSlotFile(CreatedNewSaveFileCallBack);
    }

    public void OnGamePlayModeButtonPressed(int playModeNumber)
    {
        if (isWaitingForSaveSlot || didStartGame)
        {
            return;
        }

        // Numbers that are not defined in GamePlayModes are ignored.
        if (!Enum.IsDefined(typeof(GamePlayModes), playModeNumber))
        {
            return;
        }
        // The mode is stored on every press, so the mode of the last button pressed is the one
        // used.
        PlaySettings.NewGamePlayMode = (GamePlayModes)playModeNumber;

        // The mode number also indexes buttonObjects, so the array order must follow the enum
        // values.
        if (DoubleClickChecker.OnClick(buttonObjects[playModeNumber]))
        {
            ContinueWithCurrentSelectedGameMode();
        }
    }

    private void CreatedNewSaveFileCallBack(bool success)
    {
        // A callback that arrives while not waiting is logged and ignored.
        if (!isWaitingForSaveSlot)
        {
            Debug.LogWarning("SelectGameModeViewController CreatedNewSaveFileCallBack but isn't waiting for save slot!");
            return;
        }
        // Cleared before the success check, so after a failed creation the player can press again.
        isWaitingForSaveSlot = false;
        if (success)
        {
            if (didStartGame)
            {
                Debug.LogWarning("SelectGameModeViewController CreatedNewSaveFileCallBack but already started game!");
                return;
            }
            didStartGame = true;
            MenuGUIManager.Instance.SwitchToGame();
        }
    }

    public void OnGamePlayModeButtonSelected(int playModeNumber)
    {
        if (isWaitingForSaveSlot || didStartGame)
        {
            return;
        }
        if (!Enum.IsDefined(typeof(GamePlayModes), playModeNumber))
        {
            return;
        }
        GamePlayModes gamePlayMode = (GamePlayModes)playModeNumber;
        SetPlayModeTitle(gamePlayMode);
        SetPlayModeDiscription(gamePlayMode);
    }

    private void SetPlayModeTitle(GamePlayModes playMode)
    {
        // Modes other than Career and Free leave the title unchanged.
        switch (playMode)
        {
            case GamePlayModes.CareerMode:
                GUIUtil.SetTextLocalization(gameModeTitleText, "gamemode_button_career");
                break;
            case GamePlayModes.FreeMode:
                GUIUtil.SetTextLocalization(gameModeTitleText, "gamemode_button_free");
                break;
        }
    }
    private void SetPlayModeDiscription(GamePlayModes playMode)
    {
        switch (playMode)
        {
            case GamePlayModes.CareerMode:
                GUIUtil.SetTextLocalization(gameModeDiscriptionText, careerDiscriptionKey);
                break;
            case GamePlayModes.FreeMode:
                GUIUtil.SetTextLocalization(gameModeDiscriptionText, freeDiscriptionKey);
                break;
        }
    }

    public override void Back()
    {
        if (isWaitingForSaveSlot || didStartGame)
        {
            return;
        }
        base.Back();
    }
}
