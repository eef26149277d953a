/*
 * Holds one crop's data-sheet row. When import completes, the row's index becomes its
 * FieldCropType, and the four numbered stage columns are packed into arrays indexed by stage 0 to
 * 3.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataCrop", fileName = "New DataCrop")]
public class DataCrop : BaseDataSheetHandle
{
    public int index;
    public float spread;
    public float density;
    public float per_sqr_meter;
    public int stage_0;
    public float stage_0_height;
    public float stage_0_width;
    public float stage_0_wind;
    public int stage_1;
    public float stage_1_height;
    public float stage_1_width;
    public float stage_1_wind;
    public int stage_2;
    public float stage_2_height;
    public float stage_2_width;
    public float stage_2_wind;
    public int stage_3;
    public float stage_3_height;
    public float stage_3_width;
    public float stage_3_wind;
    public string produce_0_type;
    public float produce_0_yield;
    public double produce_0_liters_per_crop;
    public string produce_1_type;
    public float produce_1_yield;
    public double produce_1_liters_per_crop;
    public float consumption_plowedness;
    public float consumption_cultivatedness;
    public float consumption_noninfestedness;
    public float consumption_wateredness;
    public float consumption_nutratedness;

    public int[] stages;
    public float[] heights;
    public float[] widths;

    public FieldCropType crop_type;

    public override void OnDatasheetImportComplete()
    {
        // The index is narrowed to a byte before the enum cast, so index 3 gives the FieldCropType
        // whose underlying value is 3.
        crop_type = (FieldCropType)(byte)index;

        base.OnDatasheetImportComplete();

        // Array slot i holds the stage_i value, so stages[2] equals stage_2 and heights[2] equals
        // stage_2_height.
        stages = new int[] { stage_0, stage_1, stage_2, stage_3 };
        heights = new float[] { stage_0_height, stage_1_height, stage_2_height, stage_3_height };
        widths = new float[] { stage_0_width, stage_1_width, stage_2_width, stage_3_width };
    }
}
