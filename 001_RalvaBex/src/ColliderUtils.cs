using UnityEngine;

public static class ColliderUtils 
{
    /// <summary>
    /// Only sphere and box colliders are handled; any other collider counts as outside.
    /// </summary>
    public static bool CheckInside(this Collider collider, Vector3 point)
    {
        SphereCollider sc = collider as SphereCollider;
        if (sc != null)
        {
            return CheckInside(sc, point);
        }

        BoxCollider bc = collider as BoxCollider;
        if (bc != null)
        {
            return CheckInside(bc, point);
        }

        return false;
    }

    public static bool CheckInside(this SphereCollider collider, Vector3 point)
    {
        // The test is done in the transform's local space, so scale is applied. The boundary
        // counts as outside.
        var pos = collider.transform.worldToLocalMatrix.MultiplyPoint3x4(point) - collider.center;
        return pos.sqrMagnitude < collider.radius * collider.radius;
    }

    public static bool CheckInside(this BoxCollider collider, Vector3 point)
    {
        // The offset is doubled, so comparing it with the full size tests the half-extents.
        Vector3 pos = (collider.transform.worldToLocalMatrix.MultiplyPoint3x4(point) - collider.center) * 2f;

        return !(pos.x < -collider.size.x ||
                pos.x > collider.size.x ||
                pos.y < -collider.size.y ||
                pos.y > collider.size.y ||
                pos.z < -collider.size.z ||
                pos.z > collider.size.z);
    }
}
