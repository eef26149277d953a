/*
 * Resets whatever falls into this trigger volume back onto usable ground. A vehicle loses its
 * front and back attachments, is stopped, restored to its starting rigidbody poses and moved to a
 * free spawn point. A loose attachment is hidden, then moved and shown again a few frames later,
 * and a player on foot is moved. Each case tries a shop spawn point, then a backup spawn point,
 * then the player start spawner's transform, so SetPlayerStartPointSpawner must have been called
 * before that last fallback is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Very temporary script to reset player or vehicles when they fall off the map.
/// </summary>
public class Resetbox : MonoBehaviour
{
    /// <summary>
    /// Set from outside through SetPlayerStartPointSpawner; only the final fallback of each reset
    /// reads it.
    /// </summary>
    private PlayerStartPointSpawner playerSpawner;



    private IEnumerator ResetEquipment(PlayerVehicle vehicle) // Softreset
    {
        if (vehicle.backAttachmentController != null && vehicle.backAttachmentController.ConnectedHitch != null)
        {
            // Captured before unlinking, so the coroutine gets the attachment that hung from this
            // hitch.
            VehicleAttachment attachment = vehicle.backAttachmentController.ConnectedAttachment;
            vehicle.backAttachmentController.ConnectedHitch.TryUnlinkInstant();
            StartCoroutine(ResetEquipment(attachment));
        }

        if (vehicle.frontAttachmentController != null && vehicle.frontAttachmentController.ConnectedHitch != null)
        {
            VehicleAttachment attachment = vehicle.frontAttachmentController.ConnectedAttachment;
            vehicle.frontAttachmentController.ConnectedHitch.TryUnlinkInstant();
            StartCoroutine(ResetEquipment(attachment));
        }

        // Reset physics
        for (int i = 0; i < vehicle.Rigidbodies.Length; i++)
        {
            vehicle.Rigidbodies[i].velocity = Vector3.zero;
            vehicle.Rigidbodies[i].angularVelocity = Vector3.zero;
            vehicle.Rigidbodies[i].transform.localPosition = vehicle.startPositionsRigidbodies[i];
            vehicle.Rigidbodies[i].transform.localRotation = vehicle.startRotationsRigidbodies[i];
        }
        // Teleport vehicle to the shop
        EquipmentSpawnPoint emptySpawnPoint = EquipmentSpawnPointManager.GetShopSpawnPointHolder().GetEmptySpawnPoint();
        if (emptySpawnPoint != null)
        {
            vehicle.transform.position = emptySpawnPoint.transform.position;
            vehicle.transform.rotation = emptySpawnPoint.transform.rotation;
            // Give one frame to teleport and collider to update their position
            yield return null;
            vehicle.gameObject.SetActive(true);
        }
        else
        {
            // Find backup spawn points
            emptySpawnPoint = EquipmentSpawnPointManager.backupSpawnPoints.GetEmptySpawnPoint();
            if (emptySpawnPoint != null)
            {
                vehicle.transform.position = emptySpawnPoint.transform.position;
                vehicle.transform.rotation = emptySpawnPoint.transform.rotation;
                // Give one frame to teleport and collider to update their position
                yield return null;
                vehicle.gameObject.SetActive(true);
            }
            else
            {
                // Return to default spawn point
                vehicle.transform.position = playerSpawner.VehicleStartTransform.position;
                vehicle.transform.rotation = playerSpawner.VehicleStartTransform.rotation;
            }
        }
    }

    private IEnumerator ResetEquipment(VehicleAttachment attachment) // Soft reset
    {
        // Hidden first; a frame later Show frees, moves and reveals it.
        EquipmentManager.HideEquipment(attachment.GetGUID());
        // Give one frame to properly save all changes
        yield return null;
        StartCoroutine(Show(attachment));
    }

    /// <summary>
    /// Show a piece of equipment, and tries to teleport it to the shop.
    /// </summary>
    public IEnumerator Show(VehicleAttachment attachment)
    {
        // An attachment still on a hitch is freed before it is moved.
        if (attachment.IsAttached)
        {
            attachment.Connector.LinkedHitch.TryUnlinkInstant();
        }
        yield return null;
        // Try to find a spawn point for the attachment
        EquipmentSpawnPoint spawnPoint = EquipmentSpawnPointManager.GetShopSpawnPointHolder().GetEmptySpawnPoint();
        if (spawnPoint != null)
        {
            StartCoroutine(TeleportAttachmentDelay(attachment, spawnPoint.transform));
        }
        else
        {
            // Find backup spawn points
            spawnPoint = EquipmentSpawnPointManager.backupSpawnPoints.GetEmptySpawnPoint();
            if (spawnPoint != null)
            {
                StartCoroutine(TeleportAttachmentDelay(attachment, spawnPoint.transform));
            }
            else
            {
                // Return to default spawn point
                attachment.transform.position = playerSpawner.AttachmentRespawnTransform.position;
                attachment.transform.rotation = playerSpawner.AttachmentRespawnTransform.rotation;
            }
        }
        yield return null;
        // TeleportAttachmentDelay shows the attachment at a spawn point; at the default spawn
        // point it is shown here.
        if (spawnPoint == null)
        {
            attachment.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps the attachment inactive across the move and reactivates it a frame later, so it
    /// reappears only once placed at the new transform.
    /// </summary>
    public IEnumerator TeleportAttachmentDelay(VehicleAttachment attachment, Transform location)
    {
        attachment.gameObject.SetActive(false);
        yield return null;
        attachment.transform.position = location.transform.position;
        attachment.transform.rotation = location.transform.rotation;
        yield return null;
        attachment.gameObject.SetActive(true);
    }

    /// <summary>
    /// Each access looks the singleton up again rather than caching it.
    /// </summary>
    PlayerGroupManager PlayerGroupManager { get { return SingleSceneSingleton<PlayerGroupManager>.Instance; } }
    EquipmentManager EquipmentManager { get { return SingleSceneSingleton<EquipmentManager>.Instance; } }
    EquipmentSpawnPointManager EquipmentSpawnPointManager { get { return SingleSceneSingleton<EquipmentSpawnPointManager>.Instance; } }

    /// <summary>
    /// At a shop or backup spawn point only the position changes and the player keeps its rotation;
    /// the default start point sets both.
    /// </summary>
    private void ResetPlayer(PlayerMovement player) // Softreset
    {
        Debug.Log("Reset player!");
        // 1. Find spawn position
        EquipmentSpawnPoint spawnPoint = EquipmentSpawnPointManager.GetShopSpawnPointHolder().GetEmptySpawnPoint();
        if (spawnPoint != null)
        {
            player.transform.position = spawnPoint.transform.position;
        }
        else
        {
            // Find backup spawn points
            spawnPoint = EquipmentSpawnPointManager.backupSpawnPoints.GetEmptySpawnPoint();
            if (spawnPoint != null)
            {
                player.transform.position = spawnPoint.transform.position;
            }
            else
            {
                // Return to default spawn point
                player.transform.position = playerSpawner.PlayerStartPosition;
                player.transform.rotation = playerSpawner.PlayerStartRotation;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Checked first, and it returns, so a vehicle's colliders never also trigger the
        // attachment or player resets.
        PlayerVehicle vehicle = other.GetComponentInParent<PlayerVehicle>();
        if (vehicle != null)
        {
            Debug.Log("Reset vehicle!");
            StartCoroutine(ResetEquipment(vehicle));
            return;
        }

        VehicleAttachment attachment = other.GetComponentInParent<VehicleAttachment>();
        // An attachment still on a hitch is left alone here.
        if (attachment != null && !attachment.IsAttached)
        {
            // No return follows, so the same collider still reaches the player check below.
            StartCoroutine(ResetEquipment(attachment));
        }

        // GetComponent, not GetComponentInParent, so only a collider on the player object itself
        // counts, and only while the player is out of a vehicle.
        PlayerMovement playerMovement = other.GetComponent<PlayerMovement>();
        if (playerMovement != null && !PlayerGroupManager.PlayerGroup.IsPlayerInVehicle)
        {
            ResetPlayer(playerMovement);
            return;
        }
    }

    public void SetPlayerStartPointSpawner(PlayerStartPointSpawner spawner)
    {
        playerSpawner = spawner;
    }
}
