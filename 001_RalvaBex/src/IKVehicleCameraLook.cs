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

    private void OnAnimatorIK(int layerIndex)
    {
        // Look at head at all times
        animator.SetLookAtWeight(lookatWeight);
        animator.SetLookAtPosition(Camera.main.transform.position);
    }

    private void OnEnable()
    {
        // The look-at weight and position are applied on every IK pass in OnAnimatorIK.
        animator.SetLookAtWeight(lookatWeight);
    }

    private void OnDisable()
    {
        animator.SetLookAtWeight(0f);
    }
}
