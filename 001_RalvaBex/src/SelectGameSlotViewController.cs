/*
 * Controls the three-slot save selection menu. On appear it reads every slot's info and labels the
 * slot buttons as new game, unknown, career or free. Selecting a slot fills the info panel and
 * offers a delete legend for occupied, readable slots. A double press continues: an empty slot
 * opens the difficulty view, an occupied slot loads the game. Delete asks for confirmation, then
 * reloads the slots and shows slot 0.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using ZENTAVIO;
using FENRIREX;
using TMPro;

public class SelectGameSlotViewController : FENRIREX.TSViewController
{
    [SerializeField]
    private SelectDifficultyViewController selectDifficultyViewController = null;
    [SerializeField]
    private LegendButtonController legend = null;
    /// <summary>
    /// One entry per slot. Every text in an entry gets the same localization key.
    /// </summary>
    [SerializeField]
    private TextListNode[] textSlotButtons;
    [SerializeField]
    private GameObject[] slotButtonObjects;
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TextMeshProUGUI textSaveData;
    [SerializeField]
    private TextMeshProUGUI textPlayTime;
    [SerializeField]
    private TextMeshProUGUI textDifficulty;
    [SerializeField]
    private TextMeshProUGUI textMoney;
    [SerializeField]
    private GameObject objMoneyContainer;
    [SerializeField]
    private GameObject SaveGameInformationContainer;

    //localization keys
    [SerializeField]
    private string emptySlotKey = "common_newgame";
    [SerializeField]
    private string careerSlotKey = "gamemode_button_career";
    [SerializeField]
    private string freeSlotKey = "gamemode_button_free";
    /// <summary>
    /// Key shown for slots whose data could not be read.
    /// </summary>
    [SerializeField]
    private string onknownKey = "common_unknown";

    [SerializeField]
    private string deleteTileKey = "file_delete_title";
    [SerializeField]
    private string deleteQuestionKey = "file_delete_question";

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
    private SaveFileInformationManager SaveFileInformation
    {
        get
        {
            return SingleSceneSingleton<SaveFileInformationManager>.Instance;
        }
    }

    private SaveFileInformationSlotData[] slotsInformation;

    /// <summary>
    /// Slot shown in the info panel; it is used by continue and delete.
    /// </summary>
    private int currentSelectedSaveSlotnumber = 0;

    /// <summary>
    /// Reused each time the delete entry is added to the legend for an occupied slot.
    /// </summary>
    private ButtonLegendSettings deleteButtonLegendSettings = new ButtonLegendSettings(0, RFSInput.ActiontoIconTable[InputAction.UIDelete], true, true, true, true);

    [Serializable]
    public struct TextListNode
    {
        public TextMeshProUGUI[] texts;
    }

    /// <summary>
    /// Set when loading an existing save, and then blocks every further press and Back.
    /// </summary>
    private bool didStartGame = false;
    private GameObject firstDefaultSelected;

    private void Awake()
    {
        // Captures the default selection so it can be restored when the view disappears.
        firstDefaultSelected = DefaultSelected;
    }
    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        // Slot info is reread on every appearance, so changes made while away, such as a new save,
        // show up.
        GetSaveSlotsInformation();
        SetupSlotButtons();
    }
    public override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);
        DefaultSelected = firstDefaultSelected;
    }
    public override void ViewDidDisappear(bool animated)
    {
        EventSystem.current.SetSelectedGameObject(null);
        if (legend != null)
        {
            legend.Clear();
        }
    }

    private void ContinueWithCurrentSelectedSaveSlot()
    {
        if (didStartGame)
        {
            return;
        }
        // Only the three slot indices 0 to 2 are accepted.
        if (currentSelectedSaveSlotnumber < 0 || currentSelectedSaveSlotnumber >= 3)
        {
            return;
        }
        if (slotsInformation == null || currentSelectedSaveSlotnumber >= slotsInformation.Length)
        {
            return;
        }
        SaveFileInformationSlotData slotInformation = slotsInformation[currentSelectedSaveSlotnumber];
        // The slot number is set before the empty check, so the difficulty screen and new game use
        // this slot. A null entry uses the list index, which matches its slot number, and is
        // treated as an empty slot.
        SaveGameData.SetSelectedDataSlotNumber(slotInformation != null ? slotInformation.slotNumber : currentSelectedSaveSlotnumber);
        if (slotInformation == null || slotInformation.isEmpty)
        {
            if (selectDifficultyViewController != null)
            {
                NavigationController.PushViewController(selectDifficultyViewController, true);
                // Stored after the push so the view's default selection becomes the slot button
                // that was pressed. ViewWillDisappear sets it back to the value captured in Awake.
                DefaultSelected = EventSystem.current.currentSelectedGameObject;
            }
        }
        else
        {
            // Loading an existing slot marks the session as not a new game.
            PlaySettings.IsNewGame = false;
            didStartGame = true;
            MenuGUIManager.Instance.SwitchToGame();
        }
    }

    public void OnSaveSlotButtonPressed(int slotNumber)
    {
        if (didStartGame)
        {
            return;
        }
        // Selecting first updates currentSelectedSaveSlotnumber, so a double press continues with
        // this slot.
        OnSaveSlotButtonSelected(slotNumber);
        if (DoubleClickChecker.OnClick(slotButtonObjects[slotNumber]))
        {
            ContinueWithCurrentSelectedSaveSlot();
        }
    }

    public void OnSaveSlotButtonSelected(int slotNumber)
    {
        if (didStartGame)
        {
            return;
        }
        if (slotNumber < 0 || slotNumber >= 3)
        {
            return;
        }
        SetSaveSlotInformationPanel(slotNumber);
    }

    private void GetSaveSlotsInformation()
    {
        // Slot indices 0 to 2 are fixed here and match the range checks elsewhere.
        slotsInformation = new SaveFileInformationSlotData[3];
        for (int i = 0; i < slotsInformation.Length; i++)
        {
            slotsInformation[i] = SaveFileInformation.GetSlotInfoData(i);
        }
    }
    private void SetupSlotButtons()
    {
        if (slotsInformation == null)
        {
            return;
        }
        // Stops at the shorter of the button list and the slot list.
        for (int i = 0; i < textSlotButtons.Length && i < slotsInformation.Length; i++)
        {
            SaveFileInformationSlotData slotData = slotsInformation[i];
            TextListNode textSlotButton = textSlotButtons[i];
            // Order of checks: null or empty shows the new game key, then unreadable data shows
            // the unknown key, then the mode name. Other modes leave the texts unchanged.
            if (slotData == null || slotData.isEmpty)
            {
                for (int j = 0; j < textSlotButton.texts.Length; j++)
                {
                    GUIUtil.SetTextLocalization(textSlotButton.texts[j], emptySlotKey);
                }
                continue;
            }
            if (slotData.dataUnkown)
            {
                for (int j = 0; j < textSlotButton.texts.Length; j++)
                {
                    GUIUtil.SetTextLocalization(textSlotButton.texts[j], onknownKey);
                }
                continue;
            }
            switch (slotData.gamePlayMode)
            {
                case GamePlayModes.CareerMode:
                    {
                        for (int j = 0; j < textSlotButton.texts.Length; j++)
                        {
                            GUIUtil.SetTextLocalization(textSlotButton.texts[j], careerSlotKey);
                        }
                    }
                    break;
                case GamePlayModes.FreeMode:
                    {
                        for (int j = 0; j < textSlotButton.texts.Length; j++)
                        {
                            GUIUtil.SetTextLocalization(textSlotButton.texts[j], freeSlotKey);
                        }
                    }
                    break;
            }
        }
    }

    private void SetSaveSlotInformationPanel(int slotSaveNumber)
    {
        if (slotsInformation == null || slotSaveNumber >= slotsInformation.Length)
        {
            return;
        }
        currentSelectedSaveSlotnumber = slotSaveNumber;
        SaveFileInformationSlotData slotData = slotsInformation[slotSaveNumber];
        // The delete entry is removed first and added back only for occupied, readable slots, so
        // it never appears twice or for an empty slot.
        legend.Remove(InputAction.UIDelete);
        if (slotData == null || slotData.isEmpty || slotData.dataUnkown)
        {
            GUIUtil.SetText(textTitle, string.Empty);
            GUIUtil.SetText(textSaveData, string.Empty);
            GUIUtil.SetText(textPlayTime, string.Empty);
            GUIUtil.SetText(textDifficulty, string.Empty);
            GUIUtil.SetText(textMoney, string.Empty);
            GUIUtil.SetActive(objMoneyContainer, false);
            GUIUtil.SetActive(SaveGameInformationContainer, false);
        }
        else
        {
            GUIUtil.SetActive(SaveGameInformationContainer, true);
            legend.Add(InputAction.UIDelete, deleteButtonLegendSettings, AskDeleteQuestion);
            // Difficulty data is looked up by the enum's name. If no entry is found, the
            // difficulty text gets an empty key.
            DataDifficulty difficulty = DataSheet.DifficultyModel.GetById(slotData.difficultyType.ToString());
            string difficultyKey = string.Empty;
            if (difficulty != null)
            {
                difficultyKey = difficulty.titleKey;
            }
            // Any mode other than FreeMode is titled as career.
            string gamePlayModeKey = "gamemode_button_career";
            if (slotData.gamePlayMode == GamePlayModes.FreeMode)
            {
                gamePlayModeKey = "gamemode_button_free";
            }
            GUIUtil.SetTextLocalizationWithRTLCheck(textTitle, gamePlayModeKey);
            GUIUtil.SetText(textSaveData, TimeUtil.GetFullDateTimeString(slotData.lastSavedDate));
            GUIUtil.SetText(textPlayTime, TimeUtil.GetTimeSpanwString(slotData.totalPlayedTime));
            GUIUtil.SetTextLocalization(textDifficulty, difficultyKey);
            GUIUtil.SetText(textMoney, UnitsUtil.CurrencyToString(slotData.money));
            GUIUtil.SetActive(objMoneyContainer, true);
        }
    }

    private void AskDeleteQuestion()
    {
        if (slotsInformation == null || currentSelectedSaveSlotnumber >= slotsInformation.Length)
        {
            return;
        }
        SaveFileInformationSlotData slotData = slotsInformation[currentSelectedSaveSlotnumber];
        // Empty slots get no delete prompt.
        if (slotData.isEmpty)
        {
            return;
        }
        // Only the OK button has a handler, so cancel just closes the popup.
        TSPopup.PushOkAndCancelButtonsMessageLocalized(TSPopupPriority.Normal, deleteTileKey, deleteQuestionKey, DeleteCurrentSelectedSaveSlot, null);
    }

    private void DeleteCurrentSelectedSaveSlot()
    {
        // Deletes the slot that was shown when the prompt opened.
        SaveGameData.DeleteSaveData(currentSelectedSaveSlotnumber, DeleteCallback);
    }

    private void DeleteCallback(bool success)
    {
        // Reloads slot data and labels whatever the result, then shows slot 0 in the info panel.
        GetSaveSlotsInformation();
        SetupSlotButtons();
        SetSaveSlotInformationPanel(0);
    }

    public override void Back()
    {
        if (didStartGame)
        {
            return;
        }
        base.Back();
    }
}
