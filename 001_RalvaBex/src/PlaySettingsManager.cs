using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sotres all play settings data that is related to the difficulty and speed settings ingame.
/// </summary>
[System.Serializable]
public class PlaySettingsData
{
    /// <summary>
    /// These defaults only apply when the object is built or deserialized without the field;
    /// OnDefaultDataLoaded overwrites them from the difficulty sheet.
    /// </summary>
    public DifficultyTypes difficulty = DifficultyTypes.Normal;
    public GamePlayModes playMode = GamePlayModes.FreeMode;
    public string timeScaleLevel = "play_level_1";
    public bool automaticEngineStart = true;
    public string plantGrowthSpeedLevel = "play_level_1";
    public string fieldStatsSpeedLevel = "play_level_1"; 
}

/// <summary>
/// Handles the play settings that are tied to the difficulty and speed settings ingame.
///
/// The time scale, plant growth speed and field stats speed each have their own level. All three level settings
/// are competely independend from each other so any of them can be combined.
/// </summary>
public class PlaySettingsManager : SingleSceneSingleton<PlaySettingsManager>
{
    // <summary>
    /// Makes sure that the behaviour will only be initialized when all required references are set.
    // </summary>
    [SerializeField]
    private SceneInitializer sceneInitializer;

    // <summary>
    // Reference to the JSON save game data handler that either loads or saves the play settings data to disk.
    private JSONSaveGameDataHandler<PlaySettingsData> dataHandler;

    // <summary>
    // Selected difficulty ruleset as a datasheet
    private DataDifficulty currentDifficultyData;

    // <summary>
    // selected game play mode settings for the new game
    private GamePlayModes newGamePlayMode;

    // <summary>
    // Is new game flag.
    private bool isNewGame = false;

    // <summary>
    // Current difficulty settings for the new game 
    private DifficultyTypes newGameDifficulty = DifficultyTypes.Normal;

    /// <summary>
    /// Loads dependencies and intializes the SaveGameDataHandlers
    /// </summary>
    protected override void Awake()
    {
        // The initializer is told to wait here and released in Start, after the data handler is
        // registered.
        SetInstance(this);
        sceneInitializer.WaitForCompletion(name);

        // Setup the data handler
        dataHandler = new JSONSaveGameDataHandler<PlaySettingsData>(SaveGameDataTypes.PlaySettings, "PlaySettings");
        // Subscribed before AddDataHandler runs in Start, so no load callback is missed.
        dataHandler.OnDefaultDataLoaded += OnDefaultDataLoaded;
        dataHandler.OnDataLoaded += OnDataLoaded;
    }
    
    /// <summary>
    /// Removes listeners before destroy.
    /// </summary>
    protected override void OnDestroy()
    {
        dataHandler.RemoveDataHandler();

        base.OnDestroy();
    }

    /// <summary>
    /// Persists/Loads the data from disk.
    /// </summary>
    void Start()
    {
        // Registering the handler is what starts loading, so the data is only available from this
        // point on.
        dataHandler.AddDataHandler();
        sceneInitializer.Complete(name);
    }

    // <summary>
    // Checks if the data has already been loaded.
    public bool IsDataLoaded()
    {
        if (dataHandler == null)
        {
            return false;
        }
        return dataHandler.IsDataLoaded;
    }

    // <summary>
    // Receives callback when default data has been loaded. Will used the current settings
    // for the new game that is selected.
    private void OnDefaultDataLoaded()
    {
        // The difficulty sheet is set up first because the speed levels and engine start below are
        // copied from it.
        SetupCurrentDiffuciltyData(newGameDifficulty);

        CurrentPlaySettingsData = new PlaySettingsData();
        CurrentPlaySettingsData.difficulty = newGameDifficulty;
        // The new-game play mode is taken as is; ResetToNewGameSettings sets it to CareerMode,
        // while its field default is the first enum value.
        CurrentPlaySettingsData.playMode = newGamePlayMode;
        CurrentPlaySettingsData.timeScaleLevel = currentDifficultyData.timeScaleLevel;
        CurrentPlaySettingsData.automaticEngineStart = currentDifficultyData.automaticEngineStart;
        CurrentPlaySettingsData.plantGrowthSpeedLevel = currentDifficultyData.plantGrowthSpeedLevel;
        CurrentPlaySettingsData.fieldStatsSpeedLevel = currentDifficultyData.fieldStatsSpeedLevel;
    }

