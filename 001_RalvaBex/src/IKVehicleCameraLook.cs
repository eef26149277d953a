using UnityEngine;

/// <summary>
/// Makes the character's head follow the main camera while this component is enabled.
/// </summary>
public class IKVehicleCameraLook : MonoBehaviour
{
    // Required components
    [SerializeField] private PlayerVehicle playerVehicle;
    [SerializeField] private Animator animator;

    // Lookat weight
    [SerializeField] float lookatWeight;

    private void Update()
    {
        // Look at head at all times
        animator.SetLookAtPosition(Camera.main.transform.position);
    }

    private void OnEnable()
    {
        // The look-at weight is set once on enable and cleared on disable. Update only moves the
        // look position.
        animator.SetLookAtWeight(lookatWeight);
    }

    private void OnDisable()
    {
        animator.SetLookAtWeight(0f);
    }
}
