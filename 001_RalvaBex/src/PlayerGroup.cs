/*
 * Keeps track of whether the player is on foot or driving and switches between the two states.
 * Entering either state first tears down the current one. It then moves the shared camera under
 * the new anchor, activates the matching movement, and raises the matching bool callback, plus the
 * enter or exit event for vehicles. Position, rotation and forward queries follow the vehicle's
 * rigidbody while vehicle is set and the on-foot character otherwise. IsPlayerInVehicle,
 * IsPlayerVehicleAvailable and PlayerVehicle all derive from that same field.
 */
using System;
using UnityEngine;

public class PlayerGroup : MonoBehaviour
{
    // Events
    public delegate void PlayerVehicleEvent(PlayerGroup playerGroup, PlayerVehicle playerVehicle);
    /// <summary>
    /// Vehicle events pass both this group and the vehicle involved, unlike the bool callbacks
    /// below.
    /// </summary>
    public event PlayerVehicleEvent onPlayerExitVehicle;
    public event PlayerVehicleEvent onPlayerEnterVehicle;
    //public action is used to notify other components rather than altering components directly.
    //This prevents the need for anywhere else to need to access this script. It just says onVehicle = true/false so
    //other components know what is happening. The coolio way is sending an instance of a script but then it couples that script to everything else.
    public Action<bool> OnCharacterInOut;
    public Action<bool> OnVehicleInOut;

    public Camera currentCamera;
    public PlayerCamera playerCamera;
    public VehicleCamera vehicleCamera;
    public PlayerMovement playerMovement;
    public PlayerStamina playerStamina;
    public PlayerInputHandler playerInputHandler;
    public MapMarker mapMarker;
    private PlayerData playerData;

    /// <summary>
    /// Null while on foot; set by EnterVehicle and cleared by LeaveVehicle.
    /// </summary>
    [HideInInspector] public PlayerVehicle vehicle;

    public bool IsPlayerInVehicle { get { return vehicle != null; } }

    private System.Collections.IEnumerator Start()
    {
        // Waits for the tree system singleton, then hands it the player camera.
        while (TreeSystem.Instance == null)
        {
            yield return null;
        }
            TreeSystem.Instance.SetCamera(currentCamera);
    }

    public void SetPlayerData(PlayerData playerData)
    {
        this.playerData = playerData;
    }

    public Vector3 GetPlayerLocation()
    {
        if (vehicle == null)
        {
            return playerMovement.transform.position;
        }
        else
        {
            // While driving, the pose comes from the vehicle's rigidbody transform instead of the
            // character.
            return vehicle.vehicleRB.transform.position;
        }
    }

    public Quaternion GetPlayerRotation()
    {
        if (vehicle == null)
        {
            return playerMovement.transform.rotation;
        }
        else
        {
            return vehicle.vehicleRB.transform.rotation;
        }
    }

    public Vector3 GetPlayerForward()
    {
        if (vehicle == null)
        {
            return playerMovement.transform.forward;
        }
        else
        {
            return vehicle.vehicleRB.transform.forward;
        }
    }

    public void EnterFirstPerson(Vector3 location)
    {
        // First, check if the player is still in a vehicle (should not ever happen because of vehicle exit position validation)
        if (vehicle != null)
        {
            // Leaving the vehicle restores its interactable and detaches the vehicle camera before
            // the character camera takes over.
            LeaveVehicle();
        }

        // Set player position
        playerMovement.transform.position = location;

        // Toggle camera on and off
        playerCamera.gameObject.SetActive(true);
        playerMovement.isActivated = true;
        SetCurrentCamera(playerCamera.transform);
        // Raised after the camera and movement are active, so listeners see the character ready.
        RaiseCharacterInOut(true);
    }

    void LeaveFirstPerson()
    {
        playerCamera.gameObject.SetActive(false);
        playerMovement.isActivated = false;
        RaiseCharacterInOut(false);
    }

