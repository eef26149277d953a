using UnityEngine;

/// <summary>
/// Farm owner data.
/// </summary>
[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataFarmOwners", fileName = "New DataFarmOwners")]
public class DataFarmOwners : BaseDataSheetHandle
{
    /// <summary>
    /// Gets or sets the key for the owners name.
    /// </summary>
    public string nameKey;

    /// <summary>
    /// Gets or sets the starting job reputation towards that farm owner.
    /// </summary>
    public float startingReputation;

    /// <summary>
    /// Gets or sets the job complete comment keys.
    /// </summary>
    /// <remarks>
    /// It contains several [comment1] [comment2] [comment3].
    /// </remarks>
    public string jobCompleteCommentKeys;

    /// <summary>
    /// Gets or sets the job failed comment keys.
    /// </summary>
    /// <remarks>
    /// It contains several [comment1] [comment2] [comment3].
    /// </remarks>
    public string jobFailedCommentKeys;
}
