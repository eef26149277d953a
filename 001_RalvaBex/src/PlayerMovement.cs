using UnityEngine;

/// <summary>
/// Walks the player on foot with its CharacterController, from the character movement axes,
/// relative to where the player faces (PlayerCamera turns this transform). Off while driving.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public CharacterController characterController;
    [Tooltip("Layers that block the player's exit from a vehicle.")]
    public LayerMask vehicleExitLayerMask;
    public bool isActivated = true;

    [SerializeField] private float walkSpeed = 4f;
    [SerializeField] private float gravity = 9.81f;

    public float currentSpeed { get; private set; }
    public bool isGrounded { get { return characterController.isGrounded; } }

    private float verticalSpeed;

    private void Awake()
    {
        if (characterController == null)
        {
            characterController = GetComponent<CharacterController>();
        }
    }

    private void Update()
    {
        Vector3 move = Vector3.zero;
        Rewired.Player input = SingleSceneSingleton<TSInput.TSInputManager>.Exists ? SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer() : null;
        if (isActivated && input != null)
        {
            move = transform.right * input.GetAxis("CharacterHorizontal") + transform.forward * input.GetAxis("CharacterVertical");
            // Diagonal input is not faster than straight input.
            if (move.sqrMagnitude > 1f)
            {
                move.Normalize();
            }
            move *= walkSpeed;
        }
        currentSpeed = move.magnitude;

        if (!isActivated)
        {
            return;
        }

        // Falling speed builds up only while in the air.
        verticalSpeed = characterController.isGrounded ? 0f : verticalSpeed - gravity * Time.deltaTime;
        characterController.Move((move + Vector3.up * verticalSpeed) * Time.deltaTime);
    }

    public float GetCurrentSpeed()
    {
        return currentSpeed;
    }
}