    private System.Collections.IEnumerator EnableCharacterDetectCollisionsRoutine()
    {
        // Waits one frame before turning collision detection back on.
        yield return null;
        playerMovement.characterController.detectCollisions = true;
    }

    public void EnterVehicle(PlayerVehicle playerVehicle)
    {
        // First, check if the player is still in a vehicle or on foot
        if (vehicle == null)
        {
            // Tears down whichever state is current before the vehicle is set up.
            LeaveFirstPerson();
        }
        else
        {
            LeaveVehicle();
        }

        vehicle = playerVehicle;

        // Hides the vehicle's own interactable while it is driven; LeaveVehicle shows it again.
        vehicle.InteractableObject.gameObject.SetActive(false);

        vehicleCamera.gameObject.SetActive(true);
        
        vehicleCamera.UpdatePlayerCarInfo();
        vehicleCamera.Reset();
        SetCurrentCamera(vehicleCamera.transform);

        // Parent vehicle
        playerVehicle.transform.SetParent(transform);

        // Activate VehicleMovement
        playerVehicle.OnVehicleEntered();
        // Movement is switched on only after the vehicle is parented under this group and the
        // camera is attached.
        playerVehicle.vehicleMovement.SetActivated(true);

        if (SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            // Clears any interactable prompt still on screen.
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
        }
        
        RaiseVehicleInOut(true);
        TriggerOnVehicleEnterEvent(playerVehicle);
    }

    private void LeaveVehicle()
    {
        // Does nothing without a vehicle or without an EquipmentManager, since the vehicle is
        // reparented under it.
        if (vehicle == null || !SingleSceneSingleton<EquipmentManager>.Exists)
        {
            return;
        }

        // Unparent vehicle
        vehicle.InteractableObject.gameObject.SetActive(true);

        vehicleCamera.gameObject.SetActive(false);
        vehicleCamera.DetachCamera();

        vehicle.vehicleMovement.SetActivated(false);
        vehicle.vehicleMovement.ResetInput();
        vehicle.transform.SetParent(EquipmentManager.Instance.transform);

        // vehicle is cleared before the events fire, so handlers already see the player on foot,
        // and the exited vehicle is passed along explicitly.
        var exitedVehicle = vehicle;
        vehicle = null;

        RaiseVehicleInOut(false);
        TriggerOnVehicleExitEvent(exitedVehicle);
    }

    private void SetCurrentCamera(Transform parentTransform)
    {
        // Zeroing the local pose puts the camera exactly on the new anchor, the player camera or
        // vehicle camera transform.
        var camTransform = currentCamera.transform;
        camTransform.parent = parentTransform;
        camTransform.localPosition = Vector3.zero;
        camTransform.localRotation = Quaternion.identity;
    }

    public PlayerData PlayerData => playerData;

    public bool IsPlayerVehicleAvailable => vehicle != null;

    public PlayerVehicle PlayerVehicle => vehicle;

    /// <summary>
    /// Null when no GameWorldManager singleton exists, instead of failing.
    /// </summary>
    GameWorldManager GameWorldManager => SingleSceneSingleton<GameWorldManager>.Exists ? SingleSceneSingleton<GameWorldManager>.Instance : null;

    public void RaiseCharacterInOut(bool state)
    {
      if (OnCharacterInOut != null)
      {
        OnCharacterInOut(state);
      }
    }

    public void RaiseVehicleInOut(bool state)
    {
      if (OnVehicleInOut != null)
      {
        OnVehicleInOut(state);
      }
    }

    private void TriggerOnVehicleExitEvent(PlayerVehicle playerVehicle)
    {
        if (onPlayerExitVehicle != null)
        {
            onPlayerExitVehicle(this, playerVehicle);
        }
    }

    private void TriggerOnVehicleEnterEvent(PlayerVehicle playerVehicle)
    {
        if (onPlayerEnterVehicle != null)
        {
            onPlayerEnterVehicle(this, playerVehicle);
        }
    }
    
}
