using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The slips of faults.md A1 and the unjoined parts, each through the game's own classes.
/// </summary>
public class FaultTests
{
    [Fact]
    public void SavedPlayerDataIsReadOnTheNextStart()
    {
        Boot.Reset();
        DataManager first = new GameObject("DataManager").AddComponent<DataManager>();
        DataManager.PlayerData.musicVolume = 0.25f;
        bool saved = false;
        first.SavePlayerData(ok => saved = ok);
        Object.Destroy(first.gameObject);
        Boot.Frames(1);
        new GameObject("DataManager").AddComponent<DataManager>();
        Assert.True(saved);
        Assert.Equal(0.25f, DataManager.PlayerData.musicVolume);
    }

    [Fact]
    public void VideoSettingsRoundTripKeepsVsync()
    {
        QualityConfiguration written = new QualityConfiguration { vSyncCount = QualityConfiguration.VSyncOption.EveryVBlank, lodBias = 1f };
        QualityConfiguration read = new QualityConfiguration();
        foreach (GameSettingObject setting in written.ToGameSettingObjects())
        {
            read.TryApplySetting(setting.identifier, setting.currentValue);
        }
        Assert.Equal(QualityConfiguration.VSyncOption.EveryVBlank, read.vSyncCount);
    }

    [Fact]
    public void ColliderInsideTestsUseHalfExtentsAndTheSphereCenter()
    {
        Boot.Reset();
        BoxCollider box = new GameObject("Box").AddComponent<BoxCollider>();
        box.size = new Vector3(2f, 2f, 2f);
        Assert.True(box.CheckInside(new Vector3(0.9f, 0f, 0f)));
        Assert.False(box.CheckInside(new Vector3(1.5f, 0f, 0f)));
        SphereCollider sphere = new GameObject("Sphere").AddComponent<SphereCollider>();
        sphere.center = new Vector3(5f, 0f, 0f);
        Assert.True(sphere.CheckInside(new Vector3(5f, 0f, 0f)));
        Assert.False(sphere.CheckInside(Vector3.zero));
    }
}
