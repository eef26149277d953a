using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Opencoding.CommandHandlerSystem;

/// <summary>
/// Contains all logic regarding the separate notifications that are shown as part of <see cref="InGameGUIController"/>. 
/// </summary>
public class NotificationsManager : SingleSceneSingleton<NotificationsManager>
{
    static float showCargoFullDelay;
    static float showCargoFullDelayRemaining;
    static NotificationData showCargoNotificationData;

    static float showCargoContainsOtherStorageFullDelay;
    static float showCargoContainsOtherStorageFullDelayRemaining;
    static NotificationData showCargoContainsOtherStorageNotificationData;

    /// <summary>
    /// Invoked when a notification is shown
    /// </summary>
    public static Action<NotificationInstanceData> OnShowNotificationEvent;

    /// <summary>
    /// Invoked when a notification is hidden
    /// </summary>
    public static Action<Guid> OnHideNotificationEvent;

    /// <summary>
    /// Invoked when all notifications are cleared
    /// </summary>
    public static Action OnClearNotificationsEvent;

    LinkedList<NotificationInstanceData> queuedNotifications = new LinkedList<NotificationInstanceData>();
    List<NotificationInstanceData> activeNotifications = new List<NotificationInstanceData>();

    #region MonoBehaviour Functions
    /// <inheritdoc cref="InGameGUIController.Awake" />
    protected override void Awake()
    {
        showCargoFullDelay = DataSheet.SettingsModel.GetById("notification_nostorage_downtime").GetFloatValue();
        showCargoNotificationData = new NotificationData
        {
            timeoutAutomaticallyAfterSeconds = DataSheet.SettingsModel.GetById("notification_nostorage_displaytime").GetFloatValue(),
            titleKey = "notification_storagefull_title",
            messageKey = "notification_storagefull_description"
        };

        showCargoContainsOtherStorageFullDelay = DataSheet.SettingsModel.GetById("notification_storage_contains_other_downtime").GetFloatValue();
        showCargoContainsOtherStorageNotificationData = new NotificationData
        {
            timeoutAutomaticallyAfterSeconds = DataSheet.SettingsModel.GetById("notification_storage_contains_other_displaytime").GetFloatValue(),
            titleKey = "notification_storage_contains_other_title",
            messageKey = "notification_storage_contains_other_description"
        };

        CommandHandlers.RegisterCommandHandlers(typeof(NotificationsManager));
        base.SetInstance(this);
    }

    /// <inheritdoc cref="MonoBehaviour.OnDestroy" />
    protected override void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(typeof(NotificationsManager));
        base.OnDestroy();
    }

    void Update()
    {
        showCargoFullDelayRemaining -= Time.unscaledDeltaTime;
        showCargoContainsOtherStorageFullDelayRemaining -= Time.unscaledDeltaTime;

        for (int i = 0; i < activeNotifications.Count; i++)
        {
            float timeout = activeNotifications[i].Data.timeoutAutomaticallyAfterSeconds;
            if (timeout == 0)
            {
                continue;
            }

            if (Time.unscaledTime > activeNotifications[i].ActiveTimestamp + timeout)
            {
                HideNotification(activeNotifications[i].InstanceID);
            }
        }
    }
    #endregion
    #region Custom Functions

    public static void AttemptShowCargoFullNotification()
    {
        if (showCargoFullDelayRemaining <= 0)
        {
            showCargoFullDelayRemaining = showCargoFullDelay;
            ShowNotification(showCargoNotificationData);
        }
    }

    public static void AttemptShowCargoContainsOtherStorageNotification()
    {
        if (showCargoContainsOtherStorageFullDelayRemaining <= 0)
        {
            showCargoContainsOtherStorageFullDelayRemaining = showCargoContainsOtherStorageFullDelay;
            ShowNotification(showCargoContainsOtherStorageNotificationData);
        }
    }

    /// <summary>
    /// Shows a notification to the player.
    /// </summary>
    /// <param name="data"></param>
    /// <returns>A unique ID used to interact with the specific instance.</returns>
    private Guid ShowNotificationInternal(NotificationData data)
    {
        var id = Guid.NewGuid();
        var instance = new NotificationInstanceData(id, data);

        this.queuedNotifications.AddLast(instance);
        this.CheckNewNotifications();

        return id;
    }

    private bool HideNotificationInternal(Guid instanceID)
    {
        bool didHideNotification = false;

        int activeNotificationIndex = this.activeNotifications.FindIndex(n => n.InstanceID == instanceID);
        if (activeNotificationIndex != -1)
        {
            this.activeNotifications.RemoveAt(activeNotificationIndex);
            didHideNotification = true;
        }
        else
        {
            var node = this.queuedNotifications.First;
            while (node != null)
            {
                if (node.Value.InstanceID == instanceID)
                {
                    break;
                }
                node = node.Next;
            }

            if (node != null)
            {
                this.queuedNotifications.Remove(node);
                didHideNotification = true;
            }
        }

        if (didHideNotification)
        {
            OnHideNotificationEvent?.Invoke(instanceID);
            this.CheckNewNotifications();

            return true;
        }

        return false;
    }

    private void ClearNotificationsInternal()
    {
        this.queuedNotifications.Clear();
        this.activeNotifications.Clear();

        OnClearNotificationsEvent?.Invoke();
    }

    void CheckNewNotifications()
    {
        bool shouldCheckNewNotifications = this.activeNotifications.Count < 5;
        while (shouldCheckNewNotifications && this.queuedNotifications.First != null)
        {
            var instance = this.queuedNotifications.First.Value;
            instance.SetTimestamp(Time.unscaledTime);
            this.activeNotifications.Add(instance);
            
            OnShowNotificationEvent?.Invoke(instance);
            
            this.queuedNotifications.RemoveFirst();
            shouldCheckNewNotifications = this.activeNotifications.Count < 5;
        }
    }
    #endregion

    #region Static Functions

    /// <summary>
    /// Shows a notification to the player.
    /// </summary>
    /// <param name="data"></param>
    /// <returns>A unique ID used to interact with the specific instance.</returns>
    public static Guid ShowNotification(NotificationData data)
    {
        if (SingleSceneSingleton<NotificationsManager>.Instance == null)
        {
            return Guid.Empty;
        }

        return SingleSceneSingleton<NotificationsManager>.Instance.ShowNotificationInternal(data);
    }

    /// <summary>
    /// Hides a notification instance.
    /// </summary>
    /// <param name="instanceID">The unique ID returned by <see cref="ShowNotification(NotificationData)"/></param>
    /// <returns>True if the notificatoin was found and deactivated, false if the instance could not be found.</returns>
    public static bool HideNotification(Guid instanceID)
    {
        if (SingleSceneSingleton<NotificationsManager>.Instance == null ||
            instanceID == Guid.Empty)
        {
            return false;
        }

        return SingleSceneSingleton<NotificationsManager>.Instance.HideNotificationInternal(instanceID);
    }

    /// <summary>
    /// Hides all active and queued notifications.
    /// </summary>
    public static void ClearNotifications()
    {
        if (SingleSceneSingleton<NotificationsManager>.Instance == null)
        {
            return;
        }

        SingleSceneSingleton<NotificationsManager>.Instance.ClearNotificationsInternal();
    }


