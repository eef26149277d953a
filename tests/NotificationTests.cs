using System;
using System.Collections.Generic;
using System.Linq;
using FENRIREX;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Notifications, HUD values, key navigation and legend icons, and livestock bought and sold
/// through its view.
/// </summary>
public class NotificationTests
{
    private static bool GameScene()
    {
        return Boot.Scene("GameScene", 600, () => SceneInitializer.AllCompleted && NotificationsManager.Exists && PlayerGroupManager.PlayerGroup != null);
    }

    private static void Run(string line)
    {
        Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute(line));
    }

    /// <summary>
    /// Five notifications show at once in the HUD, the sixth waits; when the first five time out
    /// they leave it and the sixth shows, and one without a time-out stays until hidden.
    /// </summary>
    [Fact]
    public void SixthNotificationWaitsUntilTheFirstTimeOut()
    {
        Assert.True(GameScene());
        Transform views = UnityEngine.Object.FindObjectOfType<HUDNotificationViewHandler>().transform.Find("NotificationContainer");
        List<Guid> shown = new List<Guid>(), hidden = new List<Guid>();
        Action<NotificationInstanceData> onShow = n => shown.Add(n.InstanceID);
        Action<Guid> onHide = hidden.Add;
        NotificationsManager.OnShowNotificationEvent += onShow;
        NotificationsManager.OnHideNotificationEvent += onHide;
        try
        {
            Guid[] ids = Enumerable.Range(0, 6).Select(i => NotificationsManager.ShowNotification(new NotificationData { titleKey = "t" + i, timeoutAutomaticallyAfterSeconds = i < 5 ? 1f : 0f })).ToArray();
            Assert.Equal(ids.Take(5), shown);
            Assert.Equal("t0", views.GetChild(0).Find("textTitle").GetComponent<TextMeshProUGUI>().text);
            Boot.Frames(50);
            Assert.Empty(hidden);
            Boot.Frames(30);
            Assert.Equal(ids, shown);
            Assert.Equal(ids.Take(5).OrderBy(i => i), hidden.OrderBy(i => i));
            Assert.Equal(1, views.childCount);
            Boot.Frames(120);
            Assert.True(NotificationsManager.HideNotification(ids[5]));
            Assert.False(NotificationsManager.HideNotification(ids[5]));
        }
        finally
        {
            NotificationsManager.OnShowNotificationEvent -= onShow;
            NotificationsManager.OnHideNotificationEvent -= onHide;
        }
    }

    /// <summary>
    /// The storage-full notice shows at most once per its down time.
    /// </summary>
    [Fact]
    public void CargoFullNoticeWaitsItsDownTime()
    {
        Assert.True(GameScene());
        int frames = (int)(DataSheet.SettingsModel.GetById("notification_nostorage_downtime").GetFloatValue() * 60f) + 2;
        Boot.Frames(frames);
        int shown = 0;
        Action<NotificationInstanceData> onShow = n => shown++;
        NotificationsManager.OnShowNotificationEvent += onShow;
        NotificationsManager.AttemptShowCargoFullNotification();
        NotificationsManager.AttemptShowCargoFullNotification();
        Assert.Equal(1, shown);
        Boot.Frames(frames);
        NotificationsManager.AttemptShowCargoFullNotification();
        NotificationsManager.OnShowNotificationEvent -= onShow;
        Assert.Equal(2, shown);
    }

    /// <summary>
    /// The HUD's player info shows the economy's money and the clock's time as they change.
    /// </summary>
    [Fact]
    public void HudShowsMoneyAndTimeAsTheyChange()
    {
        Assert.True(GameScene());
        Transform info = UnityEngine.Object.FindObjectOfType<HUDPlayerInfoView>().transform;
        TextMeshProUGUI time = info.Find("textGameTime").GetComponent<TextMeshProUGUI>(), money = info.Find("textPlayerCurrency").GetComponent<TextMeshProUGUI>();
        Run("AddMoney 5000");
        Run("Time_SkipHours 5");
        Boot.Frames(2);
        Assert.Equal(UnitsUtil.CurrencyToString(PlayerEconomyManager.Instance.data.GetMoneyAmount()), money.text);
        Assert.Equal(TimeUtil.FormatTime(TimeManager.Instance.DateTime), time.text);
    }

    /// <summary>
    /// A panel's starting element takes the selection when shown.
    /// </summary>
    [Fact]
    public void PanelsStartingElementTakesTheSelection()
    {
        Assert.True(Boot.Scene("MainMenu", 300, () => SceneInitializer.AllCompleted));
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        SceneBuilders.Set(panel.AddComponent<TSKeyNavigation>(), "startsSelected", true);
        panel.SetActive(true);
        Assert.Same(panel, EventSystem.current.currentSelectedGameObject);
    }

    /// <summary>
    /// Livestock: at the livestock shop the cows' item opens the buy view, which pays for the picked
    /// animals into the player's pen, asks the options to save and closes; the livestock tab's sell
    /// opens it to sell them back at the pen's health price.
    /// </summary>
    [Fact]
    public void LivestockViewBuysAndSellsAnimals()
    {
        Level.Game();
        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Player_1");
        PenData cows = FarmGroupsManager.Instance.GetFarmGroup("Farm_1").GetPenData("Pen_Cows");
        IngameOptionsNavigationController options = InGameGUIManager.Instance.GetIngameOptionsNavigationController();
        int money = PlayerEconomyManager.Instance.data.GetMoneyAmount();
        int buyPrice = DataSheet.LivestockModel.GetBuyPriceForAnimal("LS_Cow", DataSheet.LivestockModel.GetById("LS_Cow").initialHealth);

        ViewTests.Shop("Livestock");
        Boot.Press("UISubmit");
        ViewTests.Top<ShopCategoryItemsViewController>().GetComponentInChildren<ShopCategoryItemsGridViewHandler>().SelectCell(1, true);
        Boot.Press("UISubmit");
        PurchaseLivestockAmountPicker picker = ViewTests.Top<LivestockBuySellViewController>().GetComponentInChildren<PurchaseLivestockAmountPicker>();
        picker.CurrentValue = 3;
        Boot.Press("UISubmit");
        Assert.Equal(3, cows.CurrentAnimalCount);
        Assert.Equal(money - 3 * buyPrice, PlayerEconomyManager.Instance.data.GetMoneyAmount());
        Assert.True(options.shouldSaveOnHide);
        ViewTests.Top<ShopCategoryItemsViewController>();

        // Hiding the options saves the game, under a popup until it is written.
        Boot.Press("UIOptions");
        Assert.True(Boot.Until(() => !options.gameObject.activeSelf && !TSPopup.IsShowingPopup()));
        ViewTests.OptionsTab<LivestockViewController>("menu_button_livestock").GetComponentInChildren<LivestockViewHandler>().SelectCell(1, true);
        Boot.Press("UISubmit");
        ViewTests.Top<LivestockBuySellViewController>();
        int sellPrice = DataSheet.LivestockModel.GetSellPriceForAnimal("LS_Cow", cows.HealthPercentage);
        picker.CurrentValue = 2;
        Boot.Press("UISubmit");
        Assert.Equal(1, cows.CurrentAnimalCount);
        Assert.Equal(money - 3 * buyPrice + 2 * sellPrice, PlayerEconomyManager.Instance.data.GetMoneyAmount());
        Assert.Contains(PlayerEconomyManager.Instance.data.transactions, t => t.type == PlayerTransactionType.SoldLivestock);
    }
}
