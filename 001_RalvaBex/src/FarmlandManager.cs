using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world's farmland: a grid of Farmland tiles from this transform (rows along z, tiles along
/// x, each Farmland.TERRAIN_SIZE wide), each split into CropChunks x CropChunks crop chunks, and the
/// scene's fields. It routes world-space painting, sowing and reaping to the tiles and chunks, saves
/// the tiles, crops and field data, and runs the fields' hourly update.
/// </summary>
public class FarmlandManager : SingleSceneSingleton<FarmlandManager>
{
    [SerializeField]
    private SceneInitializer sceneInitializer = default;

    public FarmlandRow[] FarmlandRows = new FarmlandRow[0];
    public List<FarmField> FarmFields = new List<FarmField>();
    public int CropChunks = (int)CropChunk.CHUNKS_PER_FARMLAND_SIDE;

    private JSONSaveGameDataHandler<FarmFieldsData> dataHandler;
    private SaveLandTerrainDataHandler terrainDataHandler;
    private SaveCropsDataHandler cropsDataHandler;
    private Queue<Action> fieldCycleExecutes = new Queue<Action>();
    private bool isFieldDataLoaded;
    private WaitUntil waitFieldDataLoaded;

    #region Lifetime

    /// <summary>
    /// Numbers the crop chunks in save order (row, tile, chunk row, chunk), which the crop save
    /// relies on, and reserves room in the crop save for every slot of every chunk.
    /// </summary>
    protected override void Awake()
    {
        SetInstance(this);
        sceneInitializer.WaitForCompletion(name);
        Farmland.SetGlobals();

        int chunkIndex = 0;
        foreach (Farmland tile in GetTiles())
        {
            foreach (Farmland.CropChunkList chunkRow in tile.CropChunkRows)
            {
                foreach (CropChunk chunk in chunkRow.Chunks)
                {
                    chunk.SetupCropChunk(chunkIndex++);
                }
            }
        }

        terrainDataHandler = new SaveLandTerrainDataHandler(FarmlandRows);
        cropsDataHandler = new SaveCropsDataHandler(chunkIndex * CropChunk.MAX_CROPS_PER_CHUNK, FarmlandRows);
        dataHandler = new JSONSaveGameDataHandler<FarmFieldsData>(SaveGameDataTypes.FarmFieldData, "FarmFieldsData");
        dataHandler.OnDefaultDataLoaded += SetupFields;
        dataHandler.OnDataLoaded += SetupFields;
        dataHandler.OnWillSaveData += OnWillSaveData;
    }

