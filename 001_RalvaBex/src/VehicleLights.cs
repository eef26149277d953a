using UnityEngine;

/// <summary>
/// Responsible for turning on and off lights on the vehicle.
/// </summary>
public class VehicleLights : MonoBehaviour
{
    // <summary>
    // A container that holds all gameobject lights
    [SerializeField]
    GameObject allLightsContainer;

    // <summary>
    // Container to lights in the headlights of the vehicle.
    [SerializeField]
    GameObject[] headLights;

    // <summary>
    // Container to lights in the backlights of the vehicle.
    [SerializeField]
    GameObject[] backLights;

    // <summary>
    // Container to lights in the brake lights of the vehicle.
    public GameObject containerBrakeLights;

    // <summary>
    // Container to lights in the reverse lights of the vehicle.
    public GameObject containerReverseLights;

    // <summary>
    // Container to lights in the main lights of the vehicle.
    public GameObject containerMainLights;

    // <summary>
    // Container to lights in the work lights of the vehicle.
    public GameObject containerWorkLights;

    // <summary>
    // Container to lights in the roof beacon lights of the vehicle.
    public GameObject containerRoofBeaconLights;

    // <summary>
    // Container to lights in the left signal light of the vehicle.
    public GameObject containerTurnLightsLeft;

    // <summary>
    // Container to lights in the right signal light of the vehicle.
    public GameObject containerTurnLightsRight;

    // <summary>
    // PlayerVehicle reference
    private PlayerVehicle owner;

    // <summary>
    // PlayerVehicleMovement reference
    private PlayerVehicleMovement vehicleMovement;
    
    // <summary>
    // PlayerVehicleMovement.VehicleActionHandler reference
    private PlayerVehicleMovement.VehicleActionHandler vehicleActionHandler;

    // <summary>
    // PlayerVehicle was signal light on in last tick
    private bool wasSignalLightOn = false;

    // <summary>
    // Stores the state of the signal lights that are flickering
    private bool flickerLightState = false;

    // <summary>
    // Stores the cooldown to see when we should change flick state for the signals lights.
    private float signalLightFlickerCooldown = 0f;

    // <summary>
    // Flick rate for the on state 
    private float signalLightFlickerRateOn = 0.5f;

    // <summary>
    // Flick rate for the off state 
    private float signalLightFlickerRateOff = 0.3f;

    /// <summary>
    /// Will disable all lights of the vehicle.
    /// </summary>    
    void Start()
    {
	    // Every light starts off until SetVehicleReference gives an owner and Update applies its
	    // state.
	    DisableAll();
    }

    /// <summary>
    /// Sets the PlayerVehicle owner instance. It also sets the PlayerVehicleMovement component instance reference and
    /// the PlayerVehicleMovement.VehicleActionHandler component instance reference.
    /// </summary>
    /// <param name="owner">The new PlayerVehicle reference to set.</param>    
    public void SetVehicleReference(PlayerVehicle owner)
    {
        this.owner = owner;

        // If we have an instance, then set the owner's component references.
        if (owner != null)
        {
            vehicleMovement = owner.vehicleMovement;
            // This can still be null here; Update retries the lookup each frame until it is set.
            vehicleActionHandler = vehicleMovement.vehicleActionHandler;
        } 
        else
        {
            // If we dont have an instance, reset the component references and disable all lights.
            vehicleMovement = null;
            vehicleActionHandler = null;

            DisableAll();
        }
    }

    /// <summary>
    /// Disables all lights on the PlayerVehicle.
    /// </summary>      
    void DisableAll()
    {
        GUIUtil.SetActive(containerBrakeLights, false);
        GUIUtil.SetActive(containerReverseLights, false);
        GUIUtil.SetActive(containerMainLights, false);
        GUIUtil.SetActive(containerWorkLights, false);
        GUIUtil.SetActive(containerRoofBeaconLights, false);
        GUIUtil.SetActive(containerTurnLightsLeft, false);
        GUIUtil.SetActive(containerTurnLightsRight, false);

        for (int i = 0; i < headLights.Length; i++)
        {
            GUIUtil.SetActive(headLights[i], false);
        }

        for (int i = 0; i < backLights.Length; i++)
        {
            GUIUtil.SetActive(backLights[i], false);
        }

        // Resetting the flicker state means blinking restarts from the off phase after the lights
        // were turned off.
        signalLightFlickerCooldown = 0;
        flickerLightState = false;
    }

