/*
 * Runs an automatic, looping crop cycle for a field the player does not own: clear, plow,
 * cultivate, grow, harvest, then back to plow. Each stage is a coroutine that first writes its
 * target state into the field's FarmFieldData and has that data applied through Execute. It then
 * waits a stage time from the field-cycle data sheet and starts the next stage itself, so
 * currentState always holds the one live stage. Execute compares the data with the last applied
 * soil state, crop state and crop time stamp, and calls only the FarmField actions whose values
 * changed. A separate per-frame coroutine keeps water, nutrient and pest values topped up, and
 * StopCycle ends both.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(FarmField))]
public class FarmFieldCycleStates : MonoBehaviour
{
    private FarmField farmField;
    /// <summary>
    /// Set only during StartCycle's first SetCycleState call; while it is set, QueueExecute runs
    /// Execute at once instead of queueing it.
    /// </summary>
    private bool isStartState;

    private bool isCyclePaused = false;
    /// <summary>
    /// Handle of the running stage coroutine; each stage replaces it with the next stage's handle
    /// just before it ends.
    /// </summary>
    private Coroutine currentState = null;

    /// <summary>
    /// Returns true if the cycle is running and not in paused mode.
    /// </summary>
    public bool IsCycleRunning
    {
        get
        {
            return currentState != null && !IsCyclePaused;
        }
    }

    public bool IsCyclePaused
    {
        get { return isCyclePaused; }
        set { isCyclePaused = value; }
    }

    private DataFieldCycle dataFieldCycle;

    // Share of the harvestable duration to wait before the crops are harvested
    private float harvestableDurationSwitchTimePrecentage = 0.8f;

    /// <summary>
    /// Checked first in Execute; while false, neither a queued nor an immediate Execute changes the
    /// field.
    /// </summary>
    private bool isExecuteEnabled = true;

    void Awake()
    {
        farmField = GetComponent<FarmField>();
        // Only the first row of the field-cycle data sheet is used, for every field.
        dataFieldCycle = DataSheet.FieldCycleModel.data[0];
    }

    /// <summary>
    /// Starts the field cycle States with whatever cropState is currently selected in the farmField.
    /// </summary>
    public void StartCycle()
    {
        isStartState = true;
        FarmFieldData cycleData = farmField.fieldData;
        // Seeding the snapshot with the saved crop state means that, while the crop time stamp is
        // unchanged, the first Execute does not clear or harvest again for the restored state.
        lastCycleCropState = farmField.fieldData.cycleCropState;

        // StartCoroutine runs the chosen stage synchronously up to its first yield, so its
        // QueueExecute sees isStartState set and applies the data immediately. Clearing the flag
        // afterwards sends every later Execute through the manager's queue.
        SetCycleState(cycleData.cycleStateType, cycleData.cycleCropType, cycleData.cropGrowthStage, cycleData.performCycleSetup);
        isStartState = false;

        // Started outside SetCycleState, so it keeps running across stage changes until StopCycle.
        StartCoroutine(UpdateFieldProperties());
    }

    /// <summary>
    /// Snapshot of what was last applied to the field, which Execute compares against fieldData.
    /// The time stamp starts at double.MinValue, the same default as FarmFieldData, so a field that
    /// was never sown shows no time-stamp change.
    /// </summary>
    private FarmLandSoilState lastCycleSoilState = FarmLandSoilState.None;
    private FarmLandCropState lastCycleCropState = FarmLandCropState.None;
    private double lastCycleCropTimeStamp = double.MinValue;

    private FarmlandManager Farmlands
    {
        get
        {
            return SingleSceneSingleton<FarmlandManager>.Instance;
        }
    }

    public void StopCycle()
    {
        // StopAllCoroutines ends the current stage, its wait and UpdateFieldProperties together;
        // StartCycle is needed to resume.
        StopAllCoroutines();
    }

    /// <summary>
    /// Stops the current stage and starts the given one. With performCycleSetup false, the stage
    /// only runs its timing and does not rewrite or apply the field data. Only Growth uses cropType
    /// and cropGrowthStage.
    /// </summary>
    public void SetCycleState(FarmFieldCycleStatesTypes fieldCycleStateType, FieldCropType cropType, FieldCropGrowthStage cropGrowthStage, bool performCycleSetup = true)
    {
        // Fields owned by the player are never driven by this cycle; the call returns before
        // touching any running stage.
        if (farmField.IsFieldOwnedByPlayer) return;

        if (currentState != null)
            StopCoroutine(currentState);

        switch (fieldCycleStateType)
        {
            case FarmFieldCycleStatesTypes.None:
                // None leaves the field without a running stage, since the previous one was
                // already stopped.
                return;
            case FarmFieldCycleStatesTypes.Clear:
                currentState = StartCoroutine(ClearState(performCycleSetup));
                break;
            case FarmFieldCycleStatesTypes.Plow:
                currentState = StartCoroutine(PlowState(performCycleSetup));
                break;
            case FarmFieldCycleStatesTypes.Cultivate:
                currentState = StartCoroutine(CultivateState(performCycleSetup));
                break;
            case FarmFieldCycleStatesTypes.Growth:
                currentState = StartCoroutine(GrowthState(cropType, cropGrowthStage, performCycleSetup));
                break;
            case FarmFieldCycleStatesTypes.Harvest:
                currentState = StartCoroutine(HarvestState(performCycleSetup));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the field from fieldData regardless of the snapshot: it sets the soil, removes all
    /// crops, resows from the stored time stamp (the int cast drops any fraction) and harvests
    /// again if needed. Copying the data into the snapshot at the end makes the next Execute see no
    /// difference.
    /// </summary>
    void ExecuteForced()
    {
        switch (farmField.fieldData.cycleSoilState)
        {
            case FarmLandSoilState.None:
                // Only this forced path turns soil state None into Barren; Execute leaves the soil
                // as it is for None.
                farmField.Barren();
                break;
            case FarmLandSoilState.Cultivated:
                farmField.Cultivate();
                break;
            case FarmLandSoilState.Plowed:
                farmField.Plow();
                break;
            default:
                break;
        }

        farmField.Clear();
        if (farmField.fieldData.cycleCropState > FarmLandCropState.None)
        {
            farmField.Sow(farmField.fieldData.cycleCropType, (int)farmField.fieldData.cycleCropTimeStamp);
            if (farmField.fieldData.cycleCropState == FarmLandCropState.Harvested)
                farmField.Harvest(farmField.fieldData.cycleCropType);
        }

        // after sync of the states, reset the last state settings
        lastCycleSoilState = farmField.fieldData.cycleSoilState;
        lastCycleCropState = farmField.fieldData.cycleCropState;
        lastCycleCropTimeStamp = farmField.fieldData.cycleCropTimeStamp;
    }

    void QueueExecute()
    {
        // Without a FarmlandManager nothing is applied and the snapshot stays old, so a later
        // Execute still picks up the difference.
        if (!SingleSceneSingleton<FarmlandManager>.Exists) return;

        if (isStartState)
            Execute();
        else
            Farmlands.AddFieldCycleExcuteMethodToQueue(Execute);
    }


    /// <summary>
    /// Applies only the changes since the last call. A new crop time stamp means a new sowing:
    /// existing crops are cleared first, the crop is sown with the new stamp, and it is harvested
    /// straight away if its state is already Harvested. With an unchanged stamp, only a move to
    /// None (clear) or to Harvested (harvest) acts on the field; other crop states just update the
    /// snapshot.
    /// </summary>
    void Execute()
    {
        if (!isExecuteEnabled) return;

        // Soil State
        if (lastCycleSoilState != farmField.fieldData.cycleSoilState)
        {
            switch (farmField.fieldData.cycleSoilState)
            {
                case FarmLandSoilState.None:
                    break;
                case FarmLandSoilState.Cultivated:
                    farmField.Cultivate();
                    break;
                case FarmLandSoilState.Plowed:
                    farmField.Plow();
                    break;
                default:
                    break;
            }
            lastCycleSoilState = farmField.fieldData.cycleSoilState;
        }

        // Crop Stage
        if (lastCycleCropTimeStamp == farmField.fieldData.cycleCropTimeStamp)
        {
            if (lastCycleCropState != farmField.fieldData.cycleCropState)
            {
                switch (farmField.fieldData.cycleCropState)
                {
                    case FarmLandCropState.None:
                        farmField.Clear();
                        break;
                    case FarmLandCropState.Harvested:
                        farmField.Harvest(farmField.fieldData.cycleCropType);
                        break;
                    default:
                        break;
                }
                lastCycleCropState = farmField.fieldData.cycleCropState;
            }
        }
        else
        {
            // clear field before sow another crop
            if (lastCycleCropState != FarmLandCropState.None)
                farmField.Clear();

            // sow when a crop is selected
            if (farmField.fieldData.cycleCropState > FarmLandCropState.None)
            {
                farmField.Sow(farmField.fieldData.cycleCropType, (int)farmField.fieldData.cycleCropTimeStamp);

                if (farmField.fieldData.cycleCropState == FarmLandCropState.Harvested)
                    farmField.Harvest(farmField.fieldData.cycleCropType);
            }
            lastCycleCropState = farmField.fieldData.cycleCropState;
            lastCycleCropTimeStamp = farmField.fieldData.cycleCropTimeStamp;
        }
    }



    /// <summary>
    /// Runs every frame until StopCycle. Water, nutrients or pest protection that falls below its
    /// threshold from the first field-cycle data row is set back to 1, the top of the clamped 0–1
    /// range. debugGrowthStage mirrors the current growth stage for inspection.
    /// </summary>
    private IEnumerator UpdateFieldProperties()
    {
        while (true)
        {
            DataFieldCycle cycleData = DataSheet.FieldCycleModel.data[0];
            if (farmField.fieldData.PercentageWatered < cycleData.WaterThreshold)
            {
                farmField.fieldData.PercentageWatered = 1;
                UnityEngine.Debug.LogFormat("{0} has been Watered.", farmField.FieldNameKey);
            }
            if (farmField.fieldData.PercentageNutrated < cycleData.FertilizeThreshold)
            {
                farmField.fieldData.PercentageNutrated = 1;
                UnityEngine.Debug.LogFormat("{0} has been Fertilized.", farmField.FieldNameKey);
            }
            if (farmField.fieldData.PercentageNoninfested < cycleData.PesticideThreshold)
            {
                farmField.fieldData.PercentageNoninfested = 1;
                UnityEngine.Debug.LogFormat("{0} has been Pesticized.", farmField.FieldNameKey);
            }

            farmField.fieldData.debugGrowthStage = farmField.GetCycleCropGrowthStage();

            yield return null;
        }
    }

    /// <summary>
    /// With setup, resets soil and crop data to empty and forces the field to match through
    /// ExecuteForced instead of Execute, so the result does not depend on the snapshot. The wait
    /// reuses HarvestedStageSeconds before the cycle continues with plowing.
    /// </summary>
    private IEnumerator ClearState(bool performCycleSetup)
    {
        farmField.fieldData.cycleStateType = FarmFieldCycleStatesTypes.Clear;

        if (performCycleSetup)
        {
            farmField.fieldData.PercentagePlowed = 0;
            farmField.fieldData.PercentageCultivated = 0;
            farmField.fieldData.cycleSoilState = FarmLandSoilState.None;
            farmField.fieldData.cycleCropState = FarmLandCropState.None;
            farmField.fieldData.cycleCropType = FieldCropType.None;
            // Remove all crop and reset the state of the field
            ExecuteForced();
        }

        UnityEngine.Debug.LogFormat("{0} has been Cleared", farmField.FieldNameKey);

        // Counts game time and holds while the cycle is paused.
        yield return new WaitForTimeOrStatePause(this, dataFieldCycle.HarvestedStageSeconds);
        //Start the Plowed state again
        currentState = StartCoroutine(PlowState(true));
    }


    /// <summary>
    /// With setup, only the crop state changes to Harvested and the time stamp stays, so Execute
    /// takes the unchanged-stamp branch and harvests the standing crop.
    /// </summary>
    private IEnumerator HarvestState(bool performCycleSetup)
    {
        farmField.fieldData.cycleStateType = FarmFieldCycleStatesTypes.Harvest;

        if (performCycleSetup)
        {
            farmField.fieldData.cycleCropState = FarmLandCropState.Harvested;
            QueueExecute();
        }

        UnityEngine.Debug.LogFormat("{0} has been Harvested", farmField.FieldNameKey);

        yield return new WaitForTimeOrStatePause(this, dataFieldCycle.HarvestedStageSeconds);
        // Starting the next stage from inside this one replaces currentState; this coroutine ends
        // right after.
        currentState = StartCoroutine(PlowState(true));
    }

    /// <summary>
    /// With setup, marks the soil plowed and not cultivated and sets the crop state to None.
    /// Execute then plows and, with an unchanged stamp, clears the field if the last applied crop
    /// state was not None.
    /// </summary>
    private IEnumerator PlowState(bool performCycleSetup)
    {
        farmField.fieldData.cycleStateType = FarmFieldCycleStatesTypes.Plow;

        if (performCycleSetup)
        {
            farmField.fieldData.PercentagePlowed = 1;
            farmField.fieldData.PercentageCultivated = 0;

            farmField.fieldData.cycleSoilState = FarmLandSoilState.Plowed;
            farmField.fieldData.cycleCropState = FarmLandCropState.None;
            QueueExecute();
        }

        UnityEngine.Debug.LogFormat("{0} has been Plowed", farmField.FieldNameKey);

        yield return new WaitForTimeOrStatePause(this, dataFieldCycle.PlowedStageSeconds);
        currentState = StartCoroutine(CultivateState(true));
    }

    private IEnumerator CultivateState(bool performCycleSetup)
    {
        farmField.fieldData.cycleStateType = FarmFieldCycleStatesTypes.Cultivate;

        if (performCycleSetup)
        {
            farmField.fieldData.PercentagePlowed = 1;
            farmField.fieldData.PercentageCultivated = 1;

            farmField.fieldData.cycleSoilState = FarmLandSoilState.Cultivated;
            farmField.fieldData.cycleCropState = FarmLandCropState.None;
            // Picks a random crop for the coming growth stage. Random.Range with int bounds
            // excludes the upper bound, so with 8 crop data rows it returns 1 to 6, Wheat through
            // Grass, and GrassMowed and Hay are not picked.
            farmField.fieldData.cycleCropType = (FieldCropType)((byte)UnityEngine.Random.Range((int)(FieldCropType.Wheat), DataSheet.CropModel.data.Count - 1));

            QueueExecute();
        }

        UnityEngine.Debug.LogFormat("{0} has been Cultivated", farmField.FieldNameKey);

        yield return new WaitForTimeOrStatePause(this, dataFieldCycle.CultivatedStageSeconds);
        // Growth starts from Sown with setup, using the crop chosen above.
        currentState = StartCoroutine(GrowthState(farmField.fieldData.cycleCropType, FieldCropGrowthStage.Sown, true));
    }

    /// <summary>
    /// With setup and a stage other than None, clears the field, writes cultivated soil and a Sown
    /// crop, and backdates the time stamp so the crop starts at the requested stage. It then polls
    /// every frame, regardless of the pause flag, until the field reports Harvestable, waits the
    /// configured share of the harvestable time and starts HarvestState.
    /// </summary>
    private IEnumerator GrowthState(FieldCropType cropType, FieldCropGrowthStage cropGrowthStage, bool performCycleSetup)
    {
        int cropIndex = FieldCropTypeExtensions.GetFieldCropIndex(cropType);
        farmField.fieldData.cycleStateType = FarmFieldCycleStatesTypes.Growth;

        if (performCycleSetup && cropGrowthStage != FieldCropGrowthStage.None)
        {
            farmField.Clear();

            farmField.fieldData.PercentagePlowed = 1;
            farmField.fieldData.PercentageCultivated = 1;
            farmField.fieldData.cycleSoilState = FarmLandSoilState.Cultivated;

            farmField.fieldData.cycleCropType = cropType;
            farmField.fieldData.cycleCropState = FarmLandCropState.Sown;

            // Move the sowing time back by the whole hours the growth stage needs
            double FastForwardHours = 0;
            if (cropGrowthStage > FieldCropGrowthStage.None)
            {
                // Takes the crop data value for the stage before the requested one, divides it by
                // 3600 and rounds up to a whole number. Example: 5400 gives 1.5, rounded to 2, so
                // the stamp becomes localTime − 2.
                FastForwardHours = DataSheet.CropModel.GetStageById(cropIndex, (int)cropGrowthStage - 1) / 3600d;
                FastForwardHours = Math.Ceiling(FastForwardHours);
            }

            // This stamp differs from the snapshot, so the queued Execute takes the sow branch.
            farmField.fieldData.cycleCropTimeStamp = farmField.fieldData.localTime - FastForwardHours;

            QueueExecute();
            UnityEngine.Debug.LogFormat("{0} has been Sown", farmField.FieldNameKey);
        }

        while (farmField.GetCycleCropGrowthStage() != FieldCropGrowthStage.Harvestable)
        {
            yield return null;
        }

        // Read from fieldData rather than the parameter, so a stage started without setup uses the
        // crop the field actually holds.
        cropIndex = FieldCropTypeExtensions.GetFieldCropIndex(farmField.fieldData.cycleCropType);
        float harvestableDuration = DataSheet.CropModel.GetHarvestableTime(cropIndex);
        // Example: a harvestable time of 100 becomes a wait of 80 with the 0.8 share.
        harvestableDuration *= harvestableDurationSwitchTimePrecentage;

        yield return new WaitForTimeOrStatePause(this, harvestableDuration);
        currentState = StartCoroutine(HarvestState(true));
    }

    /// <summary>
    /// Waits the given game time, holding while the cycle is paused unless told to ignore the pause.
    /// </summary>
    private class WaitForTimeOrStatePause : CustomYieldInstruction
    {
        private FarmFieldCycleStates farmFieldCycleStates;
        private float durationTime;
        private float countTime;
        private bool ignoreIsStatePaused;

        public WaitForTimeOrStatePause(FarmFieldCycleStates farmFieldCycleStates, float duration, bool ignoreIsStatePaused = false)
        {
            durationTime = duration;
            this.farmFieldCycleStates = farmFieldCycleStates;
            this.ignoreIsStatePaused = ignoreIsStatePaused;
        }

        public override bool keepWaiting
        {
            get { return WaitingUpdate(); }
        }

        /// <summary>
        /// Unity polls keepWaiting once per frame. Each poll adds TimeManager's game delta time
        /// only when the cycle is not paused (or the pause is ignored) and a TimeManager exists, so
        /// paused frames do not count. Reading the outer class's flag directly means a change to
        /// IsCyclePaused takes effect on the next poll. The wait ends on the first poll where the
        /// sum reaches the duration; a duration of 0 ends on the first counted frame.
        /// </summary>
        private bool WaitingUpdate()
        {
            if (farmFieldCycleStates.isCyclePaused && !ignoreIsStatePaused) return true;

            if (!SingleSceneSingleton<TimeManager>.Exists) return true;

            countTime += SingleSceneSingleton<TimeManager>.Instance.GameDeltaTime;

            if (countTime < durationTime) return true;

            return false;
        }
    }
}
