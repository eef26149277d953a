/*
 * Exposes debug console commands that set the FPS counter's operation mode and that load, save,
 * create and delete save-slot data through the SaveGameDataManager singleton. The static handlers
 * are registered by type in Awake and unregistered in OnDestroy, so this component's lifetime
 * decides when they are registered.
 */
using Opencoding.CommandHandlerSystem;
using UnityEngine;

public class ConsoleCommandsGeneral : MonoBehaviour
{
    private void Awake()
    {
        CommandHandlers.RegisterCommandHandlers(typeof(ConsoleCommandsGeneral));
    }

    private void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(typeof(ConsoleCommandsGeneral));
    }

    [CommandHandler(Name = "FPSCounterState")]
    static void FPSCounterState(CodeStage.AdvancedFPSCounter.OperationMode operationMode)
    {
        CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.OperationMode = operationMode;
    }

    [CommandHandler(Name = "LoadSlotData")]
    static void LoadSlotData(int saveSlot = 0)
    {
        // The slot is selected first because the load call is given no slot number; null is passed
        // as the completion callback.
        SaveGameDataManager.SetSelectedDataSlotNumber(saveSlot);
        SaveGameDataManager.LoadDataSlotInToCache(null);
    }

    [CommandHandler(Name = "SaveData")]
    static void SaveData()
    {
        SaveGameDataManager.SaveData(null);
    }    

    [CommandHandler(Name = "CreateEmptySaveSlotFile")]
    static void CreateEmptySaveSlotFile()
    {
        SaveGameDataManager.CreateEmptySaveSlotFile((bool success) =>
        {
            if (success)
                Debug.Log("Save slot data file has been created.");
            else
                Debug.Log("Save slot data file has not been created.");
        });
    }

    [CommandHandler(Name = "DeleteSaveDataSlot")]
    static void DeleteSaveDataSlot(int slot = 0)
    {
        // The callback only logs the outcome with the captured slot number, whether the deletion
        // succeeded or failed.
        SaveGameDataManager.DeleteSaveData(slot, (bool success) =>
        {
            if (success)
                Debug.Log("Data has been deleted for slot: " + slot);
            else
                Debug.Log("Data has not been deleted for slot: " + slot);
        });
    }

    /// <summary>
    /// Property named like its type, so calls written as SaveGameDataManager.X in this class reach
    /// the singleton instance.
    /// </summary>
    static SaveGameDataManager SaveGameDataManager => SaveGameDataManager.Instance;
}
