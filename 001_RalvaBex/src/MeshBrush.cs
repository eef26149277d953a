/*
 * Paints this object's mesh into the farmland through FarmlandManager.MeshGlobal, in edit mode
 * too, every frame while IsActive is set, and logs the number of pixels drawn. The mesh is placed
 * with this object's local-to-world matrix. The projection uses Direction's world-to-local matrix
 * when Direction is assigned, and otherwise this object's own.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class MeshBrush : MonoBehaviour
{
    public bool IsActive = false;
    public RalvaBex.Swatch Swatch;
    public Farmland.DrawMode DrawMode;
    public Farmland.MatrixMode MatrixMode;
    public Transform Direction;

    private MeshFilter meshFilter;

    FarmlandManager FarmlandManager
    {
        get { return SingleSceneSingleton<FarmlandManager>.Instance; }
    }

    private void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
    }

    private void Update()
    {
        if (IsActive)
        {
            Brush();
        }
    }

    public void Brush()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists) return;


        int pixels = FarmlandManager.MeshGlobal(meshFilter.sharedMesh, transform.localToWorldMatrix, Direction ? Direction.worldToLocalMatrix : transform.worldToLocalMatrix, Swatch, DrawMode, MatrixMode);

        Debug.LogFormat("Pixels Drawn = {0}", pixels);
    }
}
