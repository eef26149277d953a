/*
 * Holds a single usage value for one land operation row.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataLandOperation", fileName = "New DataLandOperation")]
public class DataLandOperation : BaseDataSheetHandle
{
    public float usage;
}
