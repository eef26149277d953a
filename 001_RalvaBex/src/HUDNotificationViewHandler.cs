/*
 * Creates and destroys notification views in response to NotificationsManager show and hide
 * events. Each view goes into activeViews, so a hide can find it by instance ID. Button views are
 * kept together at the top of the container by a running count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public sealed class HUDNotificationViewHandler : HUDViewBase
{
    [SerializeField] HUDNotificationView buttonNotificationPrefab = null;
    [SerializeField] HUDNotificationView messageNotificationPrefab = null;

    [Space]
    [SerializeField] private Transform NotificationContainer;

    private List<HUDNotificationView> activeViews = new List<HUDNotificationView>();

    /// <summary>
    /// Number of live button views, which is also the sibling index for the next one.
    /// </summary>
    int orderIndexButton = 0;

    //---------------------
    // ##### PUBLIC #####
    //---------------------

    void Awake()
    {
        NotificationsManager.OnShowNotificationEvent += OnShowNotification;
        NotificationsManager.OnHideNotificationEvent += OnHideNotification;
    }

    void OnDestroy()
    {
        NotificationsManager.OnShowNotificationEvent -= OnShowNotification;
        NotificationsManager.OnHideNotificationEvent -= OnHideNotification;
    }

    //---------------------
    // ##### PRIVATE #####
    //---------------------

    /**
     * Received data from show notification
     */
    void OnShowNotification(NotificationInstanceData notification)
    {
        // Data with neither a title nor a message key gets the button prefab.
        bool isButton = (string.IsNullOrEmpty(notification.Data.titleKey) && string.IsNullOrEmpty(notification.Data.messageKey));
        HUDNotificationView notificationItem;

        if (isButton)
        {
            notificationItem = Instantiate(buttonNotificationPrefab, NotificationContainer);
        }
        else
        {
            notificationItem = Instantiate(messageNotificationPrefab, NotificationContainer);
        }

        // Placement follows the instance's IsButtonView flag: with two button views at indices 0
        // and 1, the next goes to 2, ahead of all message views.
        if (notificationItem.IsButtonView)
        {
            notificationItem.transform.SetSiblingIndex(orderIndexButton);
            orderIndexButton++;
        }

        notificationItem.Set(notification);
        activeViews.Add(notificationItem);
    }

    void OnHideNotification(Guid instanceID)
    {
        int index = activeViews.FindIndex(n => n.InstanceID == instanceID);
        // Unknown IDs, such as a repeated hide, are ignored.
        if (index == -1) {
            return;
        }

        if (activeViews[index].IsButtonView) {
            orderIndexButton--;
        }

        Destroy(activeViews[index].gameObject);
        activeViews.RemoveAt(index);
    }
}
