/*
 * Paints farmland along the path swept by the segment between two pivot objects. In each physics
 * step where this object's transform changed, the quad between the previous and current pivot
 * positions is drawn as two triangles through FarmlandManager, with each pivot's world-to-local
 * matrix. The current state is then stored for the next step. Drawing happens only while touching
 * a Farmland-tagged trigger, or when no collider was found.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class FarmlandLineBrush : MonoBehaviour
{
    /// <summary>
    /// Must hold exactly two pivots: FixedUpdate reads indices 0 and 1, and Step stores into
    /// two-element arrays.
    /// </summary>
    public FarmlandLineBrushPoint[] Pivots;
    public RalvaBex.Swatch Swatch;
    public Farmland.DrawMode DrawMode;
    public Farmland.MatrixMode MatrixMode = Farmland.MatrixMode.Global;

    private bool isActive = false;
    /// <summary>
    /// Counts overlapping Farmland-tagged colliders, so leaving one while still inside another
    /// keeps drawing.
    /// </summary>
    private int depth = 0;
    private Collider collider;
    private Vector3[] previousPivotPoints = new Vector3[2];
    private Matrix4x4[] previousMatrices = new Matrix4x4[2];

    public bool IsCollidingWithFarmland {
        get { return this.depth > 0; }
    }

    // Use this for initialization
    void Awake() {
        this.collider = GetComponent<Collider>();
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Farmland")) {
            this.depth++;
        }
    }
    void OnTriggerExit(Collider other) {
        if (other.CompareTag("Farmland")) {
            this.depth--;
        }
    }

    void OnEnable() {
        // Records the current state, so the first sweep after enabling does not stretch back to
        // where the brush was when disabled.
        this.Step();
    }

    void FixedUpdate() {
        if (this.transform.hasChanged) {
            Vector3[] currentPivotPoints = {this.Pivots[0].transform.position, this.Pivots[1].transform.position};
            Matrix4x4[] currentMatrices = {this.Pivots[0].transform.worldToLocalMatrix, this.Pivots[1].transform.worldToLocalMatrix};

            // if there's no collider, or the collider is on farmland, draw brush
            if (this.depth > 0 || !this.collider) {
                if(SingleSceneSingleton<FarmlandManager>.Exists)
                {
                    // two triangles make the parallelogram between current and past states of the brush
                    this.FarmlandManager.TriangleGlobal(
                        this.previousPivotPoints[0], this.previousPivotPoints[1], currentPivotPoints[0],
                        this.Swatch, this.DrawMode, this.MatrixMode,
                        this.previousMatrices[0], this.previousMatrices[1], currentMatrices[0]
                    );
                    this.FarmlandManager.TriangleGlobal(
                        this.previousPivotPoints[1], currentPivotPoints[1], currentPivotPoints[0],
                        this.Swatch, this.DrawMode, this.MatrixMode,
                        this.previousMatrices[1], currentMatrices[1], currentMatrices[0]
                    );
                }
            }

            // save the state to draw next frame
            this.Step();
            // Unity never resets hasChanged by itself, so it is cleared here to detect the next
            // move.
            this.transform.hasChanged = false;
        }
    }

    private void Step() {
        for (int i = 0; i < this.Pivots.Length; i++) {
            this.previousPivotPoints[i] = this.Pivots[i].transform.position;
            this.previousMatrices[i] = this.Pivots[i].transform.worldToLocalMatrix;
        }
    }

    FarmlandManager FarmlandManager {
		get {return FarmlandManager.Instance;}
	}
}
