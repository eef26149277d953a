/*
 * Saves and restores farmland terrain pixels as one byte-data entry of the save file, walking
 * every non-null tile of the FarmlandRow array passed to the constructor. The entry starts with a
 * total pixel count from FarmlandManager, followed by an existence section sized from that count
 * and then the pixel section. Each tile advances both cursors through its own save and load
 * methods. Loading walks the tiles in the same row and column order and flushes FarmlandManager
 * afterwards. Every load path sets isLoaded, which WaitDataIsLoaded exposes to coroutines.
 */
using System;
using UnityEngine;

public class SaveLandTerrainDataHandler : ISaveGameDataHandler
{
    private const SaveGameDataTypes dataType = SaveGameDataTypes.FarmTerrainData;

    private bool isLoaded = false;
    private WaitUntil waitUntil;



    private const string unpackFileName = "TerrainData";


    private FarmlandRow[] farmLandRows = new FarmlandRow[0];

    public SaveLandTerrainDataHandler(FarmlandRow[] farmLandRows)
    {
        this.farmLandRows = farmLandRows;
    }

    private SaveGameDataManager SaveGameDataManager
    {
        get
        {
            return SingleSceneSingleton<SaveGameDataManager>.Instance;
        }
    }

    private static FarmlandManager FarmlandManager
    {
        get
        {
            return SingleSceneSingleton<FarmlandManager>.Instance;
        }
    }

    public void AddDataHandler()
    {
        SaveGameDataManager.AddDataHandler(SaveGameDataTypes.FarmTerrainData, this);
    }

    public void RemoveDataHandler()
    {
        if(SingleSceneSingleton<SaveGameDataManager>.Exists)
        {
            SaveGameDataManager.RemoveDataHandler(SaveGameDataTypes.FarmTerrainData);
        }
    }
    public void LoadDefaultData()
    {
        isLoaded = true;
    }

    public void LoadByteData(byte[] saveData, int startIndex, int endIndex)
    {
        // An entry too short to hold the leading count leaves the terrain untouched but still
        // marks the handler loaded.
        if (saveData == null || (endIndex - startIndex) < 4)
        {
            isLoaded = true;
            return;
        }

        int dataIndex = startIndex;

        int farmlandExistance = 0;
        int farmlandExistanceInBytes = 0;

        int maximumPixelCountInPatch = 512 * 512;

        int pixelDataByteLenght = ByteArrayIntConverter.BytesToInt(saveData, dataIndex);
        dataIndex += ByteArrayIntConverter.DataLenght;

        int farmlandDataByteIndex = dataIndex;
        // The pixel section begins after one value per counted pixel, mirroring the layout
        // SaveByteData writes.
        int pixelDataByteIndex = farmlandDataByteIndex + (pixelDataByteLenght * ByteArrayIntConverter.DataLenght);

        for (int r = 0; r < farmLandRows.Length; r++)
        {

            // Reading stops once the pixel cursor reaches endIndex, so the remaining tiles keep
            // their current pixels.
            if(pixelDataByteIndex >= endIndex)
            {
                break;
            }

            FarmlandRow row = farmLandRows[r];

            for (int t = 0; t < row.Tiles.Length; t++)
            {

                if(pixelDataByteIndex >= endIndex)
            {
                    break;
                }

                Farmland tile = row.Tiles[t];

                if (tile == null)
                {
                    continue;
                }

                // Each tile owns a block of 512 * 512 = 262,144 pixel slots, numbered row by row.
                // In rows of 4 tiles, r = 1 and t = 2 give block 6 and an offset of 1,572,864.
                farmlandExistance = maximumPixelCountInPatch * (((r * row.Tiles.Length) + t));

                farmlandExistanceInBytes = ByteArrayIntConverter.BytesToInt(saveData, farmlandDataByteIndex);

                // A tile is loaded only when the value at the existence cursor is below the end of
                // its block, that is offset + 262,144.
                if (farmlandExistanceInBytes < (farmlandExistance + maximumPixelCountInPatch))
                {
                    tile.LoadByteArrayToRGBAPixels(saveData, ref farmlandDataByteIndex, ref pixelDataByteIndex, farmlandExistance);
                }
            }
        }

        //Update the created farmlands real colors in to the RenderTextures
        FarmlandManager.Flush();

        isLoaded = true;
    }

    public void SaveByteData(byte[] saveData, ref int currentByteIndex)
    {
        int totalTerrainPixelAmount = FarmlandManager.CalulateHowManyTerrainPixelsAreInTheFields();

        int farmlandExistance = 0;
        int maximumPixelCountInPatch = 512 * 512;

        // The count goes first so that LoadByteData can find where the pixel section begins.
        ByteArrayIntConverter.IntToBytes(totalTerrainPixelAmount, saveData, currentByteIndex);
        currentByteIndex = currentByteIndex + ByteArrayIntConverter.DataLenght;

        int farmlandExistanceDataByteIndex = currentByteIndex;
        int pixelByteIndex = farmlandExistanceDataByteIndex + (totalTerrainPixelAmount * ByteArrayIntConverter.DataLenght);

        for (int r = 0; r < farmLandRows.Length; r++)
        {
            FarmlandRow row = farmLandRows[r];

            for (int t = 0; t < row.Tiles.Length; t++)
            {
                Farmland tile = row.Tiles[t];

                if (tile == null)
                {
                    continue;
                }

                farmlandExistance = maximumPixelCountInPatch * (((r * row.Tiles.Length) + t));

                tile.SaveRGBAPixelsToByteArray(saveData, ref farmlandExistanceDataByteIndex, ref pixelByteIndex, farmlandExistance);
            }
        }

        // Reports the end of the pixel section as the new write position, which the manager uses
        // to size this entry.
        currentByteIndex = pixelByteIndex;
    }

    /// <summary>
    /// Writes a 4-byte buffer holding the int 0 to the editor file TerrainData.txt; errors are
    /// logged, not thrown.
    /// </summary>
    public void EditorCreateDefaultData()
    {
        byte[] emptyTextByte = new byte[4];
        ByteArrayIntConverter.IntToBytes(0, emptyTextByte, 0);

        try
        {
            SaveGameDataUtil.SaveByteData(unpackFileName + ".txt", emptyTextByte);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void EditorUnpackByteData(byte[] data)
    {
        try
        {
            SaveGameDataUtil.SaveByteData(unpackFileName + ".txt", data);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public byte[] EditorPackByteData()
    {
        try
        {
            return SaveGameDataUtil.LoadByteData(unpackFileName + ".txt");
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            byte[] emptyTextByte = new byte[4];
            ByteArrayIntConverter.IntToBytes(0, emptyTextByte, 0);
            return emptyTextByte;
        }
    }

    public WaitUntil WaitDataIsLoaded()
    {
        // The WaitUntil is built once and reused, so every caller waits on the same isLoaded
        // check.
        if (waitUntil == null)
        {
            waitUntil = new WaitUntil(() => { return isLoaded; });
        }
        return waitUntil;
    }

    /// <summary>
    /// False routes this handler through the manager's byte-data path, which is why the string
    /// methods below are empty.
    /// </summary>
    public bool UsesStringData
    {
        get
        {
            return false;
        }
    } 

    public void LoadedStringData(string data)
    {
    }

    public string SaveStringData(ref System.Action mainThreadUpdateCallback)
    {
        return null;
    }

    public string EditorPackStringData()
    {
        return null;
    }

    public void EditorUnPackStringData(string data)
    {
    }
}
