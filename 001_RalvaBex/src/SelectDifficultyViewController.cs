/*
 * Lets the player choose a new game's difficulty. Selecting a button shows that difficulty's title
 * and description. Pressing one stores it in PlaySettingsManager.NewGameDifficulty and, when
 * DoubleClickChecker accepts the press, pushes the game-mode screen. DefaultSelected is captured
 * in Awake and restored whenever the view disappears, while a push to the game-mode screen
 * overwrites it with the pressed button.
 */
using TMPro;
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectDifficultyViewController : TSViewController
{
    #region Private Fields

    [SerializeField]
    private SelectGameModeViewController selectGameModeViewController;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private TextMeshProUGUI textDifficultyDiscription;

    [SerializeField]
    private LegendButtonController legend;
    [SerializeField]
    private GameObject[] buttonObjects;


    private GameObject firstDefaultSelected;
    #endregion

    #region Private Propeties
    private PlaySettingsManager PlaySettings
    {
        get { return SingleSceneSingleton<PlaySettingsManager>.Instance; }
    }
    #endregion

    private void Awake()
    {
        firstDefaultSelected = DefaultSelected;
    }

    #region Override TSController Functions

    public override void ViewWillDisappear(bool animated)
    {
        base.ViewWillDisappear(animated);
        // Restores the inspector-set selection captured in Awake, so the last pressed button does
        // not stay as this view's default.
        DefaultSelected = firstDefaultSelected;
    }

    public override void ViewDidDisappear(bool animated)
    {
        if ( legend != null )
        {
            legend.Clear();
        }
        EventSystem.current.SetSelectedGameObject(null);
    }
    #endregion
    #region Event Callback Functions
    private void ContinueWithCurrentSelectedDifficulty()
    {
        if ( selectGameModeViewController == null )
            return;

        NavigationController.PushViewController(selectGameModeViewController, true );

        //Save this button for returning.
        DefaultSelected = EventSystem.current.currentSelectedGameObject;
    }
    /// <summary>
    /// difficultyNumber is both the DifficultyTypes value and the index into buttonObjects, so the
    /// array must be ordered by enum value; undefined numbers are ignored. The difficulty is stored
    /// on every valid press, and only a press that DoubleClickChecker accepts moves on.
    /// </summary>
    public void OnDifficultyButtonPressed(int difficultyNumber)
    {
        if (selectGameModeViewController == null)
            return;

        if (!System.Enum.IsDefined(typeof(DifficultyTypes), difficultyNumber))
        {
            return;
        }

        PlaySettings.NewGameDifficulty = (DifficultyTypes)difficultyNumber;

        if (DoubleClickChecker.OnClick(buttonObjects[difficultyNumber]))
        {
            ContinueWithCurrentSelectedDifficulty();
        }
    }

    public void OnDifficultyButtonSelected(int difficultyNumber)
    {
        // Numbers that are not defined DifficultyTypes values leave the title and description
        // unchanged.
        if (System.Enum.IsDefined(typeof(DifficultyTypes), difficultyNumber))
        {
            DifficultyTypes difficulty = (DifficultyTypes)difficultyNumber;
            SetDifficultyTitle(difficulty);
            SetDifficultyDiscription(difficulty);
        }
    }
    #endregion
    #region Private Functions
    private void SetDifficultyTitle(DifficultyTypes difficulty)
    {
        switch (difficulty)
        {
            case DifficultyTypes.Easy:
                GUIUtil.SetTextLocalization(textTitle, "common_difficulty_easy");
                break;
            case DifficultyTypes.Normal:
                GUIUtil.SetTextLocalization(textTitle, "common_difficulty_normal");
                break;
            case DifficultyTypes.Hard:
                GUIUtil.SetTextLocalization(textTitle, "common_difficulty_hard");
                break;
            default:
                GUIUtil.SetTextLocalization(textTitle, string.Empty);
                break;
        }
    }

    private void SetDifficultyDiscription(DifficultyTypes difficulty)
    {
        // Looks up the row whose id is the enum name, for example "Hard"; with no matching row the
        // previous description stays.
        DataDifficulty dataDifficulty = DataSheet.DifficultyModel.GetById(difficulty.ToString());
        if (dataDifficulty == null)
        {
            return;
        }
        GUIUtil.SetTextLocalization(textDifficultyDiscription, dataDifficulty.descriptionKey);
    }
    #endregion
}