#if UNITY_EDITOR || DEVDEBUG
    [CommandHandler(Name = "NotificationShow")]
    static void NotificationShowCheat(
        [Autocomplete(typeof(NotificationsManager), nameof(NotificationCheatAutocomplete))]
        string notification)
    {
        NotificationData data;
        switch (notification)
        {
        default:
            data = new NotificationData();
            break;

        case "TestNotificationSimple":
            data = new NotificationData
            {
                titleKey = "Simple",
                titleData = null,
                messageKey = "This is a simple message, without any data to format with.",
                messageData = null,
                inputKey = null,
                inputIconKey = null,
                timeoutAutomaticallyAfterSeconds = 10
            };
            break;

        case "TestNotificationFormat":
            data = new NotificationData
            {
                titleKey = "Format",
                titleData = null,
                messageKey = "This is a message with a format: {0} plus and {1} minus!",
                messageData = new string[] { "4000", "2000" },
                inputKey = null,
                inputIconKey = null,
                timeoutAutomaticallyAfterSeconds = 10
            };
            break;

        case "TestNotificationAction":
            data = new NotificationData
            {
                titleKey = "Action",
                titleData = null,
                messageKey = "This is a message with a visual action.",
                messageData = null,
                inputKey = "VehicleControlWheelVehicles",
                inputIconKey = RFSInput.ActiontoIconTable["VehicleControlWheelVehicles"],
                timeoutAutomaticallyAfterSeconds = 10
            };
            break;
        
        case "TestButtonAction":
            data = new NotificationData
            {
                titleKey = null,
                titleData = null,
                messageKey = null,
                messageData = null,
                inputKey = "GameFieldInformation",
                inputIconKey = RFSInput.ActiontoIconTable["GameFieldInformation"],
                timeoutAutomaticallyAfterSeconds = 10
            };
            break;
        }

        ShowNotification(data);
    }

    public static IEnumerable<string> NotificationCheatAutocomplete()
    {
        return new string[]
        {
            "TestNotificationSimple",
            "TestNotificationFormat",
            "TestNotificationAction",
            "TestButtonAction",

            "MarketSale",
            "Maintenance"
        };
    }
#endif
    #endregion
}

#region Notifications Data

public class NotificationInstanceData
{
    public NotificationInstanceData(Guid instanceID, NotificationData data)
    {
        this.InstanceID = instanceID;
        this.Data = data;
    }

    public Guid InstanceID { get; private set; }
    public NotificationData Data { get; private set; }
    public float ActiveTimestamp { get; private set; }

    public void SetTimestamp(float timestamp)
    {
        this.ActiveTimestamp = timestamp;
    }
}

/// <summary>
/// Describes the arguments that make up a single notification.
/// </summary>
public class NotificationData
{
    public string titleKey;
    public string[] titleData;

    public string messageKey;
    public string[] messageData;

    public string inputKey;
    public string inputIconKey;

    public bool showProgress;
    public bool showPrice;

    public float progressionPercentage;
    public int price;
    public Color colorPrice;

    public float timeoutAutomaticallyAfterSeconds;


    public string GetFormattedTitle()
    {
        if (this.titleData == null)
        {
            return TSLocalization.GetTranslation(this.titleKey);
        }
        else
        {
            return string.Format(TSLocalization.GetTranslation(this.titleKey), this.titleData);
        }
    }

    public string GetFormattedMessage()
    {
        if (this.messageData == null)
        {
            return TSLocalization.GetTranslation(this.messageKey);
        }
        else
        {
            return string.Format(TSLocalization.GetTranslation(this.messageKey), this.messageData);
        }
    }
}

#endregion
