using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's start point: the player starts at this transform, and the Resetboxes it lists
/// send fallen vehicles and attachments to its respawn transforms when no spawn point is free.
/// </summary>
public class PlayerStartPointSpawner : MonoBehaviour
{
    [SerializeField] private Transform vehicleStartTransform;
    [SerializeField] private Transform attachmentRespawnTransform;
    [SerializeField] private List<Resetbox> resetboxes = new List<Resetbox>();

    public Transform VehicleStartTransform { get { return vehicleStartTransform; } }
    public Transform AttachmentRespawnTransform { get { return attachmentRespawnTransform; } }
    public Vector3 PlayerStartPosition { get { return transform.position; } }
    public Quaternion PlayerStartRotation { get { return transform.rotation; } }

    private void Awake()
    {
        foreach (Resetbox resetbox in resetboxes)
        {
            resetbox.SetPlayerStartPointSpawner(this);
        }
    }
}
