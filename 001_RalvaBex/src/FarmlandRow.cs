using System;

/// <summary>
/// One row of FarmlandManager's grid of terrain tiles, ordered along x.
/// </summary>
[Serializable]
public class FarmlandRow
{
    public Farmland[] Tiles;
}
