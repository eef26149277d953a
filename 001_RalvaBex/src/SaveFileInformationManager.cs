/*
 * Scene singleton that keeps the per-slot summary in memory and writes it to file. Awake holds
 * back scene initialization, and Start waits for PSI.Instance, loads the summary and then releases
 * initialization. Loading builds defaults from slot-file existence checks when no summary is
 * returned. Otherwise it reconciles the stored flags with which slot files exist, awaiting one
 * check at a time by yielding frames until the callback flips a flag. UpdateSaveSlotInfo and
 * ResetSaveSlotInfo change one slot entry and write the whole summary back. The reconciliation
 * step itself changes memory only.
 */
using System;
using System.Collections;
using FENRIREX;
using ZENTAVIO;
using UnityEngine;

public class SaveFileInformationManager : SingleSceneSingleton<SaveFileInformationManager>
{
    #region Consts

    public const int MaxNumberOfSlots = 3;

    #endregion

    #region Fields

    [SerializeField]
    private SceneInitializer sceneInitializer;

    private SaveFileInformationData currentData;
    private FileHandler fileHandler;

    #endregion

    #region Properties

    public bool CanUseFileInformation
    {
        get
        {
            // False until a load finishes. Until then GetSlotInfoData returns null, and update and
            // reset calls only invoke their callbacks.
            return currentData != null;
        }
    }
    #endregion

    #region MonoBehaviourMethodes
    protected override void Awake()
    {
        SetInstance(this);
        fileHandler = new FileHandler();
        // Paired with Complete in Start, so initialization waits until the summary is loaded under
        // this object's name.
        sceneInitializer.WaitForCompletion(name);
    }