    // <summary>
    // Setup the currently set difficulty/
    private void OnDataLoaded()
    {
        // Loaded saves use their stored difficulty, not the new-game selection.
        SetupCurrentDiffuciltyData(CurrentPlaySettingsData.difficulty);
    }

    /// <summary>
    /// The current difficulty settings for the PlaySetting for this save game. Returns Easy if no data is loaded.
    /// </summary>
    public DifficultyTypes CurrentDifficulty
    {
        get 
        {
            if (CurrentPlaySettingsData == null)
            {
                // Without data this gives Easy, while the data class defaults to Normal.
                return DifficultyTypes.Easy;
            }
            return CurrentPlaySettingsData.difficulty;
        }
    }
    
    /// <summary>
    // The current game play mode settings for the PlaySetting for this save game. Returns FreeMode if no data is loaded.
    /// </summary>
    public GamePlayModes CurrentPlayMode
    {
        get
        {
            if (CurrentPlaySettingsData == null)
            {
                return GamePlayModes.FreeMode;
            }
            return CurrentPlaySettingsData.playMode;
        }
    }

    // <summary>
    // Property for specific difficulty rules data.
    public DataDifficulty CurrentDifficultyData
    {
        get 
        {
            return currentDifficultyData;
        }
    }

    // <summary>
    // The current level time scale settings.
    // If there is no data loaded, it will return null.
    public string TimeScaleLevel
    {
        get
        {
            if (CurrentPlaySettingsData == null)
            {
                // Setters do nothing without loaded data, so changes made before loading are lost.
                return null;
            }
            return CurrentPlaySettingsData.timeScaleLevel;
        }
        set
        {
            if (CurrentPlaySettingsData == null)
            {
                return;
            }
            CurrentPlaySettingsData.timeScaleLevel = value;
        }
    }

    // <summary>
    // The current plant growth speed settings.
    // If there is no data loaded, it will return null.
    public string PlantGrowthSpeedLevel
    {
        get
        {
            if (CurrentPlaySettingsData == null)
            {
                return null;
            }
            return CurrentPlaySettingsData.plantGrowthSpeedLevel;
        }
        set
        {
            if (CurrentPlaySettingsData == null)
            {
                return;
            }
            CurrentPlaySettingsData.plantGrowthSpeedLevel = value;
        }
    }

    // <summary>
    // The current field stats change speed settings.
    // If there is no data loaded, it will return null.
    public string FieldStatsSpeedLevel
    {
        get
        {
            if (CurrentPlaySettingsData == null)
            {
                return null;
            }
            return CurrentPlaySettingsData.fieldStatsSpeedLevel;
        }
        set
        {
            if (CurrentPlaySettingsData == null)
            {
                return;
            }
            CurrentPlaySettingsData.fieldStatsSpeedLevel = value;
        }
    }

    // <summary>
    // Flag if automatic engine start is on.
    // If there is no data loaded, it will return true.
    public bool AutomaticEngineStart
    {
        get
        {
            if (CurrentPlaySettingsData == null)
            {
                return true;
            }
            return CurrentPlaySettingsData.automaticEngineStart;
        }
        set
        {
            if (CurrentPlaySettingsData == null)
            {
                return;
            }
            CurrentPlaySettingsData.automaticEngineStart = value;
        }   
    }

    // <summary>
    // Reset for the new game settings. 
    // Is called when the game save is deleted.
    public void ResetToNewGameSettings()
    {
        newGameDifficulty = DifficultyTypes.Normal;
        newGamePlayMode = GamePlayModes.CareerMode;
        // Clearing the data makes all getters return their no-data fallbacks until a save is
        // loaded again.
        CurrentPlaySettingsData = null;
        currentDifficultyData = null;
    }