    /// <summary>
    /// Updates the lights each tick to match the current state of the PlayerVehicle.
    /// </summary>
    void Update()
    {
        if (owner == null)
        {
            return;
        }

        if (vehicleMovement == null)
        {
            return;
        }

        if (vehicleActionHandler == null)
        {
            vehicleActionHandler = vehicleMovement.vehicleActionHandler;
            return;
        }

        // Lights of a vehicle the player is not driving are kept off; if no player group exists
        // the lights keep following the owner.
        if (SingleSceneSingleton<PlayerGroupManager>.Exists && PlayerGroupManager.PlayerGroup != null &&
            PlayerGroupManager.PlayerGroup.vehicle != owner)
        {
            DisableAll();
            return;
        }

        GUIUtil.SetActive(containerReverseLights, vehicleMovement.ShouldShowReverseLights());

        GUIUtil.SetActive(containerBrakeLights, vehicleMovement.ShouldShowBreakLights());
        GUIUtil.SetActive(containerMainLights, vehicleActionHandler.IsMainLightOn);
        GUIUtil.SetActive(containerWorkLights, vehicleActionHandler.IsWorkLightOn);
        GUIUtil.SetActive(containerRoofBeaconLights, vehicleActionHandler.IsRoofLightOn);

        for (int i = 0; i < headLights.Length; i++)
        {
            // Headlights light up for either the main lights or the work lights.
            GUIUtil.SetActive(headLights[i], vehicleActionHandler.IsMainLightOn || vehicleActionHandler.IsWorkLightOn);
        }

        for (int i = 0; i < backLights.Length; i++)
        {
            // Back lights show for either reversing or braking.
            GUIUtil.SetActive(backLights[i], vehicleMovement.ShouldShowReverseLights() || vehicleMovement.ShouldShowBreakLights());
        }

        UpdateSignalLights(vehicleActionHandler);
    }

    // <summary>
    // Updates the state of the signal lights. We want them to flicker if one of them is activated.
    private void UpdateSignalLights(PlayerVehicleMovement.VehicleActionHandler vehicleActionHandler)
    {
        var isSignalLightOn = vehicleActionHandler.IsLeftSignalOn || vehicleActionHandler.IsRightSignalOn;
        // When the cooldown runs out, the current flicker state is applied and then flipped, so
        // each switch shows one phase for its rate.
        if (signalLightFlickerCooldown <= 0)
        {
            // Flick the signal light on and off on a time interval.
            var isLeftContainerEnabled = vehicleActionHandler.IsLeftSignalOn || vehicleActionHandler.IsHazardLightOn;
            var isRightContainerEnabled = vehicleActionHandler.IsRightSignalOn || vehicleActionHandler.IsHazardLightOn;
            
            GUIUtil.SetActive(containerTurnLightsLeft, isLeftContainerEnabled && flickerLightState);
            GUIUtil.SetActive(containerTurnLightsRight, isRightContainerEnabled && flickerLightState);

            // The value is chosen before the flip: after showing the on phase it waits 0.5 s,
            // after the off phase 0.3 s.
            signalLightFlickerCooldown = flickerLightState ? signalLightFlickerRateOn : signalLightFlickerRateOff;
            flickerLightState = !flickerLightState;
        } 
        else
        {
            // Update the cooldown until the next switch of the light state.
            signalLightFlickerCooldown -= Time.deltaTime;
        }

        // Reset the light state flag if the signals light is fired again.
        // Otherwise the light flicker speed may change.
        if (!wasSignalLightOn && isSignalLightOn)
        {
            // A new activation starts in the on phase after a full on delay, so the first blink
            // timing is the same every time.
            signalLightFlickerCooldown = signalLightFlickerRateOn;
            flickerLightState = true;
        }
        else if (wasSignalLightOn && !isSignalLightOn)
        {
            // Turning the signal off makes the next frame apply the off phase straight away.
            signalLightFlickerCooldown = 0f;
            flickerLightState = false;
        }

        // Set the signal light events of this tick.
        wasSignalLightOn = isSignalLightOn;
    }
}
