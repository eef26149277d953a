using System;

/// <summary>
/// The saved part of a farm owner.
/// </summary>
[Serializable]
public class FarmOwnerData
{
    public string identifier;
    public float reputation;
    public bool isPlayer;
}
