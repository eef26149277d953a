// Stand-in for the game scene's HUD (its views, control wheel, job step and warning) and storage indicator.
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilders
{
    /// <summary>
    /// The HUD's views in the lists that show them (always, or only in a vehicle: the dashboard with
    /// its meters and the storage indicator), its control wheel, job step and job warning.
    /// </summary>
    private static void Hud(InGameGUIManager gui, HUDViewController hud)
    {
        Add<CursorHandler>();
        HUDPlayerInfoView info = Widgets(Hidden<HUDPlayerInfoView>(hud));
        Widgets(Child<WeatherIconView>(info));
        HUDNotificationViewHandler notifications = Widgets(Hidden<HUDNotificationViewHandler>(hud));
        Set(notifications, "buttonNotificationPrefab", Notification(true));
        Set(notifications, "messageNotificationPrefab", Notification(false));
        HUDFieldStateView field = Hidden<HUDFieldStateView>(hud);
        GameObject plots = Child<Transform>(field, "Container").gameObject;
        List<HUDFieldStateView.FieldObject> fieldObjects = new List<HUDFieldStateView.FieldObject>();
        foreach (string attribute in new[] { "soil_nutrition", "soil_moisture", "cultivation", "ploughing", "infested" })
        {
            Image bar = Child<Image>(plots.transform, attribute);
            fieldObjects.Add(new HUDFieldStateView.FieldObject { attributeIdentifier = attribute, gameObject = bar.gameObject, progressBar = bar });
        }
        Set(Set(field, "containerObj", plots), "fieldObjects", fieldObjects);
        Set(hud, "alwaysHUDViews", new List<HUDViewBase> { info, notifications, field, hud.alertView });
        HUDDashboardView dashboard = Hidden<HUDDashboardView>(hud);
        Set(hud, "vehicleOnlyHUDViews", new List<HUDViewBase> { dashboard, Meter(dashboard, HUDMeterView.MeterType.Speed), Meter(dashboard, HUDMeterView.MeterType.Fuel) });
        AttachmentStorageIndicatorContainer storage = Set(Child<AttachmentStorageIndicatorContainer>(dashboard, "Storage"), "indicatorCap", 3);
        Set(storage, "totalStorageIndicator", Widgets(Child<TotalStorageIndicator>(storage, "Total")));
        Set(gui, "storageContainer", Set(storage, "storageIndicatorPrefab", Widgets(Prefab<AttachmentStorageIndicator>())));

        HUDControlWheelView wheel = Widgets(Child<HUDControlWheelView>(hud, "ControlWheel"));
        Set(hud, "controlWheel", Set(wheel, "legend", Legend(wheel)));
        wheel.wheelItems = new HUDControlWheelItem[12];
        for (int i = 0; i < wheel.wheelItems.Length; i++)
        {
            HUDControlWheelItem item = wheel.wheelItems[i] = Widgets(Child<HUDControlWheelItem>(wheel, "Item " + i));
            Set(item, "objectsToggleOn", new[] { Child<Transform>(item, "On").gameObject });
            Set(item, "objectsToggleOff", new[] { Child<Transform>(item, "Off").gameObject });
            Set(Set(item, "imagesActionIcon", new[] { Child<Image>(item, "Icon") }), "hoverEffectTrigger", item.gameObject.AddComponent<TSEffectGroupsTrigger>());
        }
        HUDJobStepView jobStep = Child<HUDJobStepView>(hud);
        NotificationJobStepView step = Widgets(Hidden<NotificationJobStepView>(jobStep));
        Set(jobStep, "notificationJobStepView", Set(Set(step, "hideWhenKeyboard", new List<string>()), "prefabLegendButton", Prefab<LegendButton>()));
        HUDJobWarningView warning = Child<HUDJobWarningView>(hud);
        Widgets(Set(warning, "messageContainer", Hidden<Transform>(warning, "Message").gameObject));
    }

    /// <summary>
    /// A child of parent, inactive until its code shows it.
    /// </summary>
    private static T Hidden<T>(Component parent, string name = null) where T : Component
    {
        T child = Child<T>(parent, name);
        child.gameObject.SetActive(false);
        return child;
    }

    /// <summary>
    /// A dashboard meter whose needle turns half a turn from empty to full.
    /// </summary>
    private static HUDMeterView Meter(HUDDashboardView dashboard, HUDMeterView.MeterType type)
    {
        HUDMeterView meter = Set(Child<HUDMeterView>(dashboard, type.ToString()), "meterType", type);
        return Widgets(Set(meter, "maxRotationPosition", -180f));
    }

    private static HUDNotificationView Notification(bool button)
    {
        HUDNotificationView view = Widgets(Prefab<HUDNotificationView>(button ? "ButtonNotification" : "MessageNotification"));
        view.IsButtonView = button;
        return Set(view, "legendButton", Child<LegendButton>(view));
    }
}
