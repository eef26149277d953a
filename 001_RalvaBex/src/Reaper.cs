/*
 * Each frame, draws its collider's bounds in white and, when a FarmlandManager exists, asks it to
 * reap crops of CropType inside the collider, passing Clear along.
 */
using UnityEngine;

// Require a required Component that will automatically be added to the gameObject
[RequireComponent(typeof(Collider))]
public class Reaper : MonoBehaviour
{
    public FieldCropType CropType;
    public bool Clear;

    Collider collider;

    private void Awake()
    {
        collider = GetComponent<Collider>();
    }

    FarmlandManager FarmlandManager
    {
        get { return SingleSceneSingleton<FarmlandManager>.Instance; }
    }

    private void Update()
    {
        BoundsUtils.DebugDraw(collider.bounds, Color.white, 0f, false);

        if (SingleSceneSingleton<FarmlandManager>.Exists)
            FarmlandManager.ReapCrops(collider, CropType, Clear);
    }
}
