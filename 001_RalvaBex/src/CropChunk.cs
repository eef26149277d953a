/*
 * Keeps up to 65000 crops of one square chunk in a 250 by 260 grid and draws them as a point mesh
 * with one vertex per cell: the vertex is the crop's local position and its Color32 carries the
 * crop's data. SetCrop only edits the arrays and marks the chunk dirty; CheckFlush uploads them.
 * The mesh is created on the first sow or load and destroyed when Count reaches zero. Before
 * rendering, PreCull shows the chunk by camera distance and OnWillRenderObject picks one of four
 * shared index orders. SaveData and LoadData move occupied cells through two byte streams.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LinqExtensions;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CropChunk : MonoBehaviour {
	public const float CHUNKS_PER_FARMLAND_SIDE = 4f;
	public const float CHUNK_SIZE = 63.875f;
	public const int MAX_CROPS_PER_CHUNK = 65000;
	public const int MAX_CROPS_PER_CHUNK_X = 250;
	public const int MAX_CROPS_PER_CHUNK_Y = 260;

	private const float MAX_CROP_WIDTH = 0.6f;
	private const float MAX_CROP_HEIGHT = 3.1f;
    /// <summary>
    /// Width of one grid cell in local units: 63.875 / 250 = 0.2555 along x, and 63.875 / 260 ≈
    /// 0.2457 along z for the Y variant.
    /// </summary>
    private const float CROP_SPACE_X = CropChunk.CHUNK_SIZE / CropChunk.MAX_CROPS_PER_CHUNK_X;
	private const float CROP_SPACE_Y = CropChunk.CHUNK_SIZE / CropChunk.MAX_CROPS_PER_CHUNK_Y;
	
	public delegate void CropAction(FieldCrop crop);
	public event CropAction OnSow;
	public event CropAction OnReap;
	public event CropAction OnMow;
	public event CropAction OnTedder;
	public event CropAction OnMove;
	public event CropAction OnClear;
	
	/// <summary>
	/// Four shared index orders over the 65000 vertices, selected by the CardinalDirection value
	/// cast to an index.
	/// </summary>
	private static int[][] sortedIndexArray;
	/// <summary>
	/// This is the order currently set on the mesh. None forces Sort to upload indices again after
	/// the mesh is recreated.
	/// </summary>
	private CardinalDirection sortingDirection = CardinalDirection.None;
	
	private MeshFilter meshFilter;
	[HideInInspector]
	public MeshRenderer MeshRenderer;

	private Vector3[] cropVerts;
	private Color32[] cropColors;
	private int cropChunkIndex;
	/// <summary>
	/// Set by SetCrop and cleared by Flush, so many edits share one mesh upload.
	/// </summary>
	private bool isDirty;

	private Mesh data;

	/// <summary>
	/// Scratch values overwritten by every CompressedPosition and DecompressedPosition call; they
	/// carry nothing between calls.
	/// </summary>
	private float compressionX;
	private float compressionY;
	private Vector3 compressionWorldPosition;

	/// <summary>
	/// Closed outline of the chunk square in local space: five points, the last repeating the
	/// first, drawn as four lines.
	/// </summary>
	private Vector3[] border = new Vector3[] {
		 new Vector3(0f, 0f, 0f),
		 new Vector3(CHUNK_SIZE, 0f, 0f),

		 new Vector3(CHUNK_SIZE, 0f, CHUNK_SIZE),
		 new Vector3(0f, 0f, CHUNK_SIZE),

		 new Vector3(0f, 0f, 0f)
	};
	private Color gizmoBorderColor = new Color(1f, 1f, 1f, 0.02f);
	private Color gizmoBoundsColor = new Color(1f, 1f, 0f, 0.2f);

	/// <summary>
	/// Shared by all chunks: when the camera is farther than this from the bounds centre, the
	/// renderer is hidden.
	/// </summary>
	private static float CullDistance = 250f; // radius

	/// <summary>
	/// Number of occupied cells; when ClearCrop drops it to zero, the mesh is disposed.
	/// </summary>
	public int Count { get; private set; }

	public bool HasCrops { get; private set; }

	private void OnEnable() {
		Camera.onPreCull += PreCull;
	}

	private void OnDisable() {
		Camera.onPreCull -= PreCull;
	}

	private void Awake() {
		meshFilter = GetComponent<MeshFilter>();
		MeshRenderer = GetComponent<MeshRenderer>();
		// Kept hidden until InitializeMesh gives it a mesh.
		MeshRenderer.enabled = false;
		// Every chunk's Awake rebuilds the shared static tables, replacing any built earlier.
		InitializeSortedIndexArrays();
	}

	private void Start() {

	}

	public void SetupCropChunk(int cropChunkIndex)
	{
		// Fixes FirstCropIndex, the base of the global indexes written by SaveData.
		this.cropChunkIndex = cropChunkIndex;

	}


	/// <summary>
	/// Returns true only when pending edits were uploaded.
	/// </summary>
	public bool CheckFlush() {
		if (isDirty) {
			Flush();
			return true;
		}
		return false;
	}

	public static void InitializeSortedIndexArrays() {
		sortedIndexArray = new int[4][];
		for (int i = 0; i < 4; i++) {
			sortedIndexArray[i] = new int[MAX_CROPS_PER_CHUNK];
		}
		for (int x = 0; x < MAX_CROPS_PER_CHUNK_X; x++) {
			for (int y = 0; y < MAX_CROPS_PER_CHUNK_Y; y++) {
				// posIndex is row-major (x fastest), which is the vertex layout used everywhere
				// else; posIndexAlt is column-major. Table 0 is the identity and table 1 lists
				// vertices column by column; tables 2 and 3 reverse them. For x = 1, y = 0,
				// posIndex is 1 and posIndexAlt is 260, so table 1 holds 1 at position 260 and
				// table 3 holds 64998 there.
				int posIndex = x + y * MAX_CROPS_PER_CHUNK_X;
				int posIndexAlt = y + x * MAX_CROPS_PER_CHUNK_Y;

				sortedIndexArray[0][posIndex] = posIndex;
				sortedIndexArray[2][posIndex] = MAX_CROPS_PER_CHUNK - sortedIndexArray[0][posIndex] - 1;

				sortedIndexArray[1][posIndexAlt] = posIndex;
				sortedIndexArray[3][posIndexAlt] = MAX_CROPS_PER_CHUNK - sortedIndexArray[1][posIndexAlt] - 1;
			}
		}
	}

	/// <summary>
	/// Picks the larger-magnitude axis in the x-z plane and its sign; ties go to North or South.
	/// For example, (3, 0, 1) gives East and (1, 0, 1) gives North.
	/// </summary>
	public CardinalDirection VectorToCardinal(Vector3 vector) {
		if (vector.x >= 0f) {
			if (vector.z >= 0f) {
				return vector.x > vector.z ? CardinalDirection.East : CardinalDirection.North;
			}
			return vector.x > -vector.z ? CardinalDirection.East : CardinalDirection.South;
		} else if (vector.z >= 0f) {
			return vector.x < -vector.z ? CardinalDirection.West : CardinalDirection.North;
		}
		return vector.x < vector.z ? CardinalDirection.West : CardinalDirection.South;

	}


	private void InitializeMesh() {
		data = new Mesh();
		data.name = "CropChunk";
		data.MarkDynamic();

		// Order matters here. The arrays and HasCrops must exist before Flush uploads the 65000
		// vertices, and Sort then sets indices that must refer to those vertices.
		cropVerts = new Vector3[MAX_CROPS_PER_CHUNK];
		cropColors = new Color32[MAX_CROPS_PER_CHUNK];
		HasCrops = true;
		Flush();
		Sort(CardinalDirection.North);
		meshFilter.sharedMesh = data;
		MeshRenderer.enabled = true;
	}

	private void DisposeMesh() {
		// These are empty rather than null, so SaveData writes nothing and NoSaveData skips a
		// disposed chunk by its zero length.
		cropVerts = new Vector3[0];
		cropColors = new Color32[0];
		HasCrops = false;
		// Lets the Sort in the next InitializeMesh reach the new mesh.
		sortingDirection = CardinalDirection.None;
		meshFilter.sharedMesh = null;
		MeshRenderer.enabled = false;
		UnityEngine.Object.Destroy(data);
	}

	private void Flush() {
		// Without crops, only the dirty flag is reset.
		if (HasCrops) {
			data.vertices = cropVerts;
			data.colors32 = cropColors;
			RecalculateBounds();
		}
		isDirty = false;
	}

	private void RecalculateBounds() {
		data.RecalculateBounds();
		Vector3 center = data.bounds.center;
		Vector3 size = data.bounds.size;
		// Vertices sit at crop bases, so the bounds are raised and grown to hold a full crop. Flat
		// bounds at y = 0 end up spanning 0 to 3.1, and gain 0.3 on each side in x and z.
		center.y += (MAX_CROP_HEIGHT / 2f);
		size.x += MAX_CROP_WIDTH;
		size.y += MAX_CROP_HEIGHT;
		size.z += MAX_CROP_WIDTH;
		data.bounds = new Bounds(center, size);
	}

	private void Sort(CardinalDirection direction) {
		if (sortingDirection != direction) {
			// Uploads only when the direction changes.
			data.SetIndices(sortedIndexArray[(sbyte)direction], MeshTopology.Points, 0);
			sortingDirection = direction;
		}
	}

	private int PositionToIndex(Vector3 pos) {
        // Truncates to a cell and clamps to the grid. Local (10, 0, 20) gives cell x 39, y 81 and
        // index 39 + 81 × 250 = 20289.
        int cropX = Mathf.Clamp((int)(pos.x / CropChunk.CHUNK_SIZE * 250f), 0, 249);
		int cropY = Mathf.Clamp((int)(pos.z / CropChunk.CHUNK_SIZE * 260f), 0, 259);
		return cropX + cropY * MAX_CROPS_PER_CHUNK_X;
	}

	private void CompressedPosition(int cropIndex, Vector3 input, ref CropChunkData data) {
		// Stores x and z as signed offsets from the cell centre in eighths of a cell, so a crop
		// may sit up to 16 cells away; height is not stored. For index 20289 and x = 10: 10 /
		// 0.2555 = 39.14, minus the centre 39.5 gives -0.36, times 8 gives -2.9, which is stored
		// as -2.
		compressionX = cropIndex % MAX_CROPS_PER_CHUNK_X + 0.5f;
		compressionY = cropIndex / MAX_CROPS_PER_CHUNK_X + 0.5f;

        data.cropPosX = (sbyte)Mathf.Clamp((input.x / CROP_SPACE_X - compressionX) * 8f, sbyte.MinValue, sbyte.MaxValue);
        data.cropPosZ = (sbyte)Mathf.Clamp((input.z / CROP_SPACE_Y - compressionY) * 8f, sbyte.MinValue, sbyte.MaxValue);

    }

	private Vector3 DecompressedPosition(int cropIndex, ref CropChunkData data) {
		compressionX = cropIndex % MAX_CROPS_PER_CHUNK_X + 0.5f;
		compressionY = cropIndex / MAX_CROPS_PER_CHUNK_X + 0.5f;
        // Reverses CompressedPosition: the stored -2 gives x = (-0.25 + 39.5) × 0.2555 ≈ 10.03. y
        // is read from FarmlandManager at the transformed world point.
        Vector3 pos; 
        pos = new Vector3();
        pos.x = ((float)data.cropPosX / 8f + compressionX) * CROP_SPACE_X;
        pos.z = ((float)data.cropPosZ / 8f + compressionY) * CROP_SPACE_Y;
        compressionWorldPosition = transform.localToWorldMatrix.MultiplyPoint3x4(pos);
		pos.y = FarmlandManager.Instance.GetHeightByPosition(compressionWorldPosition);
		return pos;
	}



	public FieldCrop GetCrop(int i) {
		// Empty cells hold a zero vertex and colour. FieldCrop is a value type, since it is built
		// field by field without construction, so edits to the result only take effect after
		// SetCrop.
		return new FieldCrop(i, cropVerts[i], cropColors[i]);
	}

	public void SetCrop(int i, FieldCrop crop) {
		cropVerts[i] = crop.LocalPosition;
		cropColors[i] = crop.Data;
		isDirty = true;
	}


	public int SowCrop(Vector3 localPosition, FarmField field, FieldCropType cropType, int timeStamp) {
		// Returns the net change in sown crops: 1 for an empty cell, and 0 when an existing crop
		// is replaced or the input is rejected.
		int tallyChange = 0;

		if (cropType == FieldCropType.None || field == null)
			return tallyChange;

		int newCropIndex = PositionToIndex(localPosition);
		FieldCrop existingCrop, newCrop;

		newCrop.Index = newCropIndex;
		newCrop.LocalPosition = localPosition;
		newCrop.Field = field;
		newCrop.Type = cropType;
		newCrop.IsHarvested = false;
		newCrop.Timestamp = timeStamp;
		newCrop.Random = (byte)UnityEngine.Random.Range(0, 64);
		// The first sow creates the mesh, and its fresh arrays hold nothing to replace.
		if (!HasCrops) {
			InitializeMesh();
		} else {
			existingCrop = GetCrop(newCropIndex);
			if (existingCrop.Type != FieldCropType.None) {
				FarmlandManager.Instance.TallyReap(existingCrop);
				Count--;
				tallyChange--;
			}
		}
		SetCrop(newCropIndex, newCrop);
		FarmlandManager.Instance.TallySow(newCrop);
		Count++;
		tallyChange++;

		if (OnSow != null)
			OnSow.Invoke(newCrop);

		return tallyChange;
	}

	public bool ReapCrop(FieldCrop crop, VehicleAttachment vehicleAttachment) {
		FarmStorage farmStorage = vehicleAttachment.playerAttachmentData.storage;

		// In rain, with an attachment blocked by rain, the crop is marked harvested and nothing is
		// stored.
		if (SingleSceneSingleton<WeatherManager>.Instance.isRaining
			&& vehicleAttachment.sheetData.blockingDuringRain == true)
        {
			if (!ReapCrop(crop))
				return false;

		} else {
			// On player-owned fields, storage must have room for the full amount. If it holds any
			// other type, it is emptied first, so after the add it holds only this type.
			FarmStorageTypeInfo farmStorageTypeInfo = crop.Type.GetFarmStorageInfo();
			if (crop.Field.IsFieldOwnedByPlayer) {
				if (farmStorage.GetStorageAmountRemaining(farmStorageTypeInfo.StorageType) < farmStorageTypeInfo.Amount) {
					NotificationsManager.AttemptShowCargoFullNotification();
					return false;
				}
				if (farmStorage.GetTypesInStorage().AnySafe((FarmStorageType i) => {
					return i != farmStorageTypeInfo.StorageType;
				})) {
					farmStorage.ClearStorage();
				}
			}
			if (!ReapCrop(crop))
				return false;

			// Storage is filled only after the reap succeeds, so an already harvested crop adds
			// nothing.
			if (crop.Field.IsFieldOwnedByPlayer)
				farmStorage.AddStorageLiter(farmStorageTypeInfo.StorageType, farmStorageTypeInfo.Amount);
		}
		return true;
	}
	public bool ReapCrop(FieldCrop crop) {
		// Already harvested crops return false and change nothing.
		if (!crop.IsHarvested) {
			crop.IsHarvested = true;
			SetCrop(crop.Index, crop);
			FarmlandManager.Instance.TallyReap(crop);
			if (OnReap != null)
				OnReap.Invoke(crop);
			return true;
		}
		return false;
	}

	public void MowCrop(FieldCrop crop, Vector3 dir) {
		FarmlandManager.Instance.TallyReap(crop);
		// Advances the crop to the next FieldCropType value. Random stores the direction angle as
		// atan2 over 2π plus 0.5, times 64, so dir (1, 0, 0) gives 32 and (-1, 0, 0) gives 64.
		crop.Type = crop.Type + 1;
		crop.Random = (byte)Mathf.RoundToInt((Mathf.Atan2(dir.z, dir.x) / 6.28318548f + 0.5f) * 64f);
		SetCrop(crop.Index, crop);
		if (OnMow != null)
			OnMow.Invoke(crop);
	}

	public void TedderCrop(FieldCrop crop) {
		// Advances the type like MowCrop, but with a fresh Random from 0 to 63 and no tally.
		crop.Type = crop.Type + 1;
		crop.Random = (byte)UnityEngine.Random.Range(0, 64);
		SetCrop(crop.Index, crop);
		if (OnTedder != null)
			OnTedder.Invoke(crop);
	}

	public void MoveCrop(FieldCrop crop, Vector3 dir) {
		// The cell index is kept, so a moved crop stays in its original slot.
		crop.LocalPosition = crop.LocalPosition + dir;
		SetCrop(crop.Index, crop);
		if (OnMove != null)
			OnMove.Invoke(crop);
	}

	public bool ClearCrop(FieldCrop crop, FarmStorage farmStorage) {
		if(!SingleSceneSingleton<WeatherManager>.Instance.isRaining) {
			FarmStorageTypeInfo farmStorageTypeInfo = crop.Type.GetFarmStorageInfo();
			// Harvested crops are left as they are and reported as success.
			if (crop.IsHarvested) {
				return true;
			}
			if (farmStorage.GetStorageAmountRemaining(farmStorageTypeInfo.StorageType) < farmStorageTypeInfo.Amount) {
				NotificationsManager.AttemptShowCargoFullNotification();
				return false;
			}
			if (!ClearCrop(crop))
				return false;
			
			farmStorage.AddStorageLiter(farmStorageTypeInfo.StorageType, farmStorageTypeInfo.Amount);
			return true;

		}
		
		// In rain nothing is stored, and the result is false for a harvested crop even though it
		// is still cleared.
		if (!ClearCrop(crop))
			return false;
		return true;
	}
	
	public bool ClearCrop(FieldCrop crop) {
		// SetCrop runs before a possible DisposeMesh, which swaps in empty arrays.
		SetCrop(crop.Index, FieldCrop.None);
		Count--;
		if (Count == 0)
			DisposeMesh();
		if (OnClear != null)
			OnClear.Invoke(crop);
		// Returns true and tallies a reap only when the crop had not been harvested.
		if (!crop.IsHarvested) {
			FarmlandManager.Instance.TallyReap(crop);
			return true;
		}
		return false;
	}

	public void ReapCrop(int i, Collider collider = null, FieldCropType cropType = FieldCropType.None, FarmField field = null) {
		if (!HasCrops) {
			return;
		}
		FieldCrop fieldCrop = GetCrop(i);
		// A crop is reaped only if it is occupied, unharvested, of cropType (None matches any),
		// inside the collider and field when given, and harvestable.
		bool hasCrops = fieldCrop.Type != FieldCropType.None && !fieldCrop.IsHarvested;
		bool cropMatches = fieldCrop.Type == cropType || cropType == FieldCropType.None;
		if (hasCrops && cropMatches) {
			if (collider) {
				Vector3 worldPosition = transform.localToWorldMatrix.MultiplyPoint3x4(fieldCrop.LocalPosition);
				if (!ColliderUtils.CheckInside(collider, worldPosition))
					return;
			}
			if (fieldCrop.GetCropStage() != FieldCropGrowthStage.Harvestable)
				return;

			if (field && field != fieldCrop.Field)
				return;
			
			fieldCrop.IsHarvested = true;
			SetCrop(i, fieldCrop);
			FarmlandManager.Instance.TallyReap(fieldCrop);
			if (OnReap != null)
				OnReap(fieldCrop);
		}
	}

	public void ClearCrop(int i, Collider collider = null, FieldCropType cropType = FieldCropType.None, FarmField field = null) {
		if (!HasCrops)
			return;
		FieldCrop fieldCrop = GetCrop(i);
		bool hasCrops = fieldCrop.Type != FieldCropType.None;
		bool cropMatches = fieldCrop.Type == cropType || cropType == FieldCropType.None;
		// Unlike ReapCrop, harvested crops and crops at any growth stage qualify; a reap is
		// tallied only for unharvested ones.
		if (hasCrops && cropMatches) {
			if (collider) {
				Vector3 worldPosition = this.transform.localToWorldMatrix.MultiplyPoint3x4(fieldCrop.LocalPosition);

				if (!ColliderUtils.CheckInside(collider, worldPosition))
					return;
			}
			if (field && field != fieldCrop.Field)
				return;
			

			SetCrop(i, FieldCrop.None);
			if (!fieldCrop.IsHarvested) {
				FarmlandManager.Instance.TallyReap(fieldCrop);
			}
			// Clearing the last crop disposes the mesh, and later calls return at the HasCrops
			// check.
			if (--this.Count == 0)
				DisposeMesh();
			if (OnClear != null)
				OnClear.Invoke(fieldCrop);
		}
	}

	public void ReapByCollider(Collider collider, FieldCropType cropType, bool clear, float margin = 0f) {
		// Maps the collider's world bounds, grown by margin, into grid cells. The corners are made
		// local, divided by CHUNK_SIZE and scaled by the grid size. Maxima are exclusive and
		// clamped, so local x from 6.4 to 12.8 covers cells 25 to 49.
		if (collider.bounds.Intersects(MeshRenderer.bounds)) {
			Vector3 margins = new Vector3(margin, margin, margin);
			Vector3 a = transform.worldToLocalMatrix.MultiplyPoint3x4(collider.bounds.min - margins) / CHUNK_SIZE;
			Vector3 b = transform.worldToLocalMatrix.MultiplyPoint3x4(collider.bounds.max + margins) / CHUNK_SIZE;

			int xMin = Mathf.Clamp((int)(a.x * MAX_CROPS_PER_CHUNK_X), 0, MAX_CROPS_PER_CHUNK_X);
			int xMax = Mathf.Clamp((int)(b.x * MAX_CROPS_PER_CHUNK_X), 0, MAX_CROPS_PER_CHUNK_X);

			int yMin = Mathf.Clamp((int)(a.z * MAX_CROPS_PER_CHUNK_Y), 0, MAX_CROPS_PER_CHUNK_Y);
			int yMax = Mathf.Clamp((int)(b.z * MAX_CROPS_PER_CHUNK_Y), 0, MAX_CROPS_PER_CHUNK_Y);
			BoundsUtils.DebugDraw(MeshRenderer.bounds, Color.white, 0f, false);
			for (int y = yMin; y < yMax; y++) {
				for (int x = xMin; x < xMax; x++) {
					int index = x + y * MAX_CROPS_PER_CHUNK_X;
					if (clear) {
						ClearCrop(index, collider: collider, cropType: cropType);
					} else {
						ReapCrop(index, collider: collider, cropType: cropType);
					}
				}
			}
		}
	}

	public void ReapByFarmField(FarmField field, FieldCropType cropType, bool clear) {
		// Visits all 65000 cells; each call returns at once when the chunk has no crops.
		for (int i = 0; i < MAX_CROPS_PER_CHUNK; i++) {
			if (clear) {
				ClearCrop(i, field: field, cropType: cropType);
			} else {
				ReapCrop(i, field: field, cropType: cropType);
			}
		}
	}

	public void CalculateFieldsCropCount(List<FarmField> farmfield) {
		if (HasCrops)
		{
			for (int i = 0; i < Count; i++)
			{

			}
		}
	}

        /// <summary>
        /// Runs for every camera through the onPreCull subscription, so visibility follows the
        /// camera about to render.
        /// </summary>
        public void PreCull(Camera cam) {
		if (MeshRenderer && data) {
			Vector3 dist = transform.localToWorldMatrix.MultiplyPoint3x4(data.bounds.center) - cam.transform.position;
			float distance = Vector3.Magnitude(dist);
			MeshRenderer.enabled = distance < CullDistance;
		}
	}
	public void OnWillRenderObject() {
		if (MeshRenderer.enabled && data) {
			Vector3 dist = transform.localToWorldMatrix.MultiplyPoint3x4(data.bounds.center) - Camera.current.transform.position;
			Vector3 camForward = Camera.current.transform.forward;
			// Biases the camera-to-centre vector by one chunk length along the view direction
			// before choosing an order.
			Sort(VectorToCardinal(dist + camForward * CHUNK_SIZE));
		}
	}

	private void OnDrawGizmosSelected() {
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = gizmoBorderColor;
		for (int i = 0; i < 4; i++) {
			Gizmos.DrawLine(border[i], border[i + 1]);
		}

		if (data) {
			Gizmos.color = gizmoBoundsColor;
			Gizmos.DrawWireCube(data.bounds.center, data.bounds.size);
		}

	}

	public void DebugDraw() {
		Vector3[] debugBorder = new Vector3[5];
		for (int i = 0; i < 5; i++) {
			debugBorder[i] = transform.localToWorldMatrix.MultiplyPoint3x4(border[i]);
		}
		for (int i = 0; i < 4; i++) {
			Debug.DrawLine(debugBorder[i], debugBorder[i + 1], Color.red, 1f, false);
		}
	}

	public int FirstCropIndex
	{
		// Global index of local cell 0; for example, chunk 2 starts at 130000.
		get { return CropChunk.MAX_CROPS_PER_CHUNK * cropChunkIndex; }
	}

	public void SaveData(byte[] saveData, ref int cropIndexByteIndex, ref int cropDataByteIndex)
	{
		// These are null before the first InitializeMesh, and the chunk then writes nothing.
		if (cropColors == null || cropVerts == null)
		{
			return;
		}

		int cropIndex = 0;

		CropChunkData cropChunkData;

		for (int i = 0; i < cropColors.Length && i < cropVerts.Length; i++)
		{
			// A zero vertex marks an empty cell. Occupied cells are written in ascending order:
			// the global index goes to one stream and the CropChunkData to the other, and each
			// offset is advanced past what it wrote.
			if (cropVerts[i] == Vector3.zero)
			{
				continue;
			}
			cropIndex = FirstCropIndex + i;



			cropChunkData = new CropChunkData
			{
				cropUV = cropColors[i]
			};
			CompressedPosition(i, cropVerts[i], ref cropChunkData);



			ByteArrayIntConverter.IntToBytes(cropIndex, saveData, cropIndexByteIndex);
			cropIndexByteIndex += ByteArrayIntConverter.DataLenght;

			ByteArrayCropChunkData.CropChunkDataToBytes(cropChunkData, saveData, cropDataByteIndex);
			cropDataByteIndex += ByteArrayCropChunkData.DataLenght;
		}
	}

	public void LoadData(byte[] saveData, ref int cropIndexByteIndex, ref int cropDataByteIndex, int numberOfLoadedCrops, ref int loadedCounter)
	{
		int index = 0;
		int indexToLoad = 0;

		// Creating the mesh first gives fresh arrays and sets HasCrops.
		InitializeMesh();

		for (int j = 0; j < cropColors.Length && j < cropVerts.Length; j++)
		{
			if (loadedCounter >= numberOfLoadedCrops) { break; }

			index = FirstCropIndex + j;

			// Peeks at the next saved index, which is consumed only when it names this cell, so
			// the stream must be ascending. An index past this chunk ends the loop and is left for
			// the next chunk.
			indexToLoad = ByteArrayIntConverter.BytesToInt(saveData, cropIndexByteIndex);

			if (indexToLoad >= FirstCropIndex + MAX_CROPS_PER_CHUNK) { break; }


			if (index == indexToLoad)
			{
				cropIndexByteIndex += ByteArrayIntConverter.DataLenght;

				CropChunkData cropChunkData = ByteArrayCropChunkData.BytesToCropChunkData(saveData, cropDataByteIndex);

				cropColors[j] = cropChunkData.cropUV;
				cropVerts[j] = DecompressedPosition(j, ref cropChunkData);

				Count = Count + 1;
				HasCrops = true;
				cropDataByteIndex += ByteArrayCropChunkData.DataLenght;

				loadedCounter += 1;
			}
		}
		// Marks the loaded data for upload on the next CheckFlush.
		isDirty = true;
	}

	public void NoSaveData()
	{
		// Disposes only a chunk that still has allocated arrays.
		if (cropColors == null || cropColors.Length == 0)
		{
			return;
		}

		DisposeMesh();
	}
}
