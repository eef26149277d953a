/*
 * Drives the on-foot first-person camera: it reads look and move input, pitches the camera, yaws
 * the player movement transform and applies head bobbing. Start registers the camera with its
 * owning PlayerGroup, first waiting for GameWorldManager when the scene was entered from another
 * scene. Update then runs each frame only while the GUI manager exists and shows no blocking UI.
 * Input is read first, so the rotation and bobbing steps use this frame's axis values.
 */
using System.Collections;
using UnityEngine;
using FENRIREX;

public class PlayerCamera : MonoBehaviour
{
    [SerializeField]
    private float minimumY = -60f;

    [SerializeField]
    private float maximumY = 60f;

    public PlayerGroup owner;

    /// <summary>
    /// Scales controller stick input, which is also multiplied by deltaTime; mouse input is used
    /// unscaled.
    /// </summary>
    [SerializeField]
    private float controllerRotateModifier;

    private float rotationY;

    /// <summary>
    /// Phase fed to Mathf.Sin for bobbing. It is reset to 0 whenever the player stands still or
    /// leaves the ground.
    /// </summary>
    private float timer;

    [SerializeField]
    private float bobbingSpeed = 0.18f;

    [SerializeField]
    private float bobbingAmount = 0.2f;

    /// <summary>
    /// Resting local height of the camera; bobbing offsets it up and down from here.
    /// </summary>
    [SerializeField]
    private float midpoint = 2f;

    private float lookYAxis;

    private float lookXAxis;

    private float horizontalMovement;

    private float verticalMovement;

    private Rewired.Player PlayerInput
    {
        get
        {
            return SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer();
        }
    }

    private InGameGUIManager InGameGUIManager
    {
        get
        {
            return SingleSceneSingleton<InGameGUIManager>.Instance;
        }
    }

    private PlayerGroupManager PlayerGroupManager
    {
        get
        {
            return SingleSceneSingleton<PlayerGroupManager>.Instance;
        }
    }

    private PlayerGroup PlayerGroup
    {
        get
        {
            return PlayerGroupManager.PlayerGroup;
        }
    }

    private IEnumerator Start()
    {
        if (TSSceneManager.DidLoadFromOtherScene)
        {
            while (SingleSceneSingleton<GameWorldManager>.Instance == null)
            {
                yield return null;
            }
        }
        // Runs after the wait, so the owner only gets this camera once the world manager exists in
        // a cross-scene load.
        owner.playerCamera = this;
        yield break;
    }

    private void Update()
    {
        if (this.InGameGUIManager != null && !this.InGameGUIManager.HasBlockingUI())
        {
            UpdateInput();
            HandleRotations();
            // Bobbing is skipped in a vehicle, leaving the camera's local position as it last was.
            if (!owner.IsPlayerInVehicle)
            {
                HandleHeadBobbing();
            }
        }
    }

    private void UpdateInput()
    {
        // Zeroing every axis when the game state is off or there is no player stops rotation and
        // lets bobbing settle at the midpoint.
        if (SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState && PlayerInput != null)
        {
            if (!SingleSceneSingleton<TSInput.TSInputManager>.Instance.IsPrimaryUsingController())
            {
                lookYAxis = PlayerInput.GetAxis("CharacterLookY");
                lookXAxis = PlayerInput.GetAxis("CharacterLookX");
            }
            else
            {
                lookYAxis = PlayerInput.GetAxis("CharacterLookY") * controllerRotateModifier * Time.deltaTime;
                lookXAxis = PlayerInput.GetAxis("CharacterLookX") * controllerRotateModifier * Time.deltaTime;
            }
            horizontalMovement = PlayerInput.GetAxis("CharacterHorizontal");
            verticalMovement = PlayerInput.GetAxis("CharacterVertical");
        }
        else
        {
            lookYAxis = 0f;
            lookXAxis = 0f;
            horizontalMovement = 0f;
            verticalMovement = 0f;
        }
    }

    private void HandleRotations()
    {
        rotationY += lookYAxis;
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
        // Input is negated so positive look Y tilts up. Example: rotationY 55 plus input 10 clamps
        // to 60, giving local X of -60.
        base.transform.localEulerAngles = new Vector3(-rotationY, base.transform.localEulerAngles.y, 0f);
        // Yaw turns the movement transform around world up rather than the camera, so looking
        // sideways turns the whole player.
        owner.playerMovement.transform.Rotate(new Vector3(0f, lookXAxis, 0f), Space.World);
    }

    private void HandleHeadBobbing()
    {
        float wave = 0f;
        float horizontal = horizontalMovement;
        float vertical = verticalMovement;
        if ((Mathf.Abs(horizontal) == 0f && Mathf.Abs(vertical) == 0f) || !owner.playerMovement.isGrounded)
        {
            timer = 0f;
        }
        else
        {
            // Sin is sampled before the timer advances, so the first moving frame gives 0 and
            // holds the camera at the midpoint.
            wave = Mathf.Sin(timer);
            // The phase advances faster as the player moves faster.
            timer += this.bobbingSpeed * this.PlayerGroup.playerMovement.GetCurrentSpeed() * Time.deltaTime;
            if (timer > 6.28318548f)
            {
                // Subtracting the constant keeps timer bounded during long walks.
                timer -= 6.28318548f;
            }
        }
        if (wave != 0f)
        {
            float bobHeight = wave * this.bobbingAmount;
            float inputAmount = Mathf.Abs(horizontal) + Mathf.Abs(vertical);
            inputAmount = Mathf.Clamp(inputAmount, 0f, 1f);
            // Example: wave 0.5, amount 0.2, inputs 0.3 and 0.4 give 0.1 times 0.7, a bob of 0.07
            // and a height of 2.07 at midpoint 2.
            bobHeight *= inputAmount;
            base.transform.localPosition = new Vector3(0f, this.midpoint + bobHeight, 0f);
        }
        else
        {
            base.transform.localPosition = new Vector3(0f, this.midpoint, 0f);
        }
    }

    public Vector2 GetMinMaxYFirstPerson()
    {
        return new Vector2(minimumY, maximumY);
    }
}
