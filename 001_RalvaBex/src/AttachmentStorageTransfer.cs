using UnityEngine;

/// <summary>
/// Marks a vehicle whose storage can exchange with its attachments; PlayerVehicle adds it at start.
/// </summary>
public class AttachmentStorageTransfer : MonoBehaviour
{
}