    protected override void OnDestroy()
    {
        terrainDataHandler.RemoveDataHandler();
        cropsDataHandler.RemoveDataHandler();
        dataHandler.RemoveDataHandler();
        if (SingleSceneSingleton<TimeManager>.Exists)
        {
            SingleSceneSingleton<TimeManager>.Instance.OnGameHourEvent -= OnGameHourEvent;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The terrain and crops load before the fields, so a field starting its cycle sees them.
    /// </summary>
    private IEnumerator Start()
    {
        terrainDataHandler.AddDataHandler();
        cropsDataHandler.AddDataHandler();
        yield return terrainDataHandler.WaitDataIsLoaded();
        yield return cropsDataHandler.WaitDataIsLoaded();

        dataHandler.AddDataHandler();
        yield return dataHandler.WaitDataIsLoaded();

        yield return SingleSceneSingleton<TimeManager>.WaitForLoaded();
        SingleSceneSingleton<TimeManager>.Instance.OnGameHourEvent += OnGameHourEvent;
        sceneInitializer.Complete(name);
    }

    /// <summary>
    /// Runs one queued field-cycle change a frame and uploads what was painted or sown.
    /// </summary>
    private void Update()
    {
        if (fieldCycleExecutes.Count > 0)
        {
            fieldCycleExecutes.Dequeue()();
        }

        foreach (Farmland tile in GetTiles())
        {
            tile.CheckFarmlandFlush();
            tile.CheckCropChunkFlush(0, int.MaxValue, out int chunkStopIndex);
        }
    }

    #endregion

    #region Field data

    /// <summary>
    /// Hands each field its saved data; a field new to the save starts from its sheet row.
    /// </summary>
    private void SetupFields()
    {
        List<FarmFieldData> saved = dataHandler.Data.farmFields;
        foreach (FarmField field in FarmFields)
        {
            FarmFieldData data = saved.Find(d => d.identifier == field.fieldIdentifier);
            if (data == null)
            {
                data = CreateFieldData(field.fieldIdentifier);
                saved.Add(data);
            }
            field.SetupFieldData(DataSheet.FieldModel.GetById(field.fieldIdentifier), data);
        }
        isFieldDataLoaded = true;
    }

    private FarmFieldData CreateFieldData(string fieldIdentifier)
    {
        DataField sheet = DataSheet.FieldModel.GetById(fieldIdentifier);
        FarmFieldData data = new FarmFieldData();
        data.identifier = fieldIdentifier;
        data.ownerId = sheet.startingOwner;
        data.farmId = sheet.startingFarmId;
        data.growthUnitLog = new uint[FarmField.GROWTH_LOG_ENTRIES];
        data.PercentageNoninfested = sheet.startingPercentageNoninfested;
        data.PercentageWatered = sheet.startingPercentageWatered;
        data.PercentageNutrated = sheet.startingPercentageNutrated;
        data.cycleStateType = DataSheet.FieldModel.GetStartingCycleState(fieldIdentifier);
        data.cycleCropType = DataSheet.FieldModel.GetStartingCycleCrop(fieldIdentifier);
        data.cropGrowthStage = DataSheet.FieldModel.GetStartingCycleCropStage(fieldIdentifier);
        data.performCycleSetup = true;
        return data;
    }

    /// <summary>
    /// The painted ground and the crops are saved with the fields, so a loaded cycle state only
    /// resumes its wait instead of setting the field up again.
    /// </summary>
    private void OnWillSaveData()
    {
        foreach (FarmField field in FarmFields)
        {
            field.PreFieldDataSaved();
            field.fieldData.performCycleSetup = false;
        }
    }

    public WaitUntil WaitFarmManagerFieldDataLoaded()
    {
        if (waitFieldDataLoaded == null)
        {
            waitFieldDataLoaded = new WaitUntil(() => isFieldDataLoaded);
        }
        return waitFieldDataLoaded;
    }

    private void OnGameHourEvent(int hours)
    {
        for (int i = 0; i < hours; i++)
        {
            foreach (FarmField field in FarmFields)
            {
                field.UpdateLog();
            }
        }
    }

    public void AddFieldCycleExcuteMethodToQueue(Action execute)
    {
        fieldCycleExecutes.Enqueue(execute);
    }

    #endregion

    #region Fields

    public FarmField GetFieldWithFieldIndex(int fieldIndex)
    {
        return FarmFields.Find(f => f.fieldIndex == fieldIndex);
    }

    public FarmField GetFarmField(string fieldIdentifier)
    {
        return FarmFields.Find(f => f.fieldIdentifier == fieldIdentifier);
    }

    /// <summary>
    /// The field painted into the tile under the position, or null.
    /// </summary>
    public FarmField GetFieldByPosition(Vector3 position)
    {
        Farmland tile = GetTile(position, out Vector3 localPosition);
        return tile == null ? null : GetFieldWithFieldIndex(tile.GetFieldIndex(localPosition));
    }

    public FarmField GetCurrentPlayerStandingOnFarmField()
    {
        PlayerGroup playerGroup = PlayerGroupManager.PlayerGroup;
        return playerGroup == null ? null : GetFieldByPosition(playerGroup.GetPlayerLocation());
    }

    #endregion

    #region Tiles and chunks

    /// <summary>
    /// The tile whose square holds the position, with the position in its local space.
    /// </summary>
    private Farmland GetTile(Vector3 position, out Vector3 localPosition)
    {
        localPosition = position;
        Vector3 gridPosition = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
        int r = Mathf.FloorToInt(gridPosition.z / Farmland.TERRAIN_SIZE);
        int t = Mathf.FloorToInt(gridPosition.x / Farmland.TERRAIN_SIZE);
        if (r < 0 || r >= FarmlandRows.Length || t < 0 || t >= FarmlandRows[r].Tiles.Length || FarmlandRows[r].Tiles[t] == null)
        {
            return null;
        }
        Farmland tile = FarmlandRows[r].Tiles[t];
        localPosition = tile.transform.worldToLocalMatrix.MultiplyPoint3x4(position);
        return tile;
    }

    private IEnumerable<Farmland> GetTiles()
    {
        foreach (FarmlandRow row in FarmlandRows)
        {
            foreach (Farmland tile in row.Tiles)
            {
                if (tile != null)
                {
                    yield return tile;
                }
            }
        }
    }

    /// <summary>
    /// The chunks whose square overlaps the bounds on the ground plane.
    /// </summary>
    public List<CropChunk> GetCropChunks(Bounds bounds)
    {
        List<CropChunk> chunks = new List<CropChunk>();
        foreach (Farmland tile in GetTiles())
        {
            foreach (Farmland.CropChunkList chunkRow in tile.CropChunkRows)
            {
                foreach (CropChunk chunk in chunkRow.Chunks)
                {
                    Vector3 min = chunk.transform.localToWorldMatrix.MultiplyPoint3x4(Vector3.zero);
                    Vector3 max = chunk.transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(CropChunk.CHUNK_SIZE, 0f, CropChunk.CHUNK_SIZE));
                    if (bounds.min.x <= Mathf.Max(min.x, max.x) && bounds.max.x >= Mathf.Min(min.x, max.x)
                        && bounds.min.z <= Mathf.Max(min.z, max.z) && bounds.max.z >= Mathf.Min(min.z, max.z))
                    {
                        chunks.Add(chunk);
                    }
                }
            }
        }
        return chunks;
    }

    public float GetHeightByPosition(Vector3 position)
    {
        Farmland tile = GetTile(position, out Vector3 localPosition);
        return tile == null ? 0f : tile.transform.position.y + tile.GetHeight(localPosition);
    }

    public void Flush()
    {
        foreach (Farmland tile in GetTiles())
        {
            tile.Flush();
        }
    }

    #endregion

    #region Painting, sowing and reaping

    /// <summary>
    /// Paints every triangle of the mesh into every tile; each tile draws only its own pixels.
    /// </summary>
    public int MeshGlobal(Mesh mesh, Matrix4x4 localToWorld, Matrix4x4 brushMatrix, RalvaBex.ISwatch swatch, Farmland.DrawMode dMode, Farmland.MatrixMode mMode)
    {
        int count = 0;
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        for (int i = 0; i < triangles.Length; i += 3)
        {
            count += TriangleGlobal(localToWorld.MultiplyPoint3x4(vertices[triangles[i]]), localToWorld.MultiplyPoint3x4(vertices[triangles[i + 1]]), localToWorld.MultiplyPoint3x4(vertices[triangles[i + 2]]),
                swatch, dMode, mMode, brushMatrix, brushMatrix, brushMatrix);
        }
        return count;
    }

    public int TriangleGlobal(Vector3 p0, Vector3 p1, Vector3 p2, RalvaBex.ISwatch swatch, Farmland.DrawMode dMode, Farmland.MatrixMode mMode, Matrix4x4 m0, Matrix4x4 m1, Matrix4x4 m2)
    {
        int count = 0;
        foreach (Farmland tile in GetTiles())
        {
            count += tile.TriangleGlobal(p0, p1, p2, swatch, dMode, mMode, m0, m1, m2);
        }
        return count;
    }

    /// <summary>
    /// Sows one crop at the world position; without a field, the field painted there is used.
    /// Returns the change in the crop count.
    /// </summary>
    public int SowCrop(Vector3 position, FieldCropType cropType, FarmField field = null, int timeStamp = int.MinValue)
    {
        Farmland tile = GetTile(position, out Vector3 localPosition);
        return tile == null ? 0 : tile.SowCrop(localPosition, field, cropType, timeStamp);
    }

    public void ReapCrops(Collider collider, FieldCropType cropType, bool clear)
    {
        foreach (CropChunk chunk in GetCropChunks(collider.bounds))
        {
            chunk.ReapByCollider(collider, cropType, clear);
        }
    }

    public void TallySow(FieldCrop crop)
    {
        if (crop.Field)
        {
            crop.Field.TallySow(crop.Type);
        }
    }

    public void TallyReap(FieldCrop crop)
    {
        if (crop.Field)
        {
            crop.Field.TallyReap(crop.Type);
        }
    }

    #endregion

    #region Diagnostics

    public int CalulateHowManyTerrainPixelsAreInTheFields()
    {
        int count = 0;
        foreach (Farmland tile in GetTiles())
        {
            count += tile.CaculateAmountOfFieldPixels();
        }
        return count;
    }

    /// <summary>
    /// Console diagnostics: clears and sows wheat on every field and logs the time each took.
    /// </summary>
    public void TestFieldsSowingPerformance()
    {
        foreach (FarmField field in FarmFields)
        {
            System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
            field.Clear();
            int count = field.Sow(FieldCropType.Wheat);
            Debug.LogFormat("TestFieldsSowingPerformance: {0} sown with {1} crops in {2} ms", field.fieldIdentifier, count, stopwatch.ElapsedMilliseconds);
        }
    }

    #endregion
}
