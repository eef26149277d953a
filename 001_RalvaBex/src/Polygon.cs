/*
 * Builds a flat polygon mesh from the child PolygonVertex objects, taken in hierarchy order as the
 * outline, and uses it for an inside test, world bounds and area. UpdateMesh triangulates the
 * outline on the x/z plane by ear clipping, expects clockwise order, and refreshes Bounds and
 * Area. It runs in Awake and Start, and every frame while not playing so editor changes show at
 * once.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class Polygon : MonoBehaviour
{
    public Mesh Mesh { get; private set; }
    public MeshFilter meshFilter;
    /// <summary>
    /// Gizmo tint; the unselected gizmo uses half this alpha.
    /// </summary>
    public Color32 Color = new Color32(48, 64, 0, 170);
    /// <summary>
    /// Sum of the triangle areas in local units, refreshed by each UpdateMesh that finds at least
    /// three vertices.
    /// </summary>
    public float Area;
    public Bounds Bounds { get; private set; }

    PolygonVertex[] vertices;

    bool IsInsideBounds(Vector3 localPosition)
    {
        Vector3 min = Mesh.bounds.min;
        Vector3 max = Mesh.bounds.max;

        // Only x and z are tested, so the point's height does not matter.
        return !(localPosition.x < min.x || localPosition.x > max.x || localPosition.z < min.z || localPosition.z > max.z);
    }

    public bool IsInside(Vector3 position)
    {
        // Converts to this object's local space, where the mesh vertices live, then rejects points
        // outside the bounds before the outline test.
        Vector3 localPosition = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
        return IsInsideBounds(localPosition) && IsInsideOutline(localPosition);
    }

    // Crossing test on the x/z plane against the polygon outline in vertex order.
    private bool IsInsideOutline(Vector3 localPosition)
    {
        // Mesh.vertices keeps the outline order, because triangulation removes vertices only from
        // its own copy.
        Vector3[] points = Mesh.vertices;
        bool inside = false;

        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
        {
            // Even-odd rule: each outline edge that straddles the point's z and lies on the +x
            // side of the point flips the result, so an odd number of crossings means inside.
            if ((points[i].z > localPosition.z) != (points[j].z > localPosition.z) &&
                localPosition.x < (points[j].x - points[i].x) * (localPosition.z - points[i].z) / (points[j].z - points[i].z) + points[i].x)
            {
                inside = !inside;
            }
        }

        return inside;
    }

    private void Awake()
    {
        Mesh = new Mesh();
        Mesh.name = "Polygon";
        Mesh.MarkDynamic();
        UpdateMesh();

        meshFilter = GetComponent<MeshFilter>();
        // The filter always shows the generated mesh, whatever filter was assigned before Awake.
        meshFilter.sharedMesh = Mesh;
    }

    void Start()
    {
        UpdateMesh();
    }

    private void Update()
    {
        if (!Application.isPlaying)
        {
            UpdateMesh();
        }
    }

    /// <summary>
    /// Signed area of the parallelogram spanned by a and b on the x/z plane; a negative value
    /// counts as a clockwise turn from a to b.
    /// </summary>
    float Cross(Vector3 a, Vector3 b)
    {
        return a.x * b.z - a.z * b.x;
    }

    bool IsClockwise(Vector3 a, Vector3 b)
    {
        return Cross(a, b) < 0;
    }

    void UpdateMesh()
    {
        // Cleared first, so with fewer than three vertices the mesh stays empty while Bounds and
        // Area keep their last values.
        Mesh.Clear();

        vertices = GetComponentsInChildren<PolygonVertex>();

        if (vertices == null)
        {
            return;
        }

        System.Collections.Generic.List<Vector3> localVertices = new System.Collections.Generic.List<Vector3>();
        System.Collections.Generic.List<int> remainingIndices = new System.Collections.Generic.List<int>();

        System.Collections.Generic.List<int> triangles = new System.Collections.Generic.List<int>();

        for (int i = 0; i < vertices.Length; ++i)
        {
            localVertices.Add(vertices[i].transform.localPosition);
            remainingIndices.Add(i);
        }

        if (localVertices.Count < 3)
        {
            return;
        }

        Mesh.vertices = localVertices.ToArray();

        // Triangulate
        int[] indices = new int[3] { 0, 1, 2 };

        int attempts = 0;

        // Each pass tests the triangle formed by three consecutive remaining vertices. If it turns
        // clockwise and contains no other remaining vertex, it is cut off and its middle vertex
        // removed, so n vertices yield n − 2 triangles; for example, 4 vertices give 2 triangles
        // and 6 indices. attempts counts failed starts in a row and ends the loop after a full
        // round without a cut, as with a counterclockwise outline, keeping the triangles found so
        // far.
        while (localVertices.Count >= 3 && attempts < localVertices.Count)
        {
            Vector3[] sides = new Vector3[3];

            sides[0] = localVertices[indices[1]] - localVertices[indices[0]];
            sides[1] = localVertices[indices[2]] - localVertices[indices[1]];

            bool clockWise = IsClockwise(sides[0], sides[1]);

            if (clockWise && localVertices.Count > 3)
            {
                // Must check adjacent sides
                sides[2] = (localVertices[indices[0]] - localVertices[indices[2]]); // CW

                // Examine other polygon vertices
                int index = indices[2];

                // Walks the remaining vertices after the candidate triangle around to its first
                // corner. A vertex that lies clockwise of all three sides is inside the triangle,
                // which rules the triangle out as an ear.
                while (index != indices[0] && clockWise)
                {
                    bool inside = true;

                    index = (index + 1) % localVertices.Count;

                    for (int i = 0; i < 3; ++i)
                    {
                        Vector3 pd = localVertices[index] - localVertices[indices[i]];

                        if (!IsClockwise(sides[i], pd))
                        {
                            inside = false;
                            break;
                        }
                    }

                    clockWise = !inside;
                }
            }

            if (clockWise)
            {
                // Cut off triangle
                for (int i = 0; i < 3; ++i)
                {
                    // remainingIndices maps the shrinking list back to positions in Mesh.vertices.
                    triangles.Add(remainingIndices[indices[i]]);
                }

                localVertices.RemoveAt(indices[1]);
                remainingIndices.RemoveAt(indices[1]);

                attempts = 0;
            }
            else
            {
                // Hmm, only concave vertices
                // CCW polygon?

                // Try next vertex
                indices[0]++;

                attempts++;
            }

            // Keeps the start index in range after a removal or an advance.
            indices[0] %= localVertices.Count;

            indices[1] = (indices[0] + 1) % localVertices.Count;
            indices[2] = (indices[0] + 2) % localVertices.Count;
        }

        Mesh.triangles = triangles.ToArray();

        Mesh.RecalculateNormals();
        Mesh.RecalculateBounds();

        Bounds = GetWorldBounds();

        // false keeps a readable CPU copy, which IsInsideOutline and GetArea read.
        Mesh.UploadMeshData(false);

        Area = GetArea();
    }

    /// <summary>
    /// Reached only after at least three vertices were found, so vertices[0] exists; it uses the
    /// vertices' world positions directly.
    /// </summary>
    Bounds GetWorldBounds()
    {
        var worldBounds = new Bounds();

        if (vertices != null)
        {
            Vector3 vMin, vMax;

            vMin = vMax = vertices[0].transform.position;

            for (int i = 1; i < vertices.Length; ++i)
            {
                vMin = Vector3.Min(vMin, vertices[i].transform.position);
                vMax = Vector3.Max(vMax, vertices[i].transform.position);
            }

            worldBounds.SetMinMax(vMin, vMax);
        }

        return worldBounds;
    }

    /// <summary>
    /// Adds the cross product of each triangle's sides AC and AB, then halves the sum. For the
    /// clockwise triangle A(0,0,0), B(0,0,1), C(1,0,0): AC = (1,0,0) and AB = (0,0,1), so the cross
    /// product is 1 and the area is 0.5.
    /// </summary>
    float GetArea()
    {
        float area = 0.0f;

        for (int i = 0; i < Mesh.triangles.Length; i += 3)
        {
            Vector3 sideAC = (Mesh.vertices[Mesh.triangles[i + 2]] - Mesh.vertices[Mesh.triangles[i]]);
            Vector3 sideAB = (Mesh.vertices[Mesh.triangles[i + 1]] - Mesh.vertices[Mesh.triangles[i]]);

            area += Cross(sideAC, sideAB);
        }

        return area / 2.0f;
    }

    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;

        Color color = Color;
        color.a *= 0.5f;

        Gizmos.color = color;
        Gizmos.DrawMesh(Mesh);
        Gizmos.DrawWireMesh(Mesh);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color;
        Gizmos.DrawMesh(Mesh);
        Gizmos.DrawWireMesh(Mesh);
    }
}