    IEnumerator Start()
    {
        // wait untill the PSI is finished
        while (PSI.Instance == null)
        {
            yield return null;
        }

        bool loading = true;
        // The callback only clears the flag, and the loop below yields one frame at a time until
        // it does.
        LoadData(
            () =>
            {
                loading = false;
            }
            );

        while (loading)
        {
            yield return null;
        }

        sceneInitializer.Complete(this.name);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion

    #region Methodes

    public SaveFileInformationSlotData GetSlotInfoData(int slotNumber)
    {
        if (currentData == null) return null;

        // Slot numbers at or past the array length give null instead of throwing.
        if (slotNumber >= currentData.slots.Length) return null;

        return currentData.slots[slotNumber];
    }

    public void UpdateSaveSlotInfo(int saveSlotNumber, DifficultyTypes difficultyType, GamePlayModes gamePlayMode, DateTime lastSavedDate, TimeSpan totalPlayedTime, int money, Action doneCallback)
    {
        // With nothing loaded, nothing is changed or written, but the callback still runs so
        // callers waiting on it continue.
        if (currentData == null)
        {
            if (doneCallback != null) doneCallback();
            return;
        }

        if (saveSlotNumber >= currentData.slots.Length)
        {
            if (doneCallback != null) doneCallback();
            return;
        }

        var slotInfo = currentData.slots[saveSlotNumber];
        slotInfo.slotNumber = saveSlotNumber;
        slotInfo.isEmpty = false;
        slotInfo.dataUnkown = false;
        slotInfo.difficultyType = difficultyType;
        slotInfo.gamePlayMode = gamePlayMode;
        slotInfo.lastSavedDate = lastSavedDate;
        slotInfo.totalPlayedTime = totalPlayedTime;
        slotInfo.money = money;

        // Writes the entire summary, not just this slot.
        SaveData(doneCallback);
    }

    public void ResetSaveSlotInfo(int saveSlotNumber, Action doneCallback)
    {
        if (currentData == null)
        {
            if (doneCallback != null) doneCallback();
            return;
        }

        if (saveSlotNumber >= currentData.slots.Length)
        {
            if (doneCallback != null) doneCallback();
            return;
        }

        var slotInfo = currentData.slots[saveSlotNumber];
        slotInfo.slotNumber = saveSlotNumber;
        // Restores the same values a freshly created slot entry gets.
        slotInfo.isEmpty = true;
        slotInfo.dataUnkown = true;
        slotInfo.difficultyType = DifficultyTypes.Normal;
        slotInfo.gamePlayMode = GamePlayModes.FreeMode;
        slotInfo.lastSavedDate = DateTime.Now;
        slotInfo.totalPlayedTime = TimeSpan.Zero;
        slotInfo.money = 0;

        SaveData(doneCallback);
    }

    public void LoadData(Action doneCallback)
    {
        Action<SaveFileInformationData> callback = (data) =>
        {
            // Null means the load returned no data, so defaults are built from which slot files
            // exist.
            if (data == null)
            {
                StartCoroutine(SetupDefualtData(doneCallback));
            }
            else
            {
                currentData = data;
                // Stored data replaces the in-memory summary before reconciliation runs.
                StartCoroutine(CheckCurrentDataFilesExistCoroutine(doneCallback));
            }
        };

        fileHandler.LoadSaveInfosData(callback);
    }

    public Coroutine CheckCurrentDataFilesExists()
    {
        // Runs reconciliation without a callback. The returned Coroutine lets callers yield until
        // it ends.
        return StartCoroutine(CheckCurrentDataFilesExistCoroutine(null));
    }

    IEnumerator CheckCurrentDataFilesExistCoroutine(Action doneCallback)
    {
        if (currentData == null)
        {
            if (doneCallback != null) doneCallback();
            yield break;
        }

        bool waitForExistsRequest = true;
        bool slotFileExists = false;
        for (int i = 0; i < currentData.slots.Length; i++)
        {
            // Reset for each slot so the loop below waits for this slot's check, not an earlier
            // one.
            waitForExistsRequest = true;
            Action<bool> existsCallback = (exists) =>
            {
                waitForExistsRequest = false;
                slotFileExists = exists;
            };

            fileHandler.CheckGameSlotDataExists(i, existsCallback);
            while (waitForExistsRequest)
            {
                yield return null;
            }

            var fileInfo = currentData.slots[i];
            // A null entry is rebuilt from the file check alone. Its data stays marked unknown
            // because nothing else is known about it.
            if (fileInfo == null)
            {
                currentData.slots[i] = new SaveFileInformationSlotData()
                {
                    slotNumber = i,
                    isEmpty = !slotFileExists,
                    dataUnkown = true,
                    difficultyType = DifficultyTypes.Normal,
                    gamePlayMode = GamePlayModes.FreeMode,
                    lastSavedDate = DateTime.Now,
                    totalPlayedTime = TimeSpan.Zero,
                    money = 0
                };
            }
            else
            {
                // no need to update, nothing has changed
                if (fileInfo.isEmpty == !slotFileExists) continue;

                // first time a filked deleted or created after updating the game, set to unknown
                if (fileInfo.isEmpty && slotFileExists)
                {
                    fileInfo.isEmpty = false;
                    fileInfo.dataUnkown = true;
                }
                // file deleted by another way then the slot info editor, set to empty
                else if (!fileInfo.isEmpty && !slotFileExists)
                {
                    fileInfo.isEmpty = true;
                }
            }
        }

        if (doneCallback != null) doneCallback();
    }
    #region Private Methodes

    private void SaveData(Action doneCallback)
    {
        Action<bool> callback = (success) =>
        {
            // Success is ignored, so doneCallback runs whether or not the write worked.
            if (doneCallback != null) doneCallback();
        };

        fileHandler.SaveSaveInfoData(currentData, callback);
    }

    private IEnumerator SetupDefualtData(Action doneCallbac)
    {
        SaveFileInformationData newData = new SaveFileInformationData();
        // Fixed at three entries, and each is filled only after its existence check returns.
        newData.slots = new SaveFileInformationSlotData[3];

        bool waitForExistsRequest = true;
        bool slotFileExists = false;
        for (int i = 0; i < newData.slots.Length; i++)
        {
            waitForExistsRequest = true;
            Action<bool> existsCallback = (exists) =>
            {
                waitForExistsRequest = false;
                slotFileExists = exists;
            };

            fileHandler.CheckGameSlotDataExists(i, existsCallback);
            while (waitForExistsRequest)
            {
                yield return null;
            }

            newData.slots[i] = new SaveFileInformationSlotData()
            {
                slotNumber = i,
                isEmpty = !slotFileExists,
                dataUnkown = true,
                difficultyType = DifficultyTypes.Normal,
                gamePlayMode = GamePlayModes.FreeMode,
                lastSavedDate = DateTime.Now,
                totalPlayedTime = TimeSpan.Zero,
                money = 0
            };
        }

        // Assigned only after all checks finish, so CanUseFileInformation keeps its previous value
        // during the checks.
        currentData = newData;

        if (doneCallbac != null) doneCallbac();
    }

    void XboxOnReloadGameEvent(Action onFinished)
    {
        // Reloads the summary from file, replacing the in-memory data, and passes onFinished
        // through as the done callback.
        LoadData(onFinished);
    }

    #endregion

    #endregion
}
