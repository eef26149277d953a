using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of spawn points (a shop yard, a farm's vehicle or attachment row). Equipment is placed
/// on the first point that is neither reserved nor blocked.
/// </summary>
public class EquipmentSpawnPointHolder : MonoBehaviour
{
    [SerializeField] private List<EquipmentSpawnPoint> spawnPoints = new List<EquipmentSpawnPoint>();

    private void Awake()
    {
        if (spawnPoints.Count == 0)
        {
            spawnPoints.AddRange(GetComponentsInChildren<EquipmentSpawnPoint>());
        }
    }

    /// <summary>
    /// Null when every point is reserved or blocked.
    /// </summary>
    public EquipmentSpawnPoint GetEmptySpawnPoint()
    {
        foreach (EquipmentSpawnPoint spawnPoint in spawnPoints)
        {
            if (!spawnPoint.reserved && !spawnPoint.IsColliding())
            {
                return spawnPoint;
            }
        }
        return null;
    }

    /// <summary>
    /// A vehicle for a job (not the player's) on a free point; null when none is free.
    /// </summary>
    public PlayerVehicle SpawnVehicle(string identifier)
    {
        EquipmentSpawnPoint spawnPoint = GetEmptySpawnPoint();
        return spawnPoint == null ? null : Equipment.CreateVehicle(identifier, spawnPoint.transform, false, false, false, false);
    }

    public VehicleAttachment SpawnAttachment(string identifier)
    {
        EquipmentSpawnPoint spawnPoint = GetEmptySpawnPoint();
        return spawnPoint == null ? null : Equipment.CreateAttachment(identifier, spawnPoint.transform, false, false, false);
    }

    /// <summary>
    /// Moves the vehicle to a free point, deactivated for a frame on each side of the move so its
    /// physics does not act while it is teleported; its bodies go back to their start poses.
    /// </summary>
    public IEnumerator ResetVehicleToSpawnPoint(PlayerVehicle vehicle)
    {
        EquipmentSpawnPoint spawnPoint = GetEmptySpawnPoint();
        if (spawnPoint == null)
        {
            yield break;
        }

        spawnPoint.reserved = true;
        vehicle.gameObject.SetActive(false);
        yield return null;
        for (int i = 0; i < vehicle.Rigidbodies.Length; i++)
        {
            vehicle.Rigidbodies[i].velocity = Vector3.zero;
            vehicle.Rigidbodies[i].angularVelocity = Vector3.zero;
            vehicle.Rigidbodies[i].transform.localPosition = vehicle.startPositionsRigidbodies[i];
            vehicle.Rigidbodies[i].transform.localRotation = vehicle.startRotationsRigidbodies[i];
        }
        vehicle.transform.position = spawnPoint.transform.position;
        vehicle.transform.rotation = spawnPoint.transform.rotation;
        yield return null;
        vehicle.gameObject.SetActive(true);
        spawnPoint.reserved = false;
    }

    public IEnumerator ResetAttachmentToSpawnPoint(VehicleAttachment attachment)
    {
        EquipmentSpawnPoint spawnPoint = GetEmptySpawnPoint();
        if (spawnPoint == null)
        {
            yield break;
        }

        spawnPoint.reserved = true;
        attachment.gameObject.SetActive(false);
        yield return null;
        attachment.transform.position = spawnPoint.transform.position;
        attachment.transform.rotation = spawnPoint.transform.rotation;
        yield return null;
        attachment.gameObject.SetActive(true);
        spawnPoint.reserved = false;
    }

    private EquipmentManager Equipment => SingleSceneSingleton<EquipmentManager>.Instance;
}
