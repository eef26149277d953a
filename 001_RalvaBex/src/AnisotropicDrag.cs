/*
 * Slows a rigidbody with a separate drag for each direction along its local axes. Each physics
 * step, the velocity is taken into the transform's local space. There, each component is scaled by
 * a per-step factor chosen by its sign, and the result is mapped back to world space.
 */
using UnityEngine;

public class AnisotropicDrag : MonoBehaviour
{
    public Rigidbody Rigidbody;

    public float DragRight;
    public float DragLeft;
    public float DragUp;
    public float DragDown;
    public float DragForward;
    public float DragBackward;

    private float[,] fixedDragCoefficient = new float[3, 2];

    void Awake()
    {
        UpdateFixedDragCoefficients();
    }

    void OnEnable()
    {
        UpdateFixedDragCoefficients();
    }

    void FixedUpdate()
    {
        Vector3 localVelocity = transform.worldToLocalMatrix.MultiplyVector(Rigidbody.velocity);
        // A positive component uses the first column and anything else uses the second; a zero
        // component stays zero either way.
        localVelocity.x *= fixedDragCoefficient[0, localVelocity.x > 0 ? 0 : 1];
        localVelocity.y *= fixedDragCoefficient[1, localVelocity.y > 0 ? 0 : 1];
        localVelocity.z *= fixedDragCoefficient[2, localVelocity.z > 0 ? 0 : 1];

        localVelocity  = transform.localToWorldMatrix.MultiplyVector(localVelocity);

        Rigidbody.velocity  = localVelocity;
    }

    void UpdateFixedDragCoefficients()
    {
        // exp(-dt·drag) is the decay per fixed step. With fixedDeltaTime 0.02 and drag 2, the
        // factor is exp(-0.04) ≈ 0.961. It is only recomputed in Awake, OnEnable and OnValidate.
        fixedDragCoefficient[0, 0] = Mathf.Exp(-Time.fixedDeltaTime * DragRight);
        fixedDragCoefficient[0, 1] = Mathf.Exp(-Time.fixedDeltaTime * DragLeft);
        fixedDragCoefficient[1, 0] = Mathf.Exp(-Time.fixedDeltaTime * DragUp);
        fixedDragCoefficient[1, 1] = Mathf.Exp(-Time.fixedDeltaTime * DragDown);
        fixedDragCoefficient[2, 0] = Mathf.Exp(-Time.fixedDeltaTime * DragForward);
        fixedDragCoefficient[2, 1] = Mathf.Exp(-Time.fixedDeltaTime * DragBackward);
    }

    void OnValidate()
    {
        UpdateFixedDragCoefficients();
    }
}
