using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Real Farm Sim/DataLandProperty", fileName = "New DataLandProperty")]
public class DataLandProperty : BaseDataSheetHandle
{
    /// <summary>
    /// The influences of the landProperty.
    /// </summary>
    public Influence[] Influences;

    /// <summary>
    /// Gets or sets the decay of one hour.
    /// </summary>
    /// <remarks>
    /// When probability of an event with a decay timer is determined, this
    /// value will effect that value, by decreasing it.
    /// </remarks>
    public float decay_over_time;

    /// <summary>
    /// Gets or sets the influence_range_0.
    /// </summary>
    /// <remarks>
    /// The influence range is then linked to an influence multiplier, to
    /// weigh the "influence" of the landProperty further away.
    /// For example: There could be the landProperty: infestationLevel
    /// with an influence_range_0 of 10, and an influence_multiplier_0 of
    /// 0.1, it means that when some land effects the infestationLevel, there
    /// will be much less effect given if you are standing 10 units away,
    /// than if you where standing 0 units away.
    /// </remarks>
    public float influence_range_0;

    /// <summary>
    /// Gets or sets the influence_multiplier.
    /// </summary>
    public float influence_multiplier_0;

    /// <summary>
    /// Gets or sets the influence_range_1.
    /// </summary>
    public float influence_range_1;

    /// <summary>
    /// Gets or sets the influence_multiplier.
    /// </summary>
    public float influence_multiplier_1;

    /// <summary>
    /// Gets or sets the influence_range_2.
    /// </summary>
    public float influence_range_2;

    /// <summary>
    /// Gets or sets the influence_multiplier.
    /// </summary>
    public float influence_multiplier_2;

    /// <summary>
    /// The three range and multiplier pairs are packed in order, so array index equals the column
    /// suffix.
    /// </summary>
    public override void OnDatasheetImportComplete()
    {
        base.OnDatasheetImportComplete();

        Influences = new Influence[] {
            new Influence(influence_range_0, influence_multiplier_0),
            new Influence(influence_range_1, influence_multiplier_1),
            new Influence(influence_range_2, influence_multiplier_2),
        };
    }

    /// <summary>
    /// A struct containing influence range and multiplier.
    /// </summary>
    [System.Serializable]
    public struct Influence
    {
        public float Range;
        public float Multiplier;

        public Influence(float range, float multiplier)
        {
            Range = range;
            Multiplier = multiplier;
        }
    }
}
