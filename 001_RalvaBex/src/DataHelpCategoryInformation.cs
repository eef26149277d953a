/*
 * Holds one help-category row. The description keys are kept as a single comma-separated string
 * and split on demand.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataHelpCategoryInformation", fileName = "New DataHelpCategoryInformation")]
public class DataHelpCategoryInformation : BaseDataSheetHandle
{
    public string categoryKey;
    public string titleKey;
    [SerializeField]
    private string descriptionKey;
    public int categoryIndex;

    public string[] descriptionKeys
    {
        get
        {
            // Each access builds a new array. "a , b" splits into "a" and "b" once the spaces on
            // both sides are trimmed.
            string[] keys = descriptionKey.Split(',');

            for (int i = 0; i < keys.GetLength(0); i++)
            {
                keys[i] = keys[i].TrimStart(' ').TrimEnd(' ');
            }

            return keys;
        }
    }
}
