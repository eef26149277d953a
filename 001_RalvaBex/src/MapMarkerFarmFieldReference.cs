/*
 * Links a map marker to a FarmField; GetFarmFieldIndexNumber returns that field's index, or 0 when
 * none is assigned.
 */
using UnityEngine;

public class MapMarkerFarmFieldReference : MonoBehaviour
{
    public FarmField farmField;

    public int GetFarmFieldIndexNumber()
    {
        if (farmField != null)
        {
            return farmField.fieldIndex;
        }
        return 0;
    }
}
