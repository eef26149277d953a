using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

/// <summary>
/// Holds the reference for exit placements of each PlayerVehicle. It has some logic to ensure that the spawn location
/// is not blocked by other gameobjects (like premade houses, etc).
/// </summary>
public class VehicleExitPlacement : MonoBehaviour
{
    // <summary>
    // Reference to the vehicle exit spawn point in the middle.
    public Transform vehicleExitSpawnPointMiddle;

    // <summary>
    // References to each vehicle exit spawn point (that represents where the chacter will spawn).
    public List<Transform> vehicleExitSpawnPoints;

    // <summary>
    // Ensures that the vehicle exit points are always facing forward even when the vehicle is flipped in the air,
    // going down a steep hill etc.
    public void Update()
    {
        // Only yaw is kept, so the spawn points stay level with the ground plane while following
        // the vehicle's heading.
        var rotation = transform.rotation;

        // Negate the up down flipping.
        var euler = rotation.eulerAngles;
        euler.x = 0f;

        // Negate the left/right flipping.
        euler.z = 0f;
        rotation.eulerAngles = euler;

        transform.rotation = rotation;
    }

    // <summary>
    // Given the parent of the component itself (in most cases the PlayerVehicle type), the PlayerMovement component and
    // sets the referenced argument to a valid position for spawning the character.
    // </summary>
    public bool TryGetPlayerSpawnPoint(Transform parent, PlayerMovement characterController, out Vector3 spawnPoint)
    {
        // Stays the zero vector when false is returned.
        spawnPoint = new Vector3();
        // Spawn points are tried in list order and the first unblocked one wins, so list order
        // sets exit preference.
        foreach (var exitSpawnPointPosition in vehicleExitSpawnPoints)
        {
            // Calculate store the values that are needed for the CapsuleCastAll
            var positionOne = vehicleExitSpawnPointMiddle.position;
            var positionTwo = exitSpawnPointPosition.position;
            // The cast length equals the distance from the middle point to this exit point, so
            // blockers beyond the exit point are ignored.
            var maxDistance = (positionTwo - positionOne).magnitude;
            var direction = (positionTwo - positionOne).normalized;
            var radius = characterController.characterController.radius;
            var layerMask = characterController.vehicleExitLayerMask;
            var point1 = vehicleExitSpawnPointMiddle.position;
            // The capsule starts half a radius above the middle point and is raised by the full
            // controller height on top.
            point1.y += radius / 2;
            var point2 = vehicleExitSpawnPointMiddle.position;
            point2.y += radius / 2 + characterController.characterController.height;

            // Perform a CapuleCast in direction of the direction of the exit spawn point relative to the middle one.
            List<RaycastHit> assetHitList = Physics.CapsuleCastAll(point1,
                point2, radius,
                direction, maxDistance,
                layerMask).WhereSafeList(
                inRayCastHit =>
                {
                    // Skip asset that are a child of the parent one.
                    if (inRayCastHit.collider.transform.IsChildOf(parent) ||
                        inRayCastHit.collider.transform.IsChildOf(characterController.transform))
                    {
                        // Hits on the vehicle itself or on the character would always block every
                        // exit, so they are excluded.
                        return false;
                    }

                    // Skip assets that are triggers and do not act as blockers.
                    if (inRayCastHit.collider.isTrigger)
                    {
                        return false;
                    }
                    // Otherwise we are in, its a blocker.
                    return true;
                });

            // If there are blockers, also skip this spawn point.
            if (assetHitList.Count > 0)
            {
                continue;
            }

            // All checks are good, so return true and the spawn location.
            spawnPoint = exitSpawnPointPosition.position;
            return true;
        }

        // No exit position, no exit.
        return false;
    }
}
