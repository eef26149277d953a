/*
 * Collects save data from registered handlers into one fixed-size byte buffer, writes it to the
 * selected slot through FileHandler, and reads it back into the handlers. Handlers register by
 * data type. Loading fills the shared SaveMemory and a cached table of entries, and handlers added
 * later are fed from that cache. Saving runs SaveDataThreadMethod on a worker thread that writes
 * payloads first and the header and table last, while a coroutine polls it and runs any callback
 * it hands back on the main thread. Load, save and create all use the slot last set by
 * SetSelectedDataSlotNumber, and the editor paths force slot 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using ZENTAVIO;
using UnityEngine;

public class SaveGameDataManager : SingleSceneSingleton<SaveGameDataManager>
{
    [SerializeField]
    private SceneInitializer sceneInitializer;

    /// <summary>
    /// Capacity of the shared buffer in megabytes. MaxFileSizeInBytes turns it into 40 * 1024 *
    /// 1024 = 41,943,040 bytes, and both the buffer allocation and the string-data size check use
    /// that value.
    /// </summary>
    private const int maxFileSizeMB = 40;

    /// <summary>
    /// One entry of the file's table: the handler's data type as an int, the absolute offset of its
    /// payload in the buffer, and its length in bytes. On disk each entry takes 12 bytes, in that
    /// field order.
    /// </summary>
    private struct DataTableStructure
    {
        public int dataType;
        public int byteArrayIndex;
        public int byteSize;
    }

    /// <summary>
    /// Raised with true when a save or an empty-slot creation starts, and with false when it ends,
    /// through SetSaveStatus.
    /// </summary>
    public event Action<bool> OnGameSaving;

    /// <summary>
    /// Holds one handler per data type; AddDataHandler refuses a second handler for a type already
    /// present.
    /// </summary>
    private Dictionary<SaveGameDataTypes, ISaveGameDataHandler> dataHandlers = new Dictionary<SaveGameDataTypes, ISaveGameDataHandler>();
    private FileHandler fileHandler;
    private bool isSaving;

    /// <summary>
    /// Slot index passed to FileHandler for load, save and create; the editor pack and unpack paths
    /// reset it to 0.
    /// </summary>
    private int selectedDataSlot;
    /// <summary>
    /// Single buffer reused by every load, save and create; each of them zeroes it at the start and
    /// fills it in place.
    /// </summary>
    private SaveMemory saveMemory;
    /// <summary>
    /// Table read by the last load, kept so that LoadSingleDataHandlerFromCache can feed handlers
    /// that register later.
    /// </summary>
    private List<DataTableStructure> tablesDataListCache = new List<DataTableStructure>();

    //Loading Popup
    private const string loadingPopupTitleKey = "file_loading_title";
    /// <summary>
    /// Each popup group holds a default key and two platform keys, and
    /// GUIUtil.GetPlatformLocalizationKey picks one of the three for the running platform.
    /// </summary>
    private const string loadingErrorPopupDefualtKey = "file_loading_error_default";
    private const string loadingErrorPopupXboxKey = "file_loading_error_xbox";
    private const string loadingErrorPopupPS4Key = "file_loading_error_ps";

    //Saving Popup
    private const string savingPopupTitleKey = "file_saving_title";
    private const string savingPopupDefualtKey = "file_saving_default";
    private const string savingPopupXboxKey = "file_saving_xbox";
    private const string savingPopupPSKey = "file_saving_ps";
    private const string savingErrorPopupDefualtKey = "file_saving_error_default";
    private const string savingErrorPopupXboxKey = "file_saving_error_xbox";
    private const string savingErrorPopupPSKey = "file_saving_error_ps";

    //Create file popup
    private const string createSaveFilePopupDefualtKey = "file_create_save_default";
    private const string createSaveFilePopupXboxKey = "file_create_save_xbox";
    private const string createSaveFilePopupPSKey = "file_create_save_ps";
    private const string createSaveFileErrorPopupDefualtKey = "file_create_save_error_default";
    private const string createSaveFileErrorPopupXboxKey = "file_create_save_error_xbox";
    private const string createSaveFileErrorPopupPSKey = "file_create_save_error_ps";

    //Delete file popup
    private const string deleteFileTitleKey = "file_delete_title";
    private const string deleteFilePopupDefualtKey = "file_delete_save_default";
    private const string deleteFilePopupXboxKey = "file_delete_save_xbox";
    private const string deleteFilePopupPSKey = "file_delete_save_ps";
    private const string deleteFileErrorPopupDefualtKey = "file_delete_save_error_default";
    private const string deleteFileErrorPopupXboxKey = "file_delete_save_error_xbox";
    private const string deleteFileErrorPopupPSKey = "file_delete_save_error_ps";

    public bool IsSaving
    {
        get
        {
            return isSaving;
        }
    }

    public static int MaxFileSizeInBytes
    {
        get
        {
            return maxFileSizeMB * 1024 * 1024;
        }
    }

    private PlaySettingsManager PlaySettings
    {
        get
        {
            return SingleSceneSingleton<PlaySettingsManager>.Instance;
        }
    }

    private TimeManager TimeManager
    {
        get
        {
            return SingleSceneSingleton<TimeManager>.Instance;
        }
    }

    private SaveFileInformationManager SaveFileInformationManager
    {
        get
        {
            return SingleSceneSingleton<SaveFileInformationManager>.Instance;
        }
    }

    private PlayerEconomyManager PlayerEconomyManager
    {
        get
        {
            return SingleSceneSingleton<PlayerEconomyManager>.Instance;
        }
    }

    /// <summary>
    /// Null until PlayerGroupManager has a player group; a normal save waits for this to become
    /// non-null.
    /// </summary>
    private PlayerData PlayerData
    {
        get
        {
            PlayerGroup playerGroup = PlayerGroupManager.PlayerGroup;
            if (playerGroup == null)
            {
                return null;
            }
            return playerGroup.PlayerData;
        }
    }

    /// <summary>
    /// Creates the buffer and the file handler before registering the instance, so objects that
    /// reach the singleton find them ready. The scene initializer is told to wait under this
    /// object's name until Start completes it.
    /// </summary>
    protected override void Awake()
    {
        saveMemory = new SaveMemory(MaxFileSizeInBytes);
        fileHandler = new FileHandler();
        SetInstance(this);

        SceneGroupLoader.ClearLoadedCacheDataEvent += ClearLoadedCacheData;

        if (sceneInitializer != null)
        {
            sceneInitializer.WaitForCompletion(this.name);
        }
    }

    /// <summary>
    /// Holds back the scene initializer's completion until PSI.Instance exists, checking once per
    /// frame.
    /// </summary>
    private IEnumerator Start()
    {
        while(PSI.Instance == null)
        {
            yield return null;
        }

        if (sceneInitializer != null)
        {
            sceneInitializer.Complete(this.name);
        }
    }


    protected override void OnDestroy()
    {
        // Unsubscribes from the cache clear event only when this object is the current singleton
        // instance.
        if(SingleSceneSingleton<SaveGameDataManager>.Exists && SingleSceneSingleton<SaveGameDataManager>.Instance == this)
        {
            SceneGroupLoader.ClearLoadedCacheDataEvent -= ClearLoadedCacheData;
        }

        base.OnDestroy();
    }

    private void Update()
    {
        //Temporary savegame trigger for debug
        if (PlatformUtil.IsRunningInEditor && Input.GetKeyDown(KeyCode.F12))
        {
            // In the editor, F12 starts a normal save with no callback.
            SaveData(null);
        }
    }

    /// <summary>
    /// Registers a handler and immediately feeds it any data for its type held from the last load,
    /// or default data if nothing usable is cached. A duplicate type logs an error and keeps the
    /// first handler, so the second one never receives data.
    /// </summary>
    public void AddDataHandler(SaveGameDataTypes dataType, ISaveGameDataHandler dataHandler)
    {
        if (dataHandlers.ContainsKey(dataType))
        {
            Debug.LogError("There can't be two of same date type handlers: " + dataType);
            return;
        }

        dataHandlers.Add(dataType, dataHandler);
        LoadSingleDataHandlerFromCache(dataType);
    }

    public void RemoveDataHandler(SaveGameDataTypes dataType)
    {
        // Removing a type that was never added does nothing.
        dataHandlers.Remove(dataType);
    }

	/// <summary>
	/// Reads the selected slot into the buffer and hands each registered handler its data.
	/// doneCallback gets false only when the file yielded fewer than 4 bytes.
	/// </summary>
	public void LoadDataSlotInToCache(Action<bool> doneCallback)
    {
        StartCoroutine(LoadDataProccess(false, doneCallback));
    }

    /// <summary>
    /// This is called from <see cref="SceneGroupLoader"/> through its ClearLoadedCacheDataEvent
    /// </summary>
    public void ClearLoadedCacheData()
    {
        // Zeroes the buffer and drops the table, so handlers added afterwards get default data
        // from LoadSingleDataHandlerFromCache.
        saveMemory.Clear();
        tablesDataListCache.Clear();
    }

    /// <summary>
    /// Normal save of the selected slot; the callback receives false if either the worker thread or
    /// the file write fails.
    /// </summary>
    public void SaveData(Action<bool> doneCallback = null)
    {
        StartCoroutine(SaveDataProccess(false, doneCallback));
    }

    public void CreateEmptySaveSlotFile(Action<bool> doneCallback)
    {
        StartCoroutine(CreateEmptySaveSlotFileProccess(doneCallback));
    }

    /// <summary>
    /// Deletes the slot file and then resets its slot info. doneCallback fires once: with false
    /// right after a failed delete, or with true after the slot info reset finishes. A spinner
    /// popup covers the whole operation and is replaced by an error popup on failure.
    /// </summary>
    public void DeleteSaveData(int slotNumber, Action<bool> doneCallback)
    {
        string textKey = GUIUtil.GetPlatformLocalizationKey(deleteFilePopupDefualtKey, deleteFilePopupXboxKey, deleteFilePopupPSKey);
        TSPopup.PushLoadingSpinnerMessageLocalized(TSPopupPriority.Minimum, deleteFileTitleKey, textKey);

        bool deleteSuccess = false;

        Action resetCallback = delegate
          {
              if (deleteSuccess)
              {
                  TSPopup.RemoveMessage(TSPopupPriority.Minimum);
              } else {

                  textKey = GUIUtil.GetPlatformLocalizationKey(deleteFileErrorPopupDefualtKey, deleteFileErrorPopupXboxKey, deleteFileErrorPopupPSKey);
                  TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Minimum, deleteFileTitleKey, textKey, null);
              }

              if (doneCallback != null)
              {
                  doneCallback(deleteSuccess);
              }
          };

        // Stores the delete result in deleteSuccess so that resetCallback, which runs later, can
        // read it.
        Action<bool> deleteCallback = delegate (bool success)
         {
             deleteSuccess = success;

             if (deleteSuccess == false)
             {
                 textKey = GUIUtil.GetPlatformLocalizationKey(deleteFileErrorPopupDefualtKey, deleteFileErrorPopupXboxKey, deleteFileErrorPopupPSKey);
                 TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Minimum, deleteFileTitleKey, textKey, null);

                 if (doneCallback != null)
                 {
                     doneCallback(deleteSuccess);
                 }
             }
             else
             {
                 SaveFileInformationManager.ResetSaveSlotInfo(slotNumber, resetCallback);
             }
         };

        fileHandler.DeleteGameSlotData(slotNumber, deleteCallback);
    }

    public void SetSelectedDataSlotNumber(int newSelectedSlotNumber)
    {
        // Takes effect on the next load, save or create; nothing is reloaded here.
        selectedDataSlot = newSelectedSlotNumber;
    }

    /// <summary>
    /// Calling this in editor mode for saving the data in to a text file in its json format
    /// </summary>
    public void EditorLoadAndUnpackData()
    {
        // Editor paths always use slot 0, overwriting the selected slot.
        selectedDataSlot = 0;
        StartCoroutine(LoadDataProccess(true, null));
    }

    /// <summary>
    /// Calling this in editor mode to pack the data that has been saved in to a text file in its json format
    /// </summary>
    public void EditorPackAndSaveData()
    {
        selectedDataSlot = 0;
        StartCoroutine(SaveDataProccess(true, null));
    }

    /// <summary>
    /// Loads in stages. It reads the file into the buffer, parses the entry count and the 12-byte
    /// table entries, hands each entry's payload to the handler of the matching type, and then
    /// gives default data to every handler left without an entry. With unpackData the handlers get
    /// the editor unpack and editor default calls instead. The buffer and table are emptied at the
    /// end, so the editor run leaves no cache behind.
    /// </summary>
    private IEnumerator LoadDataProccess(bool unpackData, Action<bool> doneCallback)
    {

        // Clearing first means a short read leaves zeros after the copied bytes, not data from an
        // earlier load.
        saveMemory.Clear();
        tablesDataListCache.Clear();

        bool waitForLoading = true;
        bool loadDefualtData = false;
        bool noDataLoaded = false;

        // FileHandler reports through this callback, and the coroutine polls waitForLoading once
        // per frame until it runs. Fewer than 4 bytes cannot hold the entry count, so such a
        // result counts as no data.
        Action<byte[]> loadedCallback = (byte[] loadedData) =>
        {
            noDataLoaded = (loadedData == null || loadedData.Length < 4);

            if (noDataLoaded == false)
            {
                // If the file is larger than the buffer, the copy is refused and the buffer stays
                // zeroed. The entry count below then reads 0, and every handler gets default data.
                saveMemory.CopyDataToContainer(ref loadedData);
            }

            waitForLoading = false;
        };

        fileHandler.LoadGameSlotData(selectedDataSlot, loadedCallback);

        while (waitForLoading)
        {
            yield return null;
        }

        // No data ends the load with an error popup and a false callback; handlers receive
        // nothing, not even default data.
        if (noDataLoaded)
        {
            Debug.LogWarning("Loading failed. No file data was loaded in.");
            loadDefualtData = true;

            //load platform specific locatlized text
            string messageKey = GUIUtil.GetPlatformLocalizationKey(loadingErrorPopupDefualtKey, loadingErrorPopupXboxKey, loadingErrorPopupPS4Key);

            TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Minimum, loadingPopupTitleKey, messageKey, null);

            if (doneCallback != null)
            {
                doneCallback(false);
            }
            yield break;
        }

        // Starts with every handler. Each one that receives a table entry is removed, and the rest
        // get default data at the end.
        List<ISaveGameDataHandler> notLoadedHandlers = new List<ISaveGameDataHandler>();
        foreach (KeyValuePair<SaveGameDataTypes, ISaveGameDataHandler> pair in dataHandlers)
        {
            notLoadedHandlers.Add(pair.Value);
        }

        int entriesCount = 0;
        if (loadDefualtData == false)
        {
            // The count is the first 4 bytes, read with BitConverter in the machine's byte order,
            // the same order AddIntToByteArray writes.
            entriesCount = BitConverter.ToInt32(saveMemory.data, 0);
        }

        // A zero or negative count skips the table and sends every handler to default data.
        if (entriesCount < 1)
        {
            Debug.LogWarning("Loading failed. No entries in the save file.");
            LoadDataProccess(unpackData, doneCallback);
            loadDefualtData = true;
        }

        // The table starts right after the 4-byte count. With a count of 3 it spans offsets 4 to
        // 39, and payloads may begin at 40.
        int dataIndex = 4;

        tablesDataListCache.Clear();

        if (loadDefualtData == false)
        {
            for (int i = 0; i < entriesCount; i++)
            {
                // Each entry needs 12 more bytes inside the buffer. If they are missing, reading
                // stops and all handlers fall back to default data. Length is the buffer's
                // capacity, so this bounds reads to the buffer, not to the bytes the file
                // supplied.
                if (saveMemory.Length < (dataIndex + 12))
                {
                    Debug.LogWarning("Loading failed. No all table information could be found.");
                    loadDefualtData = true;
                    break;
                }

                DataTableStructure dataTable = new DataTableStructure();

                dataTable.dataType = BitConverter.ToInt32(saveMemory.data, dataIndex);
                dataIndex += 4;

                dataTable.byteArrayIndex = BitConverter.ToInt32(saveMemory.data, dataIndex);
                dataIndex += 4;

                dataTable.byteSize = BitConverter.ToInt32(saveMemory.data, dataIndex);
                dataIndex += 4;

                tablesDataListCache.Add(dataTable);
            }
        }

        if (loadDefualtData == false)
        {
            foreach (DataTableStructure tableData in tablesDataListCache)
            {
                // An entry whose range falls outside the buffer is skipped, so its handler stays
                // in notLoadedHandlers and gets default data.
                if (IsTableWithinData(tableData, saveMemory.Length) == false)
                {
                    Debug.LogWarning("Loading failed. The entry data was not all saved in the file for data type: " + tableData.dataType);
                    continue;
                }

                foreach (KeyValuePair<SaveGameDataTypes, ISaveGameDataHandler> pair in dataHandlers)
                {
                    // Entries match handlers by the int value of the data type; an entry with no
                    // registered handler is ignored.
                    if ((int)pair.Key == tableData.dataType)
                    {
                        if (pair.Value.UsesStringData == false)
                        {
                            // In unpack mode byte handlers are not called. They are still removed
                            // from notLoadedHandlers below, so they get no editor default data
                            // either.
                            if (unpackData == false)
                            {
                                // The handler gets the shared buffer plus start and end offsets
                                // rather than a copy; an entry at 40 with size 100 gives 40 and
                                // 140.
                                int byteEndPos = tableData.byteArrayIndex + tableData.byteSize;
                                pair.Value.LoadByteData(saveMemory.data, tableData.byteArrayIndex, byteEndPos);
                            }
                        }
                        else
                        {
                            // String payloads are copied out and decoded as UTF-8 before they
                            // reach the handler.
                            byte[] stringData = new byte[tableData.byteSize];
                            Buffer.BlockCopy(saveMemory.data, tableData.byteArrayIndex, stringData, 0, tableData.byteSize);
                            string decodedStringdata = Encoding.UTF8.GetString(stringData);

                            if (unpackData)
                            {
                                pair.Value.EditorUnPackStringData(decodedStringdata);
                            }
                            else
                            {
                                // An empty decoded string is logged and not passed on. The handler
                                // still counts as loaded and gets no default data.
                                if (string.IsNullOrEmpty(decodedStringdata) == false)
                                {
                                    pair.Value.LoadedStringData(decodedStringdata);
                                }
                                else
                                {
                                    Debug.LogWarning("The json data is null for handler: " + pair.Key);
                                }
                            }
                        }

                        notLoadedHandlers.Remove(pair.Value);
                        break;
                    }
                }
            }
        }

        //Create default data for those handlers whos data was not loaded
        foreach (ISaveGameDataHandler dataHandler in notLoadedHandlers)
        {
            if (unpackData)
            {
                dataHandler.EditorCreateDefaultData();
            }
            else
            {
                dataHandler.LoadDefaultData();
            }
        }

        if (unpackData)
        {
            saveMemory.Clear();
            tablesDataListCache.Clear();
        }

        if (doneCallback != null)
        {
            doneCallback(true);
        }
    }

    /// <summary>
    /// Feeds one newly added handler from the table and buffer kept by the last load, using the
    /// same range check and the same byte or string branch as LoadDataProccess. Without a usable
    /// cached entry, such as after ClearLoadedCacheData or before any load, the handler gets
    /// default data instead. An empty string entry is logged and gets no default data.
    /// </summary>
    private void LoadSingleDataHandlerFromCache(SaveGameDataTypes saveGameDataType)
    {
        if (saveMemory == null)
        {
            return;
        }

        foreach (DataTableStructure tableData in tablesDataListCache)
        {
            if ((int)saveGameDataType == tableData.dataType)
            {
                if (IsTableWithinData(tableData, saveMemory.Length) == false)
                {
                    continue;
                }

                foreach (KeyValuePair<SaveGameDataTypes, ISaveGameDataHandler> pair in dataHandlers)
                {
                    if (saveGameDataType == pair.Key)
                    {
                        if (pair.Value.UsesStringData == false)
                        {
                            int byteEndPos = tableData.byteArrayIndex + tableData.byteSize;
                            pair.Value.LoadByteData(saveMemory.data, tableData.byteArrayIndex, byteEndPos);
                        }
                        else
                        {
                            byte[] stringData = new byte[tableData.byteSize];
                            Buffer.BlockCopy(saveMemory.data, tableData.byteArrayIndex, stringData, 0, tableData.byteSize);
                            string decodedStringdata = Encoding.UTF8.GetString(stringData);

                            if (string.IsNullOrEmpty(decodedStringdata) == false)
                            {
                                pair.Value.LoadedStringData(decodedStringdata);
                            }
                            else
                            {
                                Debug.LogWarning("The json data is null for handler: " + pair.Key);
                            }
                        }

                        return;
                    }
                }
            }
        }

        //If no data was found. Create default data for the handler
        foreach (KeyValuePair<SaveGameDataTypes, ISaveGameDataHandler> pair in dataHandlers)
        {
            if (saveGameDataType == pair.Key)
            {
                pair.Value.LoadDefaultData();
                return;
            }
        }
    }

    /// <summary>
    /// Saves in four steps. A normal save first waits until slot info, time and player data are
    /// loaded. Then SaveDataThreadMethod fills the buffer on a worker thread, the buffer is written
    /// to the selected slot, and a successful normal save updates the slot info with difficulty,
    /// play mode, current time, play time and money. packData is the editor path: no popups, no
    /// waits and no slot info update.
    /// </summary>
    private IEnumerator SaveDataProccess(bool packData, Action<bool> doneCallback)
    {
        if (packData == false)
        {
            string messageKey = GUIUtil.GetPlatformLocalizationKey(savingPopupDefualtKey, savingPopupXboxKey, savingPopupPSKey);
            TSPopup.PushLoadingSpinnerMessageLocalized(TSPopupPriority.Minimum, savingPopupTitleKey, messageKey);

            yield return SaveFileInformationManager.WaitForLoaded();

            yield return TimeManager.WaitForLoaded();
            while (PlayerData == null)
            {
                yield return null;
            }
        }

        Debug.Log("Saving started");
        float saveStartTime = Time.time;

        bool savingSuccess = false;

        // isSaving stays true, and OnGameSaving has reported true, until the matching
        // SetSaveStatus(false) on either exit path.
        SetSaveStatus(true);
        saveMemory.Clear();

        Action mainThreadUpdateCallback = null;
        bool dataThreadSuccess = false;

        // The lambda captures dataThreadSuccess and mainThreadUpdateCallback as shared closure
        // variables, so the ref writes made on the worker thread are what this coroutine reads
        // afterwards.
        Thread savingThread = new Thread(() => SaveDataThreadMethod(packData, ref dataThreadSuccess, saveMemory, ref mainThreadUpdateCallback));
        savingThread.Name = "SavingThread";
        savingThread.Start();

        // Polled once per frame. Any callback a string handler has placed in
        // mainThreadUpdateCallback runs here, on the main thread, every frame until the thread
        // ends.
        while (savingThread.IsAlive)
        {
            if (mainThreadUpdateCallback != null)
            {
                mainThreadUpdateCallback();
            }

            yield return null;
        }

        // Logs the four bytes that hold the entry count.
        saveMemory.PrintByteIndex(0, 4);

        // An exception in the thread leaves the flag false. The buffer is then cleared and the
        // callback gets false without any file write.
        if (dataThreadSuccess == false)
        {
            Debug.LogError("Could not save data because there was no byte returned from saving thread.");
            saveMemory.Clear();
            SetSaveStatus(false);

            if (packData == false)
            {
                string errorKey = GUIUtil.GetPlatformLocalizationKey(savingErrorPopupDefualtKey, savingErrorPopupXboxKey, savingErrorPopupPSKey);
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Minimum, savingPopupTitleKey, errorKey, null);
            }

            if (doneCallback != null)
            {
                doneCallback(savingSuccess);
            }
            yield break;
        }

        bool waitForSaving = true;

        Action<bool> saveCallback = (bool success) =>
            {
                waitForSaving = false;
                savingSuccess = success;
            };

        // The whole buffer array is handed over at its full capacity, not only the bytes written.
        fileHandler.SaveGameSlotData(selectedDataSlot, saveMemory.data, saveCallback);

        while (waitForSaving)
        {
            yield return null;
        }

        if (packData == false)
        {
            if (savingSuccess)
            {
                // Reuses waitForSaving to wait for the slot info update before the spinner is
                // removed.
                Action saveInfoCallback = () => { waitForSaving = false; };

                DifficultyTypes difficultyType = PlaySettings.CurrentDifficulty;
                GamePlayModes gamePlayMode = PlaySettings.CurrentPlayMode;
                DateTime saveDate = DateTime.Now;
                TimeSpan playerTime = TimeManager.PlayerTime;

                waitForSaving = true;
                SaveFileInformationManager.UpdateSaveSlotInfo(selectedDataSlot, difficultyType, gamePlayMode, saveDate, playerTime,
                    PlayerEconomyManager.data.GetMoneyAmount(), saveInfoCallback);

                while (waitForSaving)
                {
                    yield return null;
                }

                TSPopup.RemoveMessage(TSPopupPriority.Minimum);
            }
            else
            {
                string messageKey = GUIUtil.GetPlatformLocalizationKey(savingErrorPopupDefualtKey, savingErrorPopupXboxKey, savingErrorPopupPSKey);
                TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Minimum, savingPopupTitleKey, messageKey, null);
            }
        }

        SetSaveStatus(false);

        if (doneCallback != null)
        {
            doneCallback(savingSuccess);
        }
        Debug.Log("Saving finished in: " + (Time.time - saveStartTime));

    }

    /// <summary>
    /// Builds the file image in saveMemory: payloads first, then the count and table at the front
    /// once their values are known. Table space is reserved for every registered handler, so with 3
    /// handlers payloads start at 4 + 12 * 3 = 40. The count written is the number of entries
    /// actually produced, which can be lower than the handler count. Payload offsets are absolute,
    /// so the unused table space does not disturb reading. succes is set to true only when
    /// everything finishes without an exception.
    /// </summary>
    private void SaveDataThreadMethod(bool packData, ref bool succes, SaveMemory saveMemory, ref Action mainThreadUpdateCallback)
    {
        /*
         * Data = {EntriesCount,[DataInfoArray],[DataEntiresArray]}
         * 
         * EntriesCount = int [4]
         * 
         * DataInfoArray = [dataType, byteArrayIndex, byteSize] [12] * x
         * dataType = int[4]
         * byteArrayIndex = int[4]
         * byteSize = int[4]
         * 
         * DataEntiresArray = [byte *.byteSize] * x
         * byte = byte [1]
         * 
         * 
         * */

        try
        {
            int numberOfDataHandlers = dataHandlers.Count;
            List<DataTableStructure> dataHandlerInfoList = new List<DataTableStructure>();
            int totalDataHandlerSizeInBytes = 0;

            int dataHandlerInfoSectionBeginning = 4 + 12 * numberOfDataHandlers;

            int memoryIndex = dataHandlerInfoSectionBeginning;
            // Tracks the used size, header included, for the size check on string data.
            totalDataHandlerSizeInBytes += memoryIndex;

            //Save the in-bytes-data
            if (packData == false)
            {
                // Byte handlers write straight into the buffer and advance memoryIndex themselves;
                // the size recorded is how far they moved it. The editor pack path writes no byte
                // data.
                foreach (KeyValuePair<SaveGameDataTypes, ISaveGameDataHandler> pair in dataHandlers)
                {
                    if (pair.Value.UsesStringData)
                    {
                        continue;
                    }

                    int streamBeginIndex = memoryIndex;
                    pair.Value.SaveByteData(saveMemory.data, ref memoryIndex);
                    int dataSize = memoryIndex - streamBeginIndex;

                    DataTableStructure dataHandlerInfo = new DataTableStructure()
                    {
                        dataType = (int)pair.Key,
                        byteArrayIndex = streamBeginIndex,
                        byteSize = dataSize,
                    };

                    Debug.LogWarning(string.Format("Data handler {0} with size {1}", pair.Key, dataSize));
                    dataHandlerInfoList.Add(dataHandlerInfo);
                    totalDataHandlerSizeInBytes += dataSize;
                }
            }

            //Save the string-data or the packed editor data
            foreach (KeyValuePair<SaveGameDataTypes, ISaveGameDataHandler> pair in dataHandlers)
            {
                if (pair.Value.UsesStringData == false)
                {
                    continue;
                }

                byte[] stringDataInBytes = null;
                string stringData = null;

                if (packData)
                {
                    stringData = pair.Value.EditorPackStringData();
                }
                else
                {
                    // Passes the ref callback slot through, so the handler can leave an action for
                    // the polling coroutine to run on the main thread.
                    stringData = pair.Value.SaveStringData(ref mainThreadUpdateCallback);
                }

                stringDataInBytes = Encoding.UTF8.GetBytes(stringData);

                if (stringDataInBytes == null)
                {
                    continue;
                }

                int stringDataSize = stringDataInBytes.Length;

                //If data size is too big
                int dataSize = stringDataSize + totalDataHandlerSizeInBytes;
                // Only string data is checked. Once adding a string payload would pass the cap,
                // that payload and all later string handlers are dropped and left out of the
                // table. For example, 30 MB already used plus a 12 MB string gives 42 MB, which is
                // over 40 MB, so saving stops there.
                if (dataSize > MaxFileSizeInBytes)
                {
                    Debug.LogError("There is to much save data to save. The save data will be incomplete.");
                    break;
                }

                DataTableStructure dataTable = new DataTableStructure()
                {
                    dataType = (int)pair.Key,
                    byteArrayIndex = memoryIndex,
                    byteSize = stringDataSize
                };

                Debug.LogWarning(string.Format("Data handler {0} with size {1}", pair.Key, stringDataSize));
                dataHandlerInfoList.Add(dataTable);

                Array.Copy(stringDataInBytes, 0, saveMemory.data, memoryIndex, stringDataSize);
                memoryIndex += stringDataSize;
                totalDataHandlerSizeInBytes += stringDataSize;
            }

            // Returns to offset 0 to write the count and the table now that all entries are known.
            memoryIndex = 0;
            numberOfDataHandlers = dataHandlerInfoList.Count;

            AddIntToByteArray(numberOfDataHandlers, memoryIndex, saveMemory.data);
            memoryIndex += 4;

            for (int i = 0; i < dataHandlerInfoList.Count; i++)
            {
                DataTableStructure dataTable = dataHandlerInfoList[i];

                AddIntToByteArray(dataTable.dataType, memoryIndex, saveMemory.data);
                memoryIndex += 4;

                AddIntToByteArray(dataHandlerInfoList[i].byteArrayIndex, memoryIndex, saveMemory.data);
                memoryIndex += 4;

                AddIntToByteArray(dataHandlerInfoList[i].byteSize, memoryIndex, saveMemory.data);
                memoryIndex += 4;
            }

            succes = true;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            succes = false;
        }
    }

    /// <summary>
    /// Writes a new slot file holding only the PlaySettings entry with default values: count 1 at
    /// offset 0, its table entry at 4 to 15, and its JSON from 16, right after the 16-byte header.
    /// Without a PlaySettings handler, or if that handler yields no string, the zeroed buffer is
    /// written unchanged. On success the slot info gets the current settings, the current time,
    /// zero play time and zero money.
    /// </summary>
    private IEnumerator CreateEmptySaveSlotFileProccess(Action<bool> doneCallback)
    {
        string messageKey = GUIUtil.GetPlatformLocalizationKey(createSaveFilePopupDefualtKey, createSaveFilePopupXboxKey, createSaveFilePopupPSKey);
        TSPopup.PushLoadingSpinnerMessageLocalized(TSPopupPriority.Minimum, savingPopupTitleKey, messageKey);

        SetSaveStatus(true);
        saveMemory.Clear();

        foreach (KeyValuePair<SaveGameDataTypes, ISaveGameDataHandler> pair in dataHandlers)
        {
            if (pair.Key == SaveGameDataTypes.PlaySettings)
            {
                JSONSaveGameDataHandler<PlaySettingsData> jsonSaveGameDataHandler = (JSONSaveGameDataHandler<PlaySettingsData>)pair.Value;

                if (jsonSaveGameDataHandler == null)
                {
                    break;
                }

                // LoadDefaultData is called on the live registered handler itself, before its JSON
                // is read.
                jsonSaveGameDataHandler.LoadDefaultData();
                string jsonString = jsonSaveGameDataHandler.GetSaveStringData();

                if (string.IsNullOrEmpty(jsonString))
                {
                    break;
                }

                byte[] stringDataInBytes = Encoding.UTF8.GetBytes(jsonString);

                if (stringDataInBytes == null)
                {
                    break;
                }

                int byteArrayIndex = 0;
                int dataEntries = 1;
                AddIntToByteArray(dataEntries, byteArrayIndex, saveMemory.data);
                byteArrayIndex += 4;

                int stringDataSize = stringDataInBytes.Length;

                DataTableStructure dataTable = new DataTableStructure()
                {
                    dataType = (int)pair.Key,
                    byteArrayIndex = 16,
                    byteSize = stringDataSize
                };

                AddIntToByteArray(dataTable.dataType, byteArrayIndex, saveMemory.data);
                byteArrayIndex += 4;

                AddIntToByteArray(dataTable.byteArrayIndex, byteArrayIndex, saveMemory.data);
                byteArrayIndex += 4;

                AddIntToByteArray(dataTable.byteSize, byteArrayIndex, saveMemory.data);
                byteArrayIndex += 4;

                Array.Copy(stringDataInBytes, 0, saveMemory.data, byteArrayIndex, stringDataSize);
                break;
            }
        }

        bool savingSuccess = false;
        bool waitForSaving = true;

        Action<bool> saveCallback = (bool success) =>
        {
            waitForSaving = false;
            savingSuccess = success;
        };

        fileHandler.SaveGameSlotData(selectedDataSlot, saveMemory.data, saveCallback);

        while (waitForSaving)
        {
            yield return null;
        }

        if (savingSuccess)
        {
            Action saveInfoCallback = () => { waitForSaving = false; };

            DifficultyTypes difficultyType = PlaySettings.CurrentDifficulty;
            GamePlayModes gamePlayMode = PlaySettings.CurrentPlayMode;
            DateTime saveDate = DateTime.Now;
            TimeSpan playerTime = TimeSpan.Zero ;

            waitForSaving = true;
            SaveFileInformationManager.UpdateSaveSlotInfo(selectedDataSlot, difficultyType, gamePlayMode, saveDate, playerTime, 0, saveInfoCallback);

            while (waitForSaving)
            {
                yield return null;
            }
        }

        if (savingSuccess)
        {

            TSPopup.RemoveMessage(TSPopupPriority.Minimum);
        }
        else
        {
             messageKey = GUIUtil.GetPlatformLocalizationKey(createSaveFileErrorPopupDefualtKey, createSaveFileErrorPopupXboxKey, createSaveFileErrorPopupPSKey);
            TSPopup.PushOkeButtonMessageLocalized(TSPopupPriority.Minimum, savingPopupTitleKey, messageKey, null);
        }

        SetSaveStatus(false);

        if (doneCallback != null)
        {
            doneCallback(savingSuccess);
        }       
    }

    /// <summary>
    /// The range check is written as index &lt;= length - size so that index + size cannot
    /// overflow. With a length of 100, index 90 and size 10 pass, while size 11 fails.
    /// </summary>
    private static bool IsTableWithinData(DataTableStructure tableData, int dataLength)
    {
        return tableData.byteArrayIndex >= 0
            && tableData.byteSize >= 0
            && tableData.byteArrayIndex <= dataLength - tableData.byteSize;
    }

    /// <summary>
    /// Writes the value's 4 bytes in the machine's byte order at dataIndex; the target needs 4 free
    /// bytes there.
    /// </summary>
    private void AddIntToByteArray(int value, int dataIndex, byte[] data)
    {
        byte[] entriesInBytes = BitConverter.GetBytes(value);
        Buffer.BlockCopy(entriesInBytes, 0, data, dataIndex, 4);
    }

    /// <summary>
    /// Stores the flag and notifies OnGameSaving subscribers with the same value.
    /// </summary>
    private void SetSaveStatus(bool isSaving)
    {
        this.isSaving = isSaving;
        if (OnGameSaving != null)
        {
            OnGameSaving(isSaving);
        }
    }
}
