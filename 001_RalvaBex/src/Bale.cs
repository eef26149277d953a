using UnityEngine;

/// <summary>
/// A hay bale (the mo_haybale moveable object). Driven into a trailer's zone, it goes into the
/// trailer's storage as hay and disappears, if the trailer has room for it.
/// </summary>
[RequireComponent(typeof(MoveableObject))]
public class Bale : MonoBehaviour
{
    /// <summary>
    /// Liters of hay in one bale; the trailer zone makes a bale from the same amount.
    /// </summary>
    public const double HAY_LITERS = 3000;

    public Rigidbody rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    public void DropHaybaleOnTrailer(TrailerInteractableZone trailerZone)
    {
        VehicleAttachment attachment = trailerZone.ConnectedData as VehicleAttachment;
        if (attachment == null || attachment.playerAttachmentData.storage.GetStorageLitersRemaining() < HAY_LITERS)
        {
            return;
        }
        attachment.playerAttachmentData.storage.AddStorageLiter(FarmStorageType.Hay, HAY_LITERS);
        SingleSceneSingleton<MoveableObjectManager>.Instance.DestroyMoveableObject(GetComponent<MoveableObject>());
    }
}
