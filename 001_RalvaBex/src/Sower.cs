/*
 * Sows crops at even spacing along the path the object moves, placing each through
 * FarmlandManager.SowCrop with a random offset of up to half of Variation sideways (x) and along
 * the path (y). Distance travelled carries over from frame to frame, so spacing stays even however
 * the movement is split into frames.
 */
using UnityEngine;

public class Sower : MonoBehaviour
{
    public FieldCropType Type;
    public float Spacing = 1f;
    public Vector2 Variation;

    Vector3 prevPosition;
    /// <summary>
    /// Total distance moved since the last enable; a seed falls at each whole multiple of Spacing.
    /// </summary>
    double distanceSum = 0;

    [HideInInspector]
    public VehicleAttachment vehicleAttachment;

    void Awake()
    {

    }

    void OnEnable()
    {
        // Reset so that movement while disabled is not sown over.
        prevPosition = transform.position;
        distanceSum = 0;
    }

    void Update()
    {
        if (transform.hasChanged)
        {
            distanceSum = SowRow(prevPosition, transform.position, distanceSum, Spacing);
            prevPosition = transform.position;
            // Cleared so the next frame reacts only to new movement.
            transform.hasChanged = false;
        }
    }

    /// <summary>
    /// Places a seed at each multiple of spacing passed between startDistance and the new total.
    /// Example: spacing 1, start 2.4 and a move of 1.8 give an end of 4.2, with seeds at 3 and 4,
    /// at fractions 0.33 and 0.89 of the segment. A rotation without movement sows nothing, since
    /// t1 then exceeds t2.
    /// </summary>
    double SowRow(Vector3 startPosition, Vector3 endPosition, double startDistance, float spacing)
    {
        double endDistance = startDistance + Vector3.Distance(startPosition, endPosition);

        Vector3 forward = (endPosition - startPosition).normalized;
        Vector3 side = Vector3.Cross(forward, Vector3.up).normalized;

        int t1 = (int)(startDistance / spacing) + 1;
        int t2 = (int)(endDistance / spacing);
        for (int i = t1; i <= t2; i++)
        {
            // Checked before each seed while an attachment is assigned, unless the no-seeds cheat
            // is on; the new total is returned even when sowing stops early.
            if (!ConsoleCommandsIngame.CheatNoSeedsRequired && vehicleAttachment != null && vehicleAttachment.playerAttachmentData.storage.GetStorageLiter(FarmStorageType.Seeds) == 0)
            {
                // Stop sowing when the attachment has run out of seeds
                break;
            }
            float x = (float)((i * (double)spacing - startDistance) / (endDistance - startDistance));
            Vector3 position = Vector3.Lerp(startPosition, endPosition, x);
            position += side * (Random.value - 0.5f) * Variation.x;
            position += forward * (Random.value - 0.5f) * Variation.y;

            if (SingleSceneSingleton<FarmlandManager>.Exists)
                SingleSceneSingleton<FarmlandManager>.Instance.SowCrop(position, Type);
        }

        return endDistance;
    }
}
