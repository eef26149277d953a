/*
 * Simulates one farm field: it counts the crops of each type on it, changes the soil percentages
 * held in its FarmFieldData, and keeps a fixed-length log of cumulative growth units. Work on the
 * ground is passed to the scene's FarmlandManager. Awake sizes the crop arrays from the child
 * polygon's area. SetupFieldData must then supply the sheet and saved data before ticks, sowing or
 * reaping run. Each UpdateLog call advances local time, wears down the soil values and appends a
 * growth sum, which GetGrowthUnits and GetCycleCropGrowthStage read back. PreFieldDataSaved copies
 * the live log and tallies into the data before it is persisted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using ZENTAVIO;

public class FarmField : MonoBehaviour
{
    /// <summary>
    /// Observers receive true when the new owner id equals "Player_1" and false for any other
    /// owner.
    /// </summary>
    public delegate void OnOwnerChangedDelegate(bool isPlayerOnwed);

    /// <summary>
    /// GetGrowthUnits treats index GROWTH_LOG_ENTRIES - 1 as the newest sum, so the log is expected
    /// to hold this many entries. UpdateLog keeps the length constant by removing one entry for
    /// each one it adds.
    /// </summary>
    public const int GROWTH_LOG_ENTRIES = 256;

    /// <summary>
    /// Raised by both ownership setters after ownerId is written. Start subscribes UpdateMapmarker
    /// to it.
    /// </summary>
    public event OnOwnerChangedDelegate OnOwnerChangedEvent;

    public string fieldIdentifier = "Field_1";

    /// <summary>
    /// Shown as the field number in the text built by FieldInfoString.
    /// </summary>
    [Range(1,31)]
    public int fieldIndex = 1;

    /// <summary>
    /// Optional. When set, its worldToLocalMatrix is passed to MeshGlobal instead of the mesh
    /// transform's own matrix.
    /// </summary>
    public Transform FieldOrientation;

    public MapMarker mapMarker;

    /// <summary>
    /// The attribute lets values serialized under the name DataPointCount load into this field.
    /// Increase and UpdateLog both divide by it, so it must be non-zero.
    /// </summary>
    [FormerlySerializedAs("DataPointCount")]
    [SerializeField]
    private int dataPointCount;

    /// <summary>
    /// Fraction of the field that one crop of each type covers, indexed by crop index. Awake
    /// computes 1 / (GetSqrMeter * area); for example 4 and 250 m² give 0.001, so 1000 crops of
    /// that type give a coverage of 1.0.
    /// </summary>
    private double[] singleCropCoverage;
    /// <summary>
    /// Per-type crop tally. SetupFieldData may replace it with the saved array itself rather than a
    /// copy, so from then on both names refer to the same array.
    /// </summary>
    private uint[] cropCount;
    private Polygon shape;
    /// <summary>
    /// Crop chunks that overlap the polygon bounds, fetched in SetupFieldData. Clear and Harvest
    /// loop over them, so those two methods need setup to have run.
    /// </summary>
    private List<CropChunk> chunks;

    private DataField fieldSheet;

    public FarmFieldData fieldData;

    private List<DataLandProperty> landPropertySheets;

    /// <summary>
    /// Snapshots of fieldData.growthUnitSum, oldest first. Consecutive entries differ by the units
    /// added in one tick.
    /// </summary>
    private List<uint> growthUnitLog = new List<uint>();

    /// <summary>
    /// Optional component on the same GameObject. It is started, stopped and paused only for fields
    /// the player does not own.
    /// </summary>
    private FarmFieldCycleStates cycleStateMachine;

    /// <summary>
    /// While set, UpdateLog returns at once. Both the NPC cycle pause pair and the player growth
    /// pause pair write it.
    /// </summary>
    private bool growthPaused;

    #region Unity Engine Calls

    /// <summary>
    /// Must run before anything that reads cropCount or singleCropCoverage. Both arrays get one
    /// slot per crop type in DataSheet.CropModel.
    /// </summary>
    public void Awake()
    {
        //Get the polygon script in the field
        shape = this.GetComponentInChildren<Polygon>();
        cycleStateMachine = this.GetComponent<FarmFieldCycleStates>();

        if (shape == null)
        {
            Debug.LogError("Could not find the polygon script in the childer under field script.", this.gameObject);
        }

        int crops = DataSheet.CropModel.GetCropsCount();
        landPropertySheets = DataSheet.LandPropertyModel.data;

        //Setup the data arrays
        cropCount = new uint[crops];
        singleCropCoverage = new double[crops];

        //Calculate the single crop coverage
        for (int i = 0; i < crops; i++)
        {
            float cropM2 = DataSheet.CropModel.GetSqrMeter(i);
            // Each crop type adds this much coverage per crop. GetCropCoverage multiplies it by
            // the tally.
            singleCropCoverage[i] = 1.0 / (cropM2 * shape.Area);
        }
    }

    /// <summary>
    /// Runs as a coroutine. fieldData is read right after the wait, so it must have been assigned
    /// by the time FarmlandManager reports the data as loaded.
    /// </summary>
    IEnumerator Start()
    {
        yield return FarmlandManager.WaitFarmManagerFieldDataLoaded();

        OnOwnerChangedEvent += UpdateMapmarker;
        // The handler is called once directly so the marker shows the current owner without
        // waiting for an ownership change.
        UpdateMapmarker(fieldData.ownerId == "Player_1");
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Relies on shape from Awake for the chunk lookup. The saved log is copied into a new list,
    /// while the saved crop tally array is adopted as it is. When either saved value is null, the
    /// empty log or the zeroed array from Awake stays. Fields the player does not own start their
    /// cycle here.
    /// </summary>
    public void SetupFieldData(DataField sheet, FarmFieldData data)
    {
        chunks = FarmlandManager.GetCropChunks(shape.Bounds);

        fieldSheet = sheet;
        fieldData = data;

        // retrieve and save the name of the map market to later provide it as argument
        if (mapMarker != null)
            mapMarker.dynamicName = fieldSheet.nameKey;

        if (data.growthUnitLog != null)
            growthUnitLog = new List<uint>(data.growthUnitLog);

        // Load cropCount to tally the crops on the field and show them on the panel when the game starts
        if (data.cropsCount != null)
            cropCount = data.cropsCount;

        // If field is not owned by the player, start its growth cycle
        if(cycleStateMachine && !IsFieldOwnedByPlayer)
        {
            cycleStateMachine.StartCycle();
        }
    }

    /// <summary>
    /// Saves field growth data before saving it to db
    /// </summary>
    public void PreFieldDataSaved()
    {
        // Required before persisting because the log lives in a separate List that is not written
        // back anywhere else. The tally array is shared, but the assignment also covers the case
        // where setup kept the array created in Awake.
        fieldData.growthUnitLog = growthUnitLog.ToArray();
        fieldData.cropsCount = cropCount;
    }

    public void Increase(FarmlandProperty property)
    {
        // Adds one data point's share to the property that the enum value indexes. For example,
        // with dataPointCount 200 each call adds 0.005, so 200 calls raise a property from 0 to 1.
        fieldData[(int)property] += 1.0 / dataPointCount;
    }

    public void TallySow(FieldCropType cropType)
    {
        // A negative index means the type has no crop slot, and the call is ignored.
        int cropIndex = cropType.GetFieldCropIndex();

        if (cropIndex < 0)
            return;

        cropCount[cropIndex]++;

        DataCrop crop = DataSheet.CropModel.GetByIndex(cropIndex);
        // Each sown crop uses up plowed and cultivated soil in proportion to its coverage.
        // Coverage 0.001 with consumption_plowedness 0.5 lowers PercentagePlowed by 0.0005.
        fieldData.PercentagePlowed -= singleCropCoverage[cropIndex] * crop.consumption_plowedness;
        fieldData.PercentageCultivated -= singleCropCoverage[cropIndex] * crop.consumption_cultivatedness;
    }

    public void TallyReap(FieldCropType cropType)
    {
        int cropIndex = cropType.GetFieldCropIndex();

        if (cropIndex < 0)
            return;

        // The zero check keeps the unsigned counter from wrapping around to its maximum value.
        if (cropCount[cropIndex] == 0)
            return;

        cropCount[cropIndex]--;
    }

    public void UpdateLog()
    {
        if (growthPaused)
            return;

        // One call is one tick of local time. GetCycleCropAge measures crop age in these ticks.
        fieldData.localTime++;

        // The sheet order and the fieldData index order must match, because property i decays by
        // the decay_over_time of sheet i.
        for (int i = 0; i < landPropertySheets.Count; i++)
        {
            fieldData[i] -= landPropertySheets[i].decay_over_time;
        }

        for (int i = 0; i < DataSheet.CropModel.GetCropsCount(); i++)
        {
            DataCrop crop = DataSheet.CropModel.GetByIndex(i);
            // Consumption scales with crop density per data point. For example, 600 crops with
            // per_sqr_meter 3 and dataPointCount 200 give 1.0, so each consumption value is
            // subtracted in full.
            float invensity = (float)cropCount[i] / crop.per_sqr_meter / dataPointCount;
            fieldData.PercentageNoninfested -= crop.consumption_noninfestedness * invensity;
            fieldData.PercentageWatered -= crop.consumption_wateredness * invensity;
            fieldData.PercentageNutrated -= crop.consumption_nutratedness * invensity;
        }

        uint growthUnits;

        // Calculate growth units for NPC-owned fields. 
        // Speed is the same for every soil quality
        if (!IsFieldOwnedByPlayer)
        {
            // One hour (3600s) for each growth cycle
            growthUnits = 3600;
        }
        // Calculate growth for player fields (growth speed depends on soil quality)
        else
        {
            // Growth units is influenced by different ratio
            double ratio = 1.0;

            // Indices 0 to 4 stand for plowed, cultivated, noninfested, watered and nutrated, the
            // same indices the QR properties read. Player fields therefore need at least five land
            // property sheets. Multipliers of 1.2, 1, 0.8, 1 and 1 give a ratio of 0.96.
            ratio *= landPropertySheets[0].Influences[(int)PercentagePlowedQR].Multiplier;
            ratio *= landPropertySheets[1].Influences[(int)PercentageCultivatedQR].Multiplier;
            ratio *= landPropertySheets[2].Influences[(int)PercentageNoninfestedQR].Multiplier;
            ratio *= landPropertySheets[3].Influences[(int)PercentageWateredQR].Multiplier;
            ratio *= landPropertySheets[4].Influences[(int)PercentageNutratedQR].Multiplier;

            // 3600 seconds is an hour
            growthUnits = (uint)(3600 * ratio);
        }

        // The log stores running totals, so subtracting two entries gives the units grown between
        // them. RemoveAt(0) needs a non-empty log, and GrowthUnitLog is null until fieldSheet is
        // set.
        fieldData.growthUnitSum += growthUnits;
        GrowthUnitLog.RemoveAt(0);
        GrowthUnitLog.Add(fieldData.growthUnitSum);
    }

    /// <summary>
    /// Returns the units grown over the last hours ticks, capped at the log window. For hours 10,
    /// current is 255 and old is 245, so the result is log[255] - log[245]. For hours 1000, idx is
    /// capped at 255 and old becomes 0.
    /// </summary>
    public int GetGrowthUnits(int hours)
    {
        int idx = Mathf.Min(GROWTH_LOG_ENTRIES - 1, hours);

        int current = GROWTH_LOG_ENTRIES - 1;
        int old = current - idx;
        old = Mathf.Clamp(old, 0, GROWTH_LOG_ENTRIES);

        // A log shorter than the newest index yields 0 instead of a partial sum.
        if (GrowthUnitLog.Count < current) return 0;
        if (GrowthUnitLog.Count < old) return 0;

        // growthUnitSum only increases in UpdateLog, so the newer entry is not smaller than the
        // older one and the unsigned subtraction stays non-negative.
        return (int)(GrowthUnitLog[current] - GrowthUnitLog[old]);
    }

    /// <summary>
    /// Makes player the owner of the field.
    /// </summary>
    /// <returns>True if owner changed successfully, otherwise false</returns>
    public bool SetFieldOwnershipToPlayer()
    {
        // Returns false and changes nothing when there is no field data or no player farm group.
        if(fieldData == null)
            return false;

        FarmGroup playerFarmGroup = FarmGroupsManager.GetPlayerFarmGroup();

        if(playerFarmGroup == null)
            return false;

        // Once ownerId is set, IsFieldOwnedByPlayer is true, and the NPC cycle methods
        // (SetFieldCycleState, PauseFieldCycle, ResumeFieldCycle) return early.
        fieldData.ownerId = "Player_1";
        fieldData.farmId = playerFarmGroup.farmIdentifier;

        // Stop cycle if this field had one
        if(cycleStateMachine != null)
        {
            cycleStateMachine.StopCycle();
        }

        // Check field achievements (amount of player fields may have increased)
		if(SingleSceneSingleton<ZENTAVIOAchievementsManager>.Exists)
		{
		    SingleSceneSingleton<ZENTAVIOAchievementsManager>.Instance.CheckFieldAchievements();
		}

        // We notify observers about field owner change
        if(OnOwnerChangedEvent != null)
        {
            OnOwnerChangedEvent(true);
        }

        return true;
    }

    /// <summary>
    /// Sets the field owner.
    /// </summary>
    public void SetFieldOwnership(string newOwnerIdentifier)
    {	
		// Requires fieldData to be set. Unlike SetFieldOwnershipToPlayer, it leaves farmId
		// unchanged, skips the achievement check, and does not start a cycle when the owner is not
		// the player.
		fieldData.ownerId = newOwnerIdentifier;

        // Calling Equals on the literal makes a null identifier compare as not the player.
        bool isGameOwner = "Player_1".Equals(newOwnerIdentifier);

        // Stop cycle if this field had one
        if(isGameOwner && cycleStateMachine != null)
        {
            cycleStateMachine.StopCycle();
        }

        // We notify observers about field owner change
        if(OnOwnerChangedEvent != null)
        {
            OnOwnerChangedEvent(isGameOwner);
        }
    }

	public float GetCropCoverage(FieldCropType type)
	{
        // Enum value minus one is taken as the crop index, so value 0 maps to -1, which the
        // overload answers with 0.
        int index = (byte)type - 1;
		return GetCropCoverage(index);
		
	}
	
	private float GetCropCoverage(int index)
	{
        // Any index outside the crop model's range yields 0 coverage.
        if(index < 0 || index >= DataSheet.CropModel.GetCropsCount())
			return 0;

        // For example, 250 crops at 0.002 coverage each give 0.5.
        return (float)(cropCount[index] * singleCropCoverage[index]);
	}
	
	public float GetTotalCropCoverage()
	{
        // Sums the coverage of every crop type in double precision before narrowing the result to
        // float.
        double total = 0;
		
        int length = DataSheet.CropModel.GetCropsCount();
        for (int i = 0; i < length; i++)
		{
			total += GetCropCoverage(i);
		}
		
		return (float)total;
	}

    #endregion

	#region Properties

	/// <summary>
	/// Each percentage getter returns 0 when no data has been set, and otherwise narrows the stored
	/// double to float.
	/// </summary>
	public float PercentagePlowed
	{
		get
		{
			if(fieldData == null)
				return 0;

			return (float)fieldData.PercentagePlowed;
		}
	}

	public float PercentageCultivated
	{
		get
		{
			if(fieldData == null)
				return 0;

			return (float)fieldData.PercentageCultivated;
		}
	}

	public float PercentageNoninfested
	{
		get
		{
			if(fieldData == null)
				return 0;

			return (float)fieldData.PercentageNoninfested;
		}
	}

	public float PercentageWatered
	{
		get
		{
			if(fieldData == null)
				return 0;

			return (float)fieldData.PercentageWatered;
		}
	}

	public float PercentageNutrated
	{
		get
		{
			if(fieldData == null)
				return 0;

			return (float)fieldData.PercentageNutrated;
		}
	}

    public string FarmId
    {
        get
        {
            if(fieldData == null)
                return null;

            return fieldData.farmId;
        }
    }

    public string OwnerId
	{
		get
		{
			if(fieldData == null)
				return null;

			return fieldData.ownerId;			
		}
	}

	/// <summary>
	/// When fieldData is null, OwnerId is null and this is false.
	/// </summary>
	public bool IsFieldOwnedByPlayer
	{
        get
		{
			return OwnerId == "Player_1";             
		}
	}

	public string FieldNameKey
	{
		get
		{
			if(fieldSheet == null)
				return string.Empty;

			return fieldSheet.nameKey;	
		}
	}

	public string IconFileName
	{
		get
		{
			if(fieldSheet == null)
				return string.Empty;

			return fieldSheet.identifier;				
		}
	}

	public float FieldAreaSize
	{
		get
		{
            if(shape == null)
				return 0;
					
			return shape.Area;	
		}
	}

	/// <summary>
	/// For example, 25000 m² gives 2.5 hectares.
	/// </summary>
	public float FieldSizeHectare
	{
		get
		{
			if(shape == null)
				return 0;
			
			// 1 hectare = 10.000 square metre
			return shape.Area / 10000f;	
		}
	}		

	public string FieldInfoString()
	{
		// The translated template takes the farm name as argument 0, fieldIndex as 1 and the
		// hectare text as 2. A missing translation returns an empty string.
		string fieldInfo = TSLocalization.GetTranslation("field_info_name_size", false, true);

		if(string.IsNullOrEmpty(fieldInfo))
			return string.Empty;

		// Uses two decimals in the current localization culture, so 2.5 becomes "2.50" or "2,50".
		string sizeInHectare = FieldSizeHectare.ToString("0.00", TSLocalization.CurrentCultureInfo);
        // FarmId must resolve to an entry in FarmsModel, because nameKey is read from the result
        // without a check.
        string farmName = TSLocalization.GetTranslation(DataSheet.FarmsModel.GetById(FarmId).nameKey, false, true);
        
		return string.Format(fieldInfo, farmName, fieldIndex, sizeInHectare);
	}
		
	public int FieldValue
	{
		get
		{
			if(fieldSheet == null)
				return 0;
			
			return fieldSheet.value;		
		}
	}
		
	public List<uint> GrowthUnitLog
	{
		get
		{			
			// The log is treated as unavailable until SetupFieldData has assigned the sheet.
			// UpdateLog and GetGrowthUnits go through this getter.
			if(fieldSheet == null)
				return null;
							
			return growthUnitLog;				
		}
	}	

	/// <summary>
	/// Sums the local tally sheet.
	/// </summary>
	/// <returns>The local tally sheet.</returns>
	public uint TotalCropsCount()
	{
		// Adds up the tally for every crop type as an unsigned value.
		uint total = 0;
		
		for(int i = 0; i < cropCount.Length; i++)
		{
			total += cropCount[i];
		}

		return total;
	}

	/// <summary>
	/// Reads the specifier value from the local tally sheet.
	/// </summary>
	/// <returns>The sheet by type.</returns>
	/// <param name="type">Type.</param>
	public uint CropCount(FieldCropType type)
	{
        // Uses the same value-minus-one mapping as GetCropCoverage but without a range check, so
        // the type's value must be between 1 and the crop count.
        int index = (byte)type - 1;
        uint total = cropCount[index];

        return total;
	}
	
	private int GetCycleCropAge()
	{
		// The age is the number of UpdateLog ticks since cycleCropTimeStamp.
		int current = (int)fieldData.localTime;
		int old = (int)fieldData.cycleCropTimeStamp;
		
		return current - old;
	}
	
	/// <summary>
	/// Returns None when no cycle crop is set or the crop type has no index. While the age is below
	/// stagesGU[3], it returns the first stage i whose threshold exceeds the growth units of the
	/// last age ticks; otherwise it returns Withered. With stages {5000, 10000, 20000, 48} on an
	/// NPC field at age 2, the growth units are 7200, giving stage 1. At age 48 the result is
	/// Withered.
	/// </summary>
	public FieldCropGrowthStage GetCycleCropGrowthStage()
	{
		if(fieldData.cycleCropState == FarmLandCropState.None)
			return FieldCropGrowthStage.None;
			
		int age = GetCycleCropAge();
		
		int cropIndex = fieldData.cycleCropType.GetFieldCropIndex();

		if(cropIndex < 0)
			return FieldCropGrowthStage.None;
		
		int[] stagesGU = DataSheet.CropModel.GetStages(cropIndex);
		
		if(age < stagesGU[3]) // max stage threshold
		{
		    int gu = GetGrowthUnits(age);
		
		    for(int i = 0; i < 4; i++)
		    {
			    if(gu < stagesGU[i])
			    {
				    return (FieldCropGrowthStage)i;
			    }
            }
		}

		return FieldCropGrowthStage.Withered;
	}

    /// <summary>
    /// Walks the influence thresholds until one Range is at least the field value, and that index
    /// becomes the quality range. With ranges 0.3, 0.6 and 1.0, a value of 0.45 gives index 1. The
    /// last Range must cover any value the field can hold, since the loop has no upper bound.
    /// </summary>
    public FieldQualityRange PercentagePlowedQR
    {
        get
        {
            // sheet count is 0 or plot data not available
            if (DataSheet.LandPropertyModel.data.Count < 1 || fieldData.Length < 1)
            {
                return FieldQualityRange.Medium;
            }

            int percentageIndex = 0;

            while (DataSheet.LandPropertyModel.data[0]
                .Influences[percentageIndex].Range < fieldData[0])
            {
                percentageIndex++;
            }

            return ((FieldQualityRange)percentageIndex);
        }
    }

    public FieldQualityRange PercentageCultivatedQR
    {
        get
        {
            // sheet count is 0 or plot data not available
            if (DataSheet.LandPropertyModel.data.Count < 2 || fieldData.Length < 2)
            {
                return FieldQualityRange.Medium;
            }

            int percentageIndex = 0;

            while (DataSheet.LandPropertyModel.data[1]
                .Influences[percentageIndex].Range < fieldData[1])
            {
                percentageIndex++;
            }
            return ((FieldQualityRange)percentageIndex);
        }
    }

    public FieldQualityRange PercentageNoninfestedQR
    {
        get
        {
            // sheet count is 0 or plot data not available
            if (DataSheet.LandPropertyModel.data.Count < 3 || fieldData.Length < 3)
            {
                return FieldQualityRange.Medium;
            }

            int percentageIndex = 0;
            while (DataSheet.LandPropertyModel.data[2]
                .Influences[percentageIndex].Range < fieldData[2])
            {
                percentageIndex++;
            }
            return ((FieldQualityRange)percentageIndex);
        }
    }

    public FieldQualityRange PercentageWateredQR
    {
        get
        {
            // sheet count is 0 or plot data not available
            if (DataSheet.LandPropertyModel.data.Count < 4 || fieldData.Length < 4)
            {
                return FieldQualityRange.Medium;
            }

            int percentageIndex = 0;

            while (DataSheet.LandPropertyModel.data[3]
                .Influences[percentageIndex].Range < fieldData[3])
            {
                percentageIndex++;
            }
            return ((FieldQualityRange)percentageIndex);
        }
    }

    public FieldQualityRange PercentageNutratedQR
    {
        get
        {
            // sheet count is 0 or plot data not available
            if (DataSheet.LandPropertyModel.data.Count < 5 || fieldData.Length < 5)
            {
                return FieldQualityRange.Medium;
            }

            int percentageIndex = 0;

            while (DataSheet.LandPropertyModel.data[4]
                .Influences[percentageIndex].Range < fieldData[4])
            {
                percentageIndex++;
            }
            return ((FieldQualityRange)percentageIndex);
        }
    }
	
	#endregion
	
	#region Private Methods

    /// <summary>
    /// Chooses the marker type key by owner. A field without a marker is left alone.
    /// </summary>
    private void UpdateMapmarker(bool isPlayerOwned)
    {
        if(mapMarker == null)
            return;

        if (isPlayerOwned)
        {
            mapMarker.SetMarkerType("map_player_fields");
        }
        else
        {
            mapMarker.SetMarkerType("map_farm_field");
        }
    }

    #endregion

    #region Helper Properties

    /// <summary>
    /// Each access looks up the scene singleton without checking Exists. The bridge methods below
    /// check Exists before using it.
    /// </summary>
    private FarmlandManager FarmlandManager
    {
        get
        {
            return SingleSceneSingleton<FarmlandManager>.Instance;
        }
    }

    private FarmGroupsManager FarmGroupsManager
    {
        get
        {
            return SingleSceneSingleton<FarmGroupsManager>.Instance;
        }
    }

    #endregion

    #region Interface to Farmland Manager

    /// <summary>
    /// Repaints the field mesh in ProgressNone mode. It leaves fieldData unchanged.
    /// </summary>
    public void ClearProgress()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null)
        {
            Debug.LogWarning("Couldn't make barren...");
            return;
        }

        // FieldOrientation, when set, supplies the local frame. Otherwise the mesh's own transform
        // does.
        var matrix = FieldOrientation != null ? FieldOrientation.worldToLocalMatrix : shape.meshFilter.transform.worldToLocalMatrix;
        FarmlandManager.MeshGlobal(shape.meshFilter.sharedMesh, shape.meshFilter.transform.localToWorldMatrix, matrix, new RalvaBex.Swatch(11), Farmland.DrawMode.ProgressNone, Farmland.MatrixMode.None);
    }

    /// <summary>
    /// Bridge call to Farmlands.
    /// </summary>
    public void Barren()
    {        
        // Paints the mesh as barren with the Noise matrix mode, then zeroes plowed and cultivated.
        // The other soil values are kept.
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null)
        {
            Debug.LogWarning("Couldn't make barren...");
            return;
        }

        var matrix = FieldOrientation != null ? FieldOrientation.worldToLocalMatrix : shape.meshFilter.transform.worldToLocalMatrix;
        FarmlandManager.MeshGlobal(shape.meshFilter.sharedMesh, shape.meshFilter.transform.localToWorldMatrix, matrix,  new RalvaBex.Swatch(11), Farmland.DrawMode.ProgressBarren, Farmland.MatrixMode.Noise);

        fieldData.PercentagePlowed = 0;
        fieldData.PercentageCultivated = 0;
    }

    /// <summary>
    /// Bridge call to Farmlands.
    /// </summary>
    public void Plow()
    {   
        // Only paints plow progress. This method does not change the plowed percentage.
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null)
        {
            Debug.LogWarning("Couldn't plow...");
            return;
        }

        var matrix = FieldOrientation != null ? FieldOrientation.worldToLocalMatrix : shape.meshFilter.transform.worldToLocalMatrix;
        FarmlandManager.MeshGlobal(shape.meshFilter.sharedMesh, shape.meshFilter.transform.localToWorldMatrix, matrix, new RalvaBex.Swatch(15), Farmland.DrawMode.ProgressPlow, Farmland.MatrixMode.Global);
    }

    /// <summary>
    /// Bridge call to Farmlands.
    /// </summary>
    public void Cultivate()
    {
        // Only paints cultivate progress. This method does not change the cultivated percentage.
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null)
        {
            Debug.LogWarning("Couldn't cultivate...");
            return;
        }

        var matrix = FieldOrientation != null ? FieldOrientation.worldToLocalMatrix : shape.meshFilter.transform.worldToLocalMatrix;
        FarmlandManager.MeshGlobal(shape.meshFilter.sharedMesh, shape.meshFilter.transform.localToWorldMatrix, matrix, new RalvaBex.Swatch(19), Farmland.DrawMode.ProgressCultivate, Farmland.MatrixMode.Global);
    }

    /// <summary>
    /// Spread crop seeds over the field.
    /// </summary>
    /// <returns>Sown crop count</returns>
    /// <param name="type">Crop type</param>
    public int Sow(FieldCropType type, int timeStamp = int.MinValue)
    {
        // Returns 0 without sowing when there is no manager, no polygon, or the crop type's value
        // is 0.
        int count = 0;

        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null || (byte)type == 0)
        {
            Debug.LogWarning("Couldn't sow...");
            return 0;
        }

        Mesh mesh = shape.GetComponent<MeshFilter>().sharedMesh;

        // int.MinValue is the sentinel for "no time stamp given" and is replaced by the current
        // local time.
        if(timeStamp == int.MinValue)
        {
            timeStamp = (int)fieldData.localTime;
        }

        // Each group of three indices is one triangle. Its vertices are moved to world space
        // before sowing, so the crop count follows the real on-ground area.
        for (int i = 0; i < mesh.triangles.Length; i += 3)
        {
            //Since SowTriangle uses area, all triangles are consumed regardless of positioning.
            Vector3 v0 = shape.transform.localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[mesh.triangles[i]]);
            Vector3 v1 = shape.transform.localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[mesh.triangles[i + 1]]);
            Vector3 v2 = shape.transform.localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[mesh.triangles[i + 2]]);

            count = count + SowTriangle(type, v0, v1, v2, timeStamp);
        }

        // A static total shared by all fields and kept for the lifetime of the process.
        totalSeeded += count;

        return count;
    }

    /// <summary>
    /// Sows crops in proportion to the triangle's area on the XZ plane. For example, (0,0,0),
    /// (4,0,0) and (0,0,2) give a cross product y of -8 and an area of 4 m². At per_sqr_meter 2.9
    /// that makes 11 crops after truncation.
    /// </summary>
    private int SowTriangle(FieldCropType type, Vector3 v0, Vector3 v1, Vector3 v2, int timeStamp)
    {
        float area = Mathf.Abs(Vector3.Cross(v1-v0, v2-v0).y) / 2f;
        // The crop type must have a valid index here, because the result indexes the crop data
        // directly.
        float per_sqr_meter = DataSheet.CropModel.data[type.GetFieldCropIndex()].per_sqr_meter;
        int cropsForTriangle = (int)(area * per_sqr_meter);

        int count = 0;

        List<Vector3> positionBuffer = GetCropPositionsByTriangle(cropsForTriangle, v0, v1, v2);

        int bufferIndex = 0;
        int bufferLength = positionBuffer.Count;

        for (int i = 0; i < cropsForTriangle; i++)
        {
            if (bufferLength == 0)
                break;

            // Picks a random remaining candidate and moves the last one into its slot. Shrinking
            // bufferLength means each candidate is used at most once, and the loop stops early if
            // the candidates run out.
            bufferIndex = Random.Range(0, bufferLength);
            var position = GetRandomPostionFromPointInRange(positionBuffer[bufferIndex], 0.2f);

            positionBuffer[bufferIndex] = positionBuffer[bufferLength - 1];
            bufferLength--;

            // Adds whatever SowCrop returns, which can be less than one per attempt.
            count = count + FarmlandManager.SowCrop(position, type, this, timeStamp);
        }

        return count;
    }

    /// <summary>
    /// Builds 2 × cropCount barycentric samples. Alpha is spread evenly, and beta comes from
    /// multiples of the golden-ratio conjugate modulo 1. Samples with alpha + beta &gt; 1 lie
    /// outside the triangle and are dropped. For cropCount 2, the samples (0.125, 0), (0.375,
    /// 0.618) and (0.625, 0.236) are kept, and (0.875, 0.854) is dropped, leaving 3 points.
    /// </summary>
    public List<Vector3> GetCropPositionsByTriangle(int cropCount, Vector3 v0, Vector3 v1, Vector3 v2)
    {
        var list = new List<Vector3>(cropCount + 1);
        int length = cropCount * 2;

        for (int i = 0; i < length; i++)
        {
            var alpha = (i + 0.5f) / length;
            var beta = (float)((i * phiConj) % 1);
            if (alpha + beta > 1.0)
                continue;
            float gamma = 1 - alpha - beta;

            list.Add((v0 * alpha) + (v1 * beta) + (v2 * gamma));
        }
        return list;
    }

    /// <summary>
    /// Reused for every jitter. Its y is never assigned and stays 0, so the offset is horizontal
    /// only.
    /// </summary>
    Vector3 randomRangePoint = new Vector3();
    private Vector3 GetRandomPostionFromPointInRange(Vector3 point, float range)
    {
        // Moves the point by up to ±range on x and z. With range 0.2, each crop lands within a 0.4
        // m square around its candidate.
        randomRangePoint.x = Random.Range(-range, range);
        randomRangePoint.z = Random.Range(-range, range);

        return (point + randomRangePoint);
    }

    /// <summary>
    /// Sets the field's cycle state to a new one.
    /// </summary>
    public void SetFieldCycleState(FarmFieldCycleStatesTypes fieldCycleStateType, FieldCropType cropType = FieldCropType.Wheat, FieldCropGrowthStage cropGrowthStage = FieldCropGrowthStage.Sown, bool performCycleSetup = true)
    {
        // Ignored for player fields and when there is no state machine. Otherwise the arguments
        // are passed on unchanged.
        if(IsFieldOwnedByPlayer)
            return;

        if(cycleStateMachine == null)
            return;

        cycleStateMachine.SetCycleState(fieldCycleStateType, cropType, cropGrowthStage, performCycleSetup);
    }

    public bool IsFieldCycleIsRunning()
    {
        // Player fields always report no running cycle, whatever the machine's own state.
        if(IsFieldOwnedByPlayer)
            return false;

        if(cycleStateMachine == null)
            return false;

        return cycleStateMachine.IsCycleRunning;
    }

    /// <summary>
    /// Pauses the field's cycle state.
    /// </summary>
    public void PauseFieldCycle()
    {
        // For fields the player does not own, this pauses both the state machine and the soil and
        // growth ticks in UpdateLog.
        if(IsFieldOwnedByPlayer)
            return;

        if(cycleStateMachine != null)
        {
            cycleStateMachine.IsCyclePaused = true;
        }

        growthPaused = true;
    }

    /// <summary>
    /// Resumes the field's cycle state.
    /// </summary>
    public void ResumeFieldCycle()
    {
        // Clears the same shared flag as ResumeGrowhtOnPlayerField. Which pair can clear it
        // depends on the owner at the time of the call.
        if(IsFieldOwnedByPlayer)
            return;

        if(cycleStateMachine != null)
        {
            cycleStateMachine.IsCyclePaused = false;
        }

        growthPaused = false;
    }

    /// <summary>
    /// Pauses the growth on players field.
    /// </summary>
    public void PauseGrowhtOnPlayerField()
    {
        // Affects only UpdateLog ticks, because player fields have no running cycle.
        if(!IsFieldOwnedByPlayer)
            return;

        growthPaused = true;
    }

    /// <summary>
    /// Resumes the growth on players field.
    /// </summary>
    public void ResumeGrowhtOnPlayerField()
    {
        if(!IsFieldOwnedByPlayer)
            return;
        
        growthPaused = false;
    }

    /// <summary>
    /// Sets the water to its lowest, with the playable limit.
    /// </summary>
    public void SetWaterLow()
    {
        // Sets watered to 0.35 without touching the other values. The next four setters follow the
        // same guard and pattern, using either 0.35 or 1.0.
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null || fieldData == null)
        {
            Debug.LogWarning("Couldn't set water low");
            return;
        }

        fieldData.PercentageWatered = 0.35f;
    }

    /// <summary>
    /// Sets the water to its highest.
    /// </summary>
    public void SetWaterHigh()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null || fieldData == null)
        {
            Debug.LogWarning("Couldn't set water high");
            return;
        }

        fieldData.PercentageWatered = 1.00f;
    }

    /// <summary>
    /// Sets the nutriant to its lowest, with the playable limit.
    /// </summary>
    public void SetNutratedLow()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null || fieldData == null)
        {
            Debug.LogWarning("Couldn't set nutrated low");
            return;
        }

        fieldData.PercentageNutrated = 0.35f;
    }

    /// <summary>
    /// Sets the nutriant to its highest.
    /// </summary>
    public void SetNutratedHigh()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null || fieldData == null)
        {
            Debug.LogWarning("Couldn't set nutrated high");
            return;
        }

        fieldData.PercentageNutrated = 1.00f;
    }
    /// <summary>
    /// Sets the pesticide to its lowest, with the playable limit.
    /// </summary>
    public void SetNoninfestedLow()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null || fieldData == null)
        {
            Debug.LogWarning("Couldn't set non infested low");
            return;
        }

        fieldData.PercentageNoninfested = 0.35f;
    }

    /// <summary>
    /// Sets the pesticide to its highest.
    /// </summary>
    public void SetNoninfestedHigh()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists || shape == null || fieldData == null)
        {
            Debug.LogWarning("Couldn't set non infested high");
            return;
        }

        fieldData.PercentageNoninfested = 1.00f;
    }

    /// <summary>
    /// Removes all crops from the field.
    /// </summary>
    public void Clear()
    {
        // Passes FieldCropType.None with the flag set to every chunk, whereas Harvest passes the
        // requested type with the flag cleared.
        for (int i = 0; i < chunks.Count; i++)
        {
            chunks[i].ReapByFarmField(this, FieldCropType.None, true);
        }
    }

    /// <summary>
    /// Removes crops of the specific type from the field.
    /// </summary>
    public void Harvest(FieldCropType cropType)
    {
        for (int i = 0; i < chunks.Count; i++)
        {
            chunks[i].ReapByFarmField(this, cropType, false);
        }
    }

    /// <summary>
    /// Returns the crop type that have been sown on the field.
    /// </summary>
    public FieldCropType GetCycleCropType()
    {
        // Returns None before setup has supplied field data.
        if(fieldData == null)
            return FieldCropType.None;

        return fieldData.cycleCropType;
    }

    // profiles seeded crops
    static long totalSeeded = 0;
    /// <summary>
    /// Roughly 0.618. Stepping beta by this value spreads samples evenly without repeating.
    /// </summary>
    static float phiConj = (Mathf.Sqrt(5) - 1) / 2;

    #endregion
}
