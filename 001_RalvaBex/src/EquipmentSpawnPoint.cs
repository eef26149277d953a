using UnityEngine;

public class EquipmentSpawnPoint : MonoBehaviour
{
    public bool reserved;

    [SerializeField]
    private LayerMask checkLayerMasks;
    private BoxCollider boxCollider;

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    public bool IsColliding()
    {
        // Without a collider the spot is treated as occupied, so nothing is placed on an unset
        // spot.
        if (boxCollider == null) return true;

        // Get the center of the collider relative to the world
        Vector3 originPoint = transform.position + boxCollider.center;

        // Get the size of the collider
        Vector3 boxExtents = boxCollider.bounds.extents;

        // Any collider on the checked layers inside the box counts as a hit; the box is oriented
        // with this transform.
        Collider[] colliders = Physics.OverlapBox(originPoint, boxExtents, transform.rotation, checkLayerMasks);
        if (colliders != null && colliders.Length > 0)
        {
            return true;
        }

        return false;
    }
}
