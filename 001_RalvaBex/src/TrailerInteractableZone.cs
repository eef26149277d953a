/*
 * Handles hay bales at a trailer attachment's trigger zone. Each frame, bales inside the trigger
 * are handed to their DropHaybaleOnTrailer. Spears inside the trigger are tracked for bale
 * spawning. When the attachment holds at least unitSize of storageType and no tracked spear
 * carries a bale, a prompt is shown. The GMInteract button then removes unitSize from storage and
 * spawns a hay bale on the first spear. The spawned bale is remembered so the trigger does not
 * queue it for storage until it has left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class TrailerInteractableZone : InteractableZone
{
    private Rewired.Player playerInput;

    private VehicleAttachment attachmentObject;
    /// <summary>
    /// Amount removed from storage per bale, in the units of GetStorageLiter. It stays 0 until
    /// Start finishes, which keeps Update idle.
    /// </summary>
    private double unitSize;

    /// <summary>
    /// The bale most recently spawned here; OnTriggerEnter ignores it until it exits the trigger.
    /// </summary>
    private Bale lastReceivedBale;

    [SerializeField]
    private FarmStorageType storageType = FarmStorageType.Hay;

    private List<Spear> inrangeSpears = new List<Spear>();
    private List<Bale> inRangeBales = new List<Bale>();

    /// <summary>
    /// Id of the prompt notification; Guid.Empty means no prompt is shown.
    /// </summary>
    private System.Guid placementGUID = System.Guid.Empty;
    private NotificationData balePopNotificationData = new NotificationData
    {
        inputKey = "GMInteract",
        inputIconKey = RFSInput.ActiontoIconTable["GMInteract"],
        timeoutAutomaticallyAfterSeconds = 0

    };
    private double attachmentStorageLitersRemaining
    {
        get
        {
            if (attachmentObject != null)
            {
                return attachmentObject.playerAttachmentData.storage.GetStorageLitersRemaining();
            }
            return 0;
        }
    }
    /// <summary>
    /// Counts only storage of storageType, or 0 without an attachment.
    /// </summary>
    private double attachmentStorageLitersInUse
    {
        get
        {
            if (attachmentObject != null)
            {
                return attachmentObject.playerAttachmentData.storage.GetStorageLiter(storageType);
            }
            return 0;
        }
    }

    IEnumerator Start()
    {
        yield return SingleSceneSingleton<InGameGUIManager>.WaitForLoaded();
        yield return SingleSceneSingleton<NotificationsManager>.WaitForLoaded();
        yield return SingleSceneSingleton<MoveableObjectManager>.WaitForLoaded();

        unitSize = 3000;

        // Without a VehicleAttachment the storage properties return 0, so no bale is ever offered.
        attachmentObject = ConnectedData as VehicleAttachment;
        if (attachmentObject == null)
        {
            Debug.LogWarning("DropHaybaleOnTrailer: interactableZone doesn't have VehicleAttachment as attached data!");
            yield break;
        }

    }

    private void Update()
    {
        playerInput = TSInput.TSInputManager.Instance.GetPrimaryPlayer();
        if (unitSize == 0) return;
        if (playerInput == null) return;
        if (!SingleSceneSingleton<MoveableObjectManager>.Exists) return;



        if (attachmentStorageLitersInUse >= unitSize && GetSpearedBales().Count == 0 && inrangeSpears.Count > 0)
        {

            // Shown once and kept until the condition lapses; the else branch then hides it.
            if (placementGUID == System.Guid.Empty)
            {
                Debug.Log("Display balepop message");
                placementGUID = NotificationsManager.ShowNotification(balePopNotificationData);
            }
            if (playerInput.GetButtonDown("GMInteract"))
            {
                attachmentObject.playerAttachmentData.storage.TryRemoveStorageLiter(storageType, unitSize);

                // Only inrangeSpears[0] supplies the placement position and rotation.
                lastReceivedBale = MoveableObjectManager.CreateMoveableObject("mo_haybale", inrangeSpears[0].balePlacementPoint.position, inrangeSpears[0].balePlacementPoint.rotation)
                    .GetComponent<Bale>();
            }
        }
        else if (placementGUID != System.Guid.Empty)
        {
            Debug.Log("Hide baleplacement message");
            NotificationsManager.HideNotification(placementGUID);
            placementGUID = System.Guid.Empty;
        }


        StoreInRangeBales();
    }

    private void StoreInRangeBales()
    {
        for (int i = 0; i < inRangeBales.Count; i++)
        {
            inRangeBales[i].DropHaybaleOnTrailer(this);
            // Decrementing i after each removal keeps the next bale at the same index, so the list
            // is drained in order every frame.
            inRangeBales.RemoveAt(i--);
        }
    }

    private MoveableObjectManager MoveableObjectManager
    {
        get { return SingleSceneSingleton<MoveableObjectManager>.Instance; }
    }

    private List<Bale> GetSpearedBales()
    {
        List<Bale> bales = new List<Bale>();
        for (int i = 0; i < inrangeSpears.Count; i++)
        {
            if (inrangeSpears[i].spearedBale != null)
            {
                bales.Add(inrangeSpears[i].spearedBale);
            }
        }
        return bales;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Spear is checked first, so a collider carrying both components counts only as a spear.
        Spear spear = other.GetComponent<Spear>();
        if (spear != null)
        {
            inrangeSpears.Add(spear);
            return;
        }

        Bale bale = other.GetComponent<Bale>();
        if (bale != null)
        {
            if (bale != lastReceivedBale)
            {
                inRangeBales.Add(bale);
            }
            return;
        }

    }

    private void OnTriggerExit(Collider other)
    {
        Spear spear = other.GetComponent<Spear>();
        if (spear != null)
        {
            inrangeSpears.Remove(spear);
            return;
        }

        Bale bale = other.GetComponent<Bale>();
        if (bale != null)
        {
            inRangeBales.Remove(bale);
            if (bale == lastReceivedBale)
            {
                lastReceivedBale = null;
            }
            return;
        }
    }
}
