using UnityEngine;

/// <summary>
/// A working part of an attachment (header, mower, tedder, rake, baler) that acts on the crops
/// inside its collider each physics step while enabled, and raises OnReapCropEvent for each crop it
/// reaps.
/// </summary>
[RequireComponent(typeof(Collider))]
public class CropInteractor : MonoBehaviour
{
    public event CropChunk.CropAction OnReapCropEvent;

    public FieldCropInteraction Interaction = FieldCropInteraction.Reap;
    /// <summary>
    /// Only crops of this type are touched; None touches every type.
    /// </summary>
    public FieldCropType CropType;
    /// <summary>
    /// How far one step of a Move pushes a crop, along the interactor's forward.
    /// </summary>
    public float MoveDistance = 0.5f;

    private Collider collider;
    private VehicleAttachment vehicleAttachment;

    private void Awake()
    {
        collider = GetComponent<Collider>();
        vehicleAttachment = GetComponentInParent<VehicleAttachment>();
    }

    private void FixedUpdate()
    {
        if (Interaction == FieldCropInteraction.None || !SingleSceneSingleton<FarmlandManager>.Exists)
        {
            return;
        }

        Bounds bounds = collider.bounds;
        foreach (CropChunk chunk in SingleSceneSingleton<FarmlandManager>.Instance.GetCropChunks(bounds))
        {
            if (!chunk.HasCrops)
            {
                continue;
            }
            // The slots under the collider's bounds, as CropChunk.ReapByCollider finds them.
            Vector3 a = chunk.transform.worldToLocalMatrix.MultiplyPoint3x4(bounds.min) / CropChunk.CHUNK_SIZE;
            Vector3 b = chunk.transform.worldToLocalMatrix.MultiplyPoint3x4(bounds.max) / CropChunk.CHUNK_SIZE;
            int xMin = Mathf.Clamp((int)(a.x * CropChunk.MAX_CROPS_PER_CHUNK_X), 0, CropChunk.MAX_CROPS_PER_CHUNK_X);
            int xMax = Mathf.Clamp((int)(b.x * CropChunk.MAX_CROPS_PER_CHUNK_X) + 1, 0, CropChunk.MAX_CROPS_PER_CHUNK_X);
            int yMin = Mathf.Clamp((int)(a.z * CropChunk.MAX_CROPS_PER_CHUNK_Y), 0, CropChunk.MAX_CROPS_PER_CHUNK_Y);
            int yMax = Mathf.Clamp((int)(b.z * CropChunk.MAX_CROPS_PER_CHUNK_Y) + 1, 0, CropChunk.MAX_CROPS_PER_CHUNK_Y);
            for (int y = yMin; y < yMax && chunk.HasCrops; y++)
            {
                for (int x = xMin; x < xMax && chunk.HasCrops; x++)
                {
                    FieldCrop crop = chunk.GetCrop(x + y * CropChunk.MAX_CROPS_PER_CHUNK_X);
                    if (crop.Type != FieldCropType.None && crop.Filter(CropType) && collider.CheckInside(chunk.transform.localToWorldMatrix.MultiplyPoint3x4(crop.LocalPosition)))
                    {
                        Interact(chunk, crop);
                    }
                }
            }
        }
    }

    private void Interact(CropChunk chunk, FieldCrop crop)
    {
        switch (Interaction)
        {
            case FieldCropInteraction.Reap:
                if (!crop.IsHarvested && crop.GetCropStage() == FieldCropGrowthStage.Harvestable && chunk.ReapCrop(crop, vehicleAttachment) && OnReapCropEvent != null)
                {
                    OnReapCropEvent(crop);
                }
                break;
            case FieldCropInteraction.Mow:
                if (!crop.IsHarvested)
                {
                    chunk.MowCrop(crop, transform.forward);
                }
                break;
            case FieldCropInteraction.Tedder:
                chunk.TedderCrop(crop);
                break;
            case FieldCropInteraction.Move:
                chunk.MoveCrop(crop, transform.forward * MoveDistance);
                break;
            case FieldCropInteraction.Gather:
            case FieldCropInteraction.Clear:
                chunk.ClearCrop(crop, vehicleAttachment.playerAttachmentData.storage);
                break;
        }
    }
}
