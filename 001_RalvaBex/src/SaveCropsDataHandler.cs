/*
 * Saves and restores crop chunks for FarmCropData as bytes. UsesStringData returns false, and
 * every string member throws NotSupportedException. The byte layout is an int count, then a table
 * of one int per crop, then chunk data. Two cursors move through it, one along the table and one
 * past it, and each chunk advances both. Save and load walk rows, tiles, chunk rows and chunks in
 * the same nested order, so data is matched to chunks by position only. The walk skips null rows,
 * tiles and chunk-row arrays.
 */
using System;
using UnityEngine;

public class SaveCropsDataHandler : ISaveGameDataHandler
{
    #region Consts

    const SaveGameDataTypes dataType = SaveGameDataTypes.FarmCropData;

    #endregion

    #region Fields

    bool isLoaded;
    WaitUntil waitUntil;
    int numberOfCrops;

    const string unpackFileName = "CropsData";
    /// <summary>
    /// Empty until the constructor replaces it. The rows and their chunk layout must match between
    /// save and load, since chunks read their data back by position.
    /// </summary>
    FarmlandRow[] farmLandRows = new FarmlandRow[0];

    #endregion

    #region Properties

    SaveGameDataManager SaveGameDataManager { get { return SaveGameDataManager.Instance; } }
    static FarmlandManager FarmlandManager { get { return FarmlandManager.Instance; } }

    #endregion

    #region Methodes

    public SaveCropsDataHandler(int numberOfCrops, FarmlandRow[] farmLandRows)
    {
        this.numberOfCrops = numberOfCrops;
        this.farmLandRows = farmLandRows;
    }

    public void AddDataHandler()
    {
        SaveGameDataManager.AddDataHandler(dataType, this);
    }

    public void RemoveDataHandler()
    {
        if (SaveGameDataManager.Exists) SaveGameDataManager.RemoveDataHandler(dataType);
    }

    public void LoadDefaultData()
    {
        isLoaded = true;
    }

    public void LoadedStringData(string data)
    {
        throw new NotSupportedException();
    }

    public string SaveStringData(ref Action mainThreadUpdateCallback)
    {
        throw new NotSupportedException();
    }

    public string EditorPackStringData()
    {
        throw new NotSupportedException();
    }

    public void EditorUnPackStringData(string data)
    {
        throw new NotSupportedException();
    }

    public void LoadByteData(byte[] saveData, int startIndex, int endIndex)
    {
        // Null input, or fewer than 4 bytes in range, leaves every chunk untouched and only marks
        // the handler loaded.
        if (saveData == null || endIndex - startIndex < 4)
        {
            isLoaded = true;
            return;
        }
        
        int fromIndex = startIndex;
        int savedNumberOfCrops = ByteArrayIntConverter.BytesToInt(saveData, fromIndex);
        fromIndex += ByteArrayIntConverter.DataLenght;

        int firstCropFromIndex = fromIndex;
        // With DataLenght 4, startIndex 0 and a saved count of 10, the table starts at byte 4 and
        // chunk data at 4 + 10 × 4 = 44.
        int nextCropFromIndex = firstCropFromIndex + (savedNumberOfCrops * ByteArrayIntConverter.DataLenght);

        int saveFirstIndex = 0;
        int currentNumberOfCrops = 0;
        CropChunk currentChunk = null;
        foreach (var farmLandRow in farmLandRows)
        {
            // Once the data cursor reaches endIndex, the remaining rows are skipped entirely.
            // Their chunks are neither loaded nor told NoSaveData.
            if (nextCropFromIndex >= endIndex) break;

            if (farmLandRow == null || farmLandRow.Tiles == null) continue;
            foreach (var farmland in farmLandRow.Tiles)
            {
                if (farmland == null || farmland.CropChunkRows == null) continue;

                for (int i = 0; i < farmland.CropChunkRows.Length; i++)
                {
                    for (int j = 0; j < farmland.CropChunkRows[i].Chunks.Length; j++)
                    {
                        currentChunk = farmland.CropChunkRows[i].Chunks[j];

                        // Chunks reached after the saved count is used up get NoSaveData, for
                        // example when more chunks exist now than were saved.
                        if (currentNumberOfCrops >= savedNumberOfCrops)
                        {
                            currentChunk.NoSaveData();
                        }
                        else
                        {
                            // Peeks at the table entry under the current cursor without moving it.
                            // LoadData then advances both cursors and the crop count.
                            saveFirstIndex = ByteArrayIntConverter.BytesToInt(saveData, firstCropFromIndex);

                            // A chunk takes the data only when the peeked value is below its
                            // FirstCropIndex plus 65000. Otherwise it gets NoSaveData, and the
                            // cursors stay where they are.
                            if (saveFirstIndex < currentChunk.FirstCropIndex + 65000)
                            {
                                currentChunk.LoadData(saveData, ref firstCropFromIndex, ref nextCropFromIndex, savedNumberOfCrops, ref currentNumberOfCrops);
                            }
                            else
                            {
                                currentChunk.NoSaveData();
                            }
                        }
                    }
                }
            }
        }
        isLoaded = true;
    }

