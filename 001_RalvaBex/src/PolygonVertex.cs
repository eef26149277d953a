/*
 * Marks one outline point for the parent Polygon and draws a 0.2-unit cube gizmo at it.
 */
using UnityEngine;

public class PolygonVertex : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one * 0.2f);
    }
}
