/*
 * Holds grass size data for four variants. When import completes, the per-variant widths and
 * heights are packed into Vector4 fields.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataGrass", fileName = "New DataGrass")]
public class DataGrass : BaseDataSheetHandle
{
    public float variant0_width;
    public float variant0_height;
    public float variant1_width;
    public float variant1_height;
    public float variant2_width;
    public float variant2_height;
    public float variant3_width;
    public float variant3_height;

    public Vector4 heights;
    public Vector4 widths;

    public override void OnDatasheetImportComplete()
    {
        // Component x holds variant 0, y variant 1, z variant 2 and w variant 3.
        heights = new Vector4(variant0_height, variant1_height, variant2_height, variant3_height);
        widths = new Vector4(variant0_width, variant1_width, variant2_width, variant3_width);
    }
}
