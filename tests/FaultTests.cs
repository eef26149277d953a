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

    private static T Manager<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    [Fact]
    public void MarketPricesTakeTheDifficultysDecreaseOnce()
    {
        Assert.True(Boot.Scene("GameScene", 600, () => TimeManager.Exists && SceneInitializer.AllCompleted));
        EconomyManager economy = EconomyManager.Instance;
        Assert.True(Boot.Frames(120, () => economy.tradingPosts.Count > 0));
        float decrease = PlaySettingsManager.Instance.CurrentDifficultyData.marketPriceDecrease;
        Assert.True(decrease > 0f);
        foreach (TradingPostInstance post in economy.tradingPosts)
        {
            foreach (ProductInstance product in post.productInstances)
            {
                DataProduct row = DataSheet.ProductModel.data.Find(p => p.identifier == product.data.identifier);
                Assert.Equal(Mathf.RoundToInt(row.maxLiterPrice * (1 - decrease)), product.data.maxLiterPrice);
            }
        }
    }

    [Fact]
    public void HoursSinceADateCountTheMilliseconds()
    {
        Assert.True(Boot.Scene("GameScene", 600, () => TimeManager.Exists && SceneInitializer.AllCompleted));
        TimeManager time = TimeManager.Instance;
        Assert.Equal(0.5 / 3600, time.GetHoursSinceDate(time.DateTime.AddMilliseconds(-500)), 6);
    }

    /// <summary>
    /// The standard popup view with its title text, under a popup view handler.
    /// </summary>
    private static TMPro.TextMeshProUGUI PopupTitle()
    {
        GameObject viewObject = new GameObject("Popup view");
        viewObject.SetActive(false);
        FENRIREX.TSPopupStandardView view = viewObject.AddComponent<FENRIREX.TSPopupStandardView>();
        TMPro.TextMeshProUGUI title = viewObject.AddComponent<TMPro.TextMeshProUGUI>();
        SceneBuilders.Set(view, "titleTXT", title);
        SceneBuilders.Set(Object.FindObjectOfType<FENRIREX.TSStandardPopupViewHandler>(), "view", view);
        return title;
    }

    [Fact]
    public void FailedDeleteShowsTheDeleteTitle()
    {
        string folder = Boot.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Assert.True(Boot.Frames(600, () => SaveGameDataManager.Exists && SceneInitializer.AllCompleted));
        TMPro.TextMeshProUGUI title = PopupTitle();
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "save1.farm"));
        bool? deleted = null;
        SaveGameDataManager.Instance.DeleteSaveData(1, ok => deleted = ok);
        Boot.Frames(2);
        Assert.False(deleted);
        Assert.Equal(TSLocalization.GetTranslation("file_delete_title"), title.text);
    }

    /// <summary>
    /// Jobs 3 and 7: the slot view, pushed on the menu's navigation, fills its slots on appearing,
    /// so a double press on an empty slot selects it and goes on to the difficulty view.
    /// </summary>
    [Fact]
    public void ChoosingASlotGoesOnToTheDifficulty()
    {
        Boot.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        GameObject infoObject = new GameObject("SaveFileInformationManager");
        infoObject.SetActive(false);
        SceneBuilders.Set(infoObject.AddComponent<SaveFileInformationManager>(), "sceneInitializer", infoObject.AddComponent<SceneInitializer>());
        infoObject.SetActive(true);
        Assert.True(Boot.Frames(600, () => SaveFileInformationManager.Exists && SceneInitializer.AllCompleted));
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();

        GameObject difficultyObject = new GameObject("Difficulty");
        difficultyObject.SetActive(false);
        SelectDifficultyViewController difficulty = difficultyObject.AddComponent<SelectDifficultyViewController>();
        GameObject slotObject = new GameObject("Slots");
        slotObject.SetActive(false);
        SelectGameSlotViewController slots = slotObject.AddComponent<SelectGameSlotViewController>();
        SceneBuilders.Set(slots, "selectDifficultyViewController", difficulty);
        SceneBuilders.Set(slots, "legend", slotObject.AddComponent<LegendButtonController>());
        GameObject[] buttons = { new GameObject("Slot 0"), new GameObject("Slot 1"), new GameObject("Slot 2") };
        SceneBuilders.Set(slots, "slotButtonObjects", buttons);
        SceneBuilders.Set(slots, "textSlotButtons", new SelectGameSlotViewController.TextListNode[0]);
        RootViewController root = new GameObject("Root").AddComponent<RootViewController>();
        SceneBuilders.Set(root, "defaultNextViewController", slots);
        GameObject navigationObject = new GameObject("Navigation");
        navigationObject.SetActive(false);
        SceneBuilders.Set(navigationObject.AddComponent<FENRIREX.TSNavigationController>(), "rootViewController", root);
        navigationObject.SetActive(true);
        root.PushNextViewController();
        Boot.Frames(30);

        slots.OnSaveSlotButtonPressed(2);
        slots.OnSaveSlotButtonPressed(2);
        Boot.Frames(30);
        Assert.Same(difficulty, slots.NavigationController.TopViewController);
    }
}
