/*
 * Holds one animal pen's storage limits and animal cap, and resolves its AnimalType when import
 * completes.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataPen", fileName = "New DataPen")]
public class DataPen : BaseDataSheetHandle
{
    public AnimalType Type;
    private string animalType;
    public float maxStorageWater;
    public float maxStorageFood;
    public float maxStorageManure;
    public float maxStorageSlurry;
    public int maxAnimals;

    public override void OnDatasheetImportComplete()
    {
        // Enum.Parse throws if animalType names no AnimalType member.
        Type = (AnimalType)System.Enum.Parse(typeof(AnimalType), animalType);
    }
}
