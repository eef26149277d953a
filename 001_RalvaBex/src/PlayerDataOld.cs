using System;

/// <summary>
/// The legacy DataManager's player file: music and effects volumes from 0 to 1.
/// </summary>
[Serializable]
public class PlayerDataOld
{
    public float musicVolume = 1f;
    public float sfxVolume = 1f;
}
