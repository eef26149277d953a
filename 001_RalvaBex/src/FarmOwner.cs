using UnityEngine;

/// <summary>
/// A farm owner as the game shows it: a name (a localisation key, or the player's own name) over
/// the saved data, which reputation changes are written through to.
/// </summary>
public class FarmOwner
{
    private FarmOwnerData data;

    public FarmOwner(string farmerNameKey, FarmOwnerData data)
    {
        FarmerNameKey = farmerNameKey;
        this.data = data;
    }

    public string FarmerNameKey { get; private set; }

    public string Identifier { get { return data.identifier; } }

    public bool IsPlayer { get { return data.isPlayer; } }

    /// <summary>
    /// Owner icons are named by the owner id, as field icons are by the field id.
    /// </summary>
    public string IconFileName { get { return data.identifier; } }

    /// <summary>
    /// Normalized 0..1, shown as a fill bar.
    /// </summary>
    public float Reputation
    {
        get { return data.reputation; }
        set { data.reputation = Mathf.Clamp01(value); }
    }

    public string GetRandomJobCompleteCommentKey()
    {
        return GetRandomKey(DataSheet.FarmOwnersModel.GetJobCompleteCommentKeys(Identifier));
    }

    public string GetRandomJobFailedCommentKey()
    {
        return GetRandomKey(DataSheet.FarmOwnersModel.GetJobFailedCommentKeys(Identifier));
    }

    private static string GetRandomKey(string[] keys)
    {
        return keys.Length == 0 ? string.Empty : keys[Random.Range(0, keys.Length)];
    }
}