    public void SaveByteData(byte[] saveData, ref int currentByteIndex)
    {
        // save num crops
        ByteArrayIntConverter.IntToBytes(numberOfCrops, saveData, currentByteIndex);
        currentByteIndex = currentByteIndex + ByteArrayIntConverter.DataLenght;

        int firstCropFromIndex = currentByteIndex;
        // Chunk data is written just past a table of numberOfCrops ints. saveData must already
        // have room for the count, the table and every chunk's output.
        int nextCropFromIndex = firstCropFromIndex + (numberOfCrops * ByteArrayIntConverter.DataLenght);

        foreach (var farmLandRow in farmLandRows)
        {
            if (farmLandRow == null || farmLandRow.Tiles == null) continue;
            foreach (var farmland in farmLandRow.Tiles)
            {
                if (farmland == null || farmland.CropChunkRows == null) continue;

                for (int i = 0; i < farmland.CropChunkRows.Length; i++)
                {
                    for (int j = 0; j < farmland.CropChunkRows[i].Chunks.Length; j++)
                    {
                        farmland.CropChunkRows[i].Chunks[j].SaveData(saveData, ref firstCropFromIndex, ref nextCropFromIndex);
                    }
                }
            }
        }

        // Leaves the caller's index just after the last chunk byte, so whatever is written next
        // follows the crop data.
        currentByteIndex = nextCropFromIndex;
    }

    public void EditorCreateDefaultData()
    {
        // The default content is a single count of zero, which passes LoadByteData's length check
        // without loading any chunk.
        byte[] zeroData = new byte[4];
        ByteArrayIntConverter.IntToBytes(0, zeroData, 0);
        try
        {
            SaveGameDataUtil.SaveByteData(unpackFileName + ".txt", zeroData);
        }
        catch (Exception exec)
        {
            Debug.LogException(exec);
        }
    }

    public void EditorUnpackByteData(byte[] data)
    {
        try
        {
            SaveGameDataUtil.SaveByteData(unpackFileName + ".txt", data);
        }
        catch (Exception exc)
        {
            Debug.LogException(exc);
        }
    }

    public byte[] EditorPackByteData()
    {
        try
        {
            return SaveGameDataUtil.LoadByteData(unpackFileName + ".txt");
        }
        catch (Exception exc)
        {
            Debug.LogException(exc);
            // On a read failure, the same zero-count data is returned in place of the file
            // contents.
            byte[] defaultData = new byte[4];
            ByteArrayIntConverter.IntToBytes(0, defaultData, 0);
            return defaultData;
        }
    }

    public WaitUntil WaitDataIsLoaded()
    {
        if (waitUntil == null)
        {
            waitUntil = new WaitUntil(() =>
            {
                return this.isLoaded;
            });
        }
        // Built once and reused, so every caller yields on the same WaitUntil object.
        return waitUntil;
    }

    public bool UsesStringData
    {
        get
        {
            return false;
        }
    }

    #endregion
}