    // <summary>
    /// The difficulty settings that get applied on a new save game.
    /// </summary>
    public DifficultyTypes NewGameDifficulty
    {
        get
        {
            return newGameDifficulty;
        }
        set
        {
            newGameDifficulty = value;
        }
    }

    /// <summary>
    /// Sets the gameplay mode selection that will be applied to new games created.
    // </summary>
    public GamePlayModes NewGamePlayMode
    {
        get
        {
            return newGamePlayMode;
        }
        set
        {
            newGamePlayMode = value;
        }
    }

    /// <summary>
    /// if the save is new from the NewGame sequence, will return true.
    /// </summary>
    public bool IsNewGame
    {
        get
        {
            return isNewGame;
        }
        set
        {
            isNewGame = value;
        }
    }

    // <summary>
    /// Setup the Difficulty Data.
    /// </summary>
    private void SetupCurrentDiffuciltyData(DifficultyTypes difficulty)
    {
        // The difficulty sheet is looked up by the enum name as its id.
        currentDifficultyData = DataSheet.DifficultyModel.GetById(difficulty.ToString());

        // Fallback in case difficulty data setup is broken.
        if (currentDifficultyData == null)
        {
            currentDifficultyData = new DataDifficulty();
            // The fallback takes its identifier from newGameDifficulty, not the difficulty passed
            // in, so for a loaded save these two can differ.
            currentDifficultyData.identifier = newGameDifficulty.ToString();
            currentDifficultyData.startCapital = 20000;
            currentDifficultyData.loanInterest = 0.03f;
            currentDifficultyData.loanStartAmount = 0;
            currentDifficultyData.loanMaxAmount = 200000;
            currentDifficultyData.materialPriceIncrease = 0.0f;
            currentDifficultyData.marketPriceDecrease = 0.0f;
            currentDifficultyData.timeScaleLevel = "play_level_1";
            currentDifficultyData.plantGrowthSpeedLevel = "play_level_1";
            currentDifficultyData.fieldStatsSpeedLevel = "play_level_1";
            currentDifficultyData.automaticEngineStart = true;
        }
    }

    /// <summary>
    // Returns the current PlaySettingsData reference that is stored by the save game data handler.
    /// </summary>
    private PlaySettingsData CurrentPlaySettingsData
    {
        get
        {
            if (dataHandler == null)
            {
                return null;
            }
            return dataHandler.Data;
        }
        set
        {
            if (dataHandler == null)
            {
                return;
            }
            dataHandler.Data = value;
        }
    }

    // <summary>
    // Creates a list of GameSettingObjects that are the Dto to communicate the selected PlaySettings to the UI.
    public List<GameSettingObject> ToGameSettingObjects()
    {
        if (CurrentPlaySettingsData == null)
        {
            return new List<GameSettingObject>();
        }

        // Levels not listed below leave the key empty, and the UI then gets an empty value.
        string timeScaleLevelNameKey = string.Empty;
        switch (CurrentPlaySettingsData.timeScaleLevel)
        {
            case "play_level_1":
                timeScaleLevelNameKey = "slow";
                break;
            case "play_level_2":
                timeScaleLevelNameKey = "normal";
                break;
            case "play_level_3":
                timeScaleLevelNameKey = "fast";
                break;
        }

        // The field stats speed level is not included in this list.
        string harvestTimeLevelNameKey = string.Empty;
        switch (CurrentPlaySettingsData.plantGrowthSpeedLevel)
        {
            case "play_level_1":
                harvestTimeLevelNameKey = "slow";
                break;
            case "play_level_2":
                harvestTimeLevelNameKey = "normal";
                break;
            case "play_level_3":
                harvestTimeLevelNameKey = "fast";
                break;
        }

        var result = new List<GameSettingObject>();
        result.Add(new GameSettingObject("OP_playsetting_autoenginestart", 
            CurrentPlaySettingsData.automaticEngineStart ? "on" : "off"));

        result.Add(new GameSettingObject("OP_playsetting_timescale", timeScaleLevelNameKey));
             
        result.Add(new GameSettingObject("OP_playsetting_harvesttime", harvestTimeLevelNameKey));

        return result;
    }
}
