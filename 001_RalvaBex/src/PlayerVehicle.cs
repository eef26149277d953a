/*
 * Runs one drivable vehicle. On Awake it looks up its datasheet row and collects its rigidbodies
 * and colliders. Coroutines then wait for the scene managers before giving the vehicle fallback
 * save data, a map marker type and extra components. While enabled it listens to the player
 * group's in/out event to toggle the map marker, the interactor and the frozen state. Update reads
 * the primary player's input to leave the vehicle or forward interaction presses, and records the
 * vehicle's pose. FixedUpdate counts how long the vehicle stands still on ground without throttle,
 * then sleeps it by making bodies kinematic; throttle or motion wakes it.
 */
using Opencoding.Console;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake fetches both of these with GetComponent and uses them without null checks, so Unity adds
/// them next to this component.
/// </summary>
[RequireComponent(typeof(PlayerVehicleMovement),typeof(FuelTank))]
public class PlayerVehicle : MonoBehaviour
{
    public PlayerVehicleMovement vehicleMovement { get; private set; }
    /// <summary>
    /// Every rigidbody under this object, inactive ones included. Filled by Initialize and used by
    /// the sleep, freeze and drag code.
    /// </summary>
    public Rigidbody[] Rigidbodies { get; private set; }
    /// <summary>
    /// Subset of Rigidbodies whose transform name lacks "hitch", in any case. Only these are made
    /// kinematic when the vehicle sleeps with the player inside.
    /// </summary>
    public List<Rigidbody> FreezableRigidbodies { get; private set; }
    public List<Collider> Colliders { get; private set; }
    /// <summary>
    /// Datasheet row found by typeIdentifier in Awake, or the first row when no row matches.
    /// </summary>
    public DataVehicle SheetData { get; private set; }
    public InteractableObject InteractableObject { get { return interactableObject; } }
    [HideInInspector]
    public List<Vector3> startPositionsRigidbodies = new List<Vector3>();
    [HideInInspector]
    public List<Quaternion> startRotationsRigidbodies = new List<Quaternion>();
    /// <summary>
    /// Starts true, so SetSleep(true) does nothing until a WakeUp has first set it to false.
    /// </summary>
    private bool isSleeping = true;
    [Tooltip("The identifier that is also used in the datasheet. Will be used for setting other variables like max speed, motor torque and also the icon.")]
    public string typeIdentifier;
    [Tooltip("Attachment controller for the front attachments.")]
    public PlayerVehicleAttachmentController frontAttachmentController;
    [Tooltip("Attachment controller for the back attachments.")]
    public PlayerVehicleAttachmentController backAttachmentController;
    [Tooltip("The vehicle’s wheels.")]
    public WheelController[] wheels;
    [Tooltip("The Main Rigidbody used for the vehicle.")]
    public Rigidbody vehicleRB;
    [Tooltip("The center of mass for the vehicle.")]
    [SerializeField]
    private Transform centerOfMass;
    [Tooltip("The frontloader prefab for this vehicle.")]
    public FrontLoaderController frontLoaderPrefab;
    public FrontLoaderController frontLoaderController { get; set; }
    [Tooltip("The transform of a frontloader.")]
    public Transform frontLoaderPivot;
    [Tooltip("The fuel tank used for the vehicle, can be left empty if there is no fueltank")]
    public FuelTank fuelTank;
    [Tooltip("A transform that will be used as rotation point for the vehicle camera.")]
    public Transform cameraPivot;
    [Tooltip("A transform that will be used as rotation point for the first person camera.")]
    public Transform cameraPivotFirstPerson;
    [Tooltip("Animator containing animations for the vehicle.")]
    public Animator Animator;
    [Tooltip("The interactable zone that’s attached to the Vehicle RB, which will be used for interacting with the vehicle.")]
    [SerializeField]
    private InteractableObject interactableObject;
    [SerializeField]
    private LayerMask groundLayer;
    public VehicleExitPlacement vehicleExitPlacement;
    [SerializeField]
    private float goToSleepTime = 1.5f;
    [SerializeField]
    private MapMarker mapMarker;
    public DirtHandler dirtHandler;
    [SerializeField]
    private PlayerVehicleInteractor playerVehicleInteractor;

    public GameObject centerOfGameObjectPointer;

    [SerializeField]
    private List<Rigidbody> IgnoreSleep = null;
    /// <summary>
    /// Accumulates fixedDeltaTime while the vehicle is still and grounded; motion, throttle or
    /// leaving the ground reset it to zero.
    /// </summary>
    private float currentGoSleepTime = 0;

    /// <summary>
    /// Datasheet base horsepower plus the stored engine upgrade, e.g. 120 base with additionalHP 30
    /// gives 150. PlayerVehicleData must be set.
    /// </summary>
    public int HorsePower { get { return SheetData.horsepower + PlayerVehicleData.additionalHP; } }
    public bool isHornEnabled { get; private set; } = false;

    public PlayerVehicleData PlayerVehicleData;

    public Action<bool> OnVehicleInOut;

    /// <summary>
    /// Refreshed from the interactor every Update before its three button checks.
    /// </summary>
    private string interactionActionKey;
    /// <summary>
    /// All child renderers, inactive ones included, cached for repainting.
    /// </summary>
    private Renderer[] renderers;

    public VehicleLights vehicleLights { get; private set; }

    private void Awake()
    {
        // Replaces any inspector value with the component on this object.
        fuelTank = GetComponent<FuelTank>();
        vehicleMovement = GetComponent<PlayerVehicleMovement>();
        // Must be filled before the colour refresh below, which iterates this array.
        renderers = GetComponentsInChildren<Renderer>(true);
        // VehicleLights is optional; when present it gets a back reference to this vehicle.
        vehicleLights = GetComponent<VehicleLights>();
        if(vehicleLights != null)
        {
            vehicleLights.SetVehicleReference(this);
        }


        SheetData = DataSheet.VehicleModel.GetById(typeIdentifier);
        // An unknown identifier falls back to row 0 with a warning instead of leaving SheetData
        // null, which later code reads without checks.
        if (SheetData == null)
        {
            SheetData = DataSheet.VehicleModel.data[0];
            Debug.LogWarning("Identifier not found! Using data of first datasheet entry.");
        }

        // Without save data assigned yet, this paints the datasheet default colour.
        RefreshMainColorForRenderers();

        // Sheet data reaches the fuel tank and movement before Initialize deactivates movement and
        // resets its input.
        fuelTank.SetSheetData(SheetData);
        vehicleMovement.SetSheetData(SheetData);
        Initialize();
    }

    /// <summary>
    /// Runs as a coroutine. It waits until a player group exists and the equipment and time
    /// managers are loaded, because the fallback data below needs the current in-game date.
    /// </summary>
    private IEnumerator Start()
    {
        while (PlayerGroup == null)
        {
            yield return null;
        }
        yield return EquipmentManager.WaitForLoaded();
        yield return TimeManager.WaitForLoaded();

        //Anti exploit
        var isKnownByManager = EquipmentManager.Instance.vehicles.Contains(this);
        // A vehicle not registered with the equipment manager gets new data with an empty guid and
        // its own storage, so the storage access below has an object to use.
        if (!isKnownByManager)
        {
            var storage = new FarmStorage();
            SetPlayerVehicleData(new PlayerVehicleData(string.Empty,typeIdentifier,false,false,false,null, 99999, 0, 0, 0, TimeManager.Instance.DateTime, Vector3.zero, Quaternion.identity, storage, 0));
        }

        // Capacity is set from the datasheet on every start, whatever the data held before.
        this.PlayerVehicleData.storage.SetStorage(SheetData.storageCapacity);

        // The marker is named from the sheet. Its type depends on whether the vehicle is in the
        // player's owned list, checked only after the map manager is loaded.
        if (mapMarker != null)
        {
            mapMarker.dynamicName = SheetData.nameKey;
            yield return MapManager.WaitForLoaded();
            var isPlayerOwned = EquipmentManager.GetPlayerOwnedVehicles().Contains(this);
            if (isPlayerOwned)
            {
                mapMarker.SetMarkerType("map_player_vehicle");
            }
            else
            {
                mapMarker.SetMarkerType("map_vehicle");
            }
        }

        if(playerVehicleInteractor != null)
        {
            // The interactor starts hidden; OnVehicleInOutTriggered shows it only while the player
            // sits in this vehicle.
            playerVehicleInteractor.gameObject.SetActive(false);
        }

        // Start runs once per component, so one AttachmentStorageTransfer is added per vehicle
        // instance.
        gameObject.AddComponent<AttachmentStorageTransfer>();

        //Add new interacting thingy
        InteractingChangerVehicleRefuelWhenEmpty interactingChanger;
        // Adds a refuel-when-empty interaction to the interactable object, using the same
        // GMVerticalInOut button that enters and leaves.
        InteractingChangerVehicleRefuelWhenEmpty.AttemptAddComponent(interactableObject.gameObject, PlayerVehicleData, "GMVerticalInOut", "action_fillfueltank_vehicle", out interactingChanger);
    }

    /// <summary>
    /// Handler for the player group's in/out event. state is the group's in-vehicle flag, while
    /// IsPlayerInThisVehicle tells whether that vehicle is this one. So the marker is hidden only
    /// while the player is in this vehicle.
    /// </summary>
    private void OnVehicleInOutTriggered(bool state)
    {
        var isPlayerInThis = IsPlayerInThisVehicle;

        if (isPlayerInThis && mapMarker != null)
        {
            mapMarker.enabled = false;
        }
        else if (mapMarker != null)
        {
            mapMarker.enabled = true;
        }

        if (playerVehicleInteractor != null)
        {
            playerVehicleInteractor.gameObject.SetActive(isPlayerInThis);
        }

        // Any exit ends front loader control, even when the player left a different vehicle.
        if (!state)
        {
            vehicleMovement.isControllingFrontloader = false;
        }

        // When the object is inactive, physics is left alone; the marker and interactor updates
        // above have still run.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // A sleeping vehicle the player is not in gets constraints and wheel colliders off. An
        // awake one is left to the FixedUpdate sleep timer.
        if (!isPlayerInThis && isSleeping)
        {
            FreezeMovement();
            DisableWheels();
        }

        CheckAttachmentStorageGrayedOut();
        UpdateStorageUI();
    }

    public void OnVehicleEntered()
    {
        // If the enter button went down this frame, didJustEnter blocks Update's input handling
        // until that button is released, so the press that entered does not count as a leave
        // press.
        if(PlayerInput.GetButtonDown("GMVerticalInOut"))
        {
            didJustEnter = true;
        }

        // EnableWheels and UnFreezeMovement run even when WakeUp returns early or finds the
        // vehicle already awake.
        WakeUp();
        EnableWheels();
        UnFreezeMovement();
    }

    private void OnEnable()
    {
        // Binding runs in a coroutine because the player group and managers may not exist yet when
        // the object is enabled.
        StartCoroutine(VehicleInOutEventBinding());
        CheckAttachmentStorageGrayedOut();
    }

    private IEnumerator VehicleInOutEventBinding()
    {
        while (PlayerGroup == null)
        {
            yield return null;
        }
        yield return EquipmentManager.WaitForLoaded();
        yield return TimeManager.WaitForLoaded();

        //Anti exploit
        var isKnownByManager = EquipmentManager.Instance.vehicles.Contains(this);
        if (!isKnownByManager)
        {
            var storage = new FarmStorage();
            SetPlayerVehicleData(new PlayerVehicleData(string.Empty, typeIdentifier, false, false, false, null, 99999, 0, 0, 0, TimeManager.Instance.DateTime, Vector3.zero, Quaternion.identity, storage, 0));
        }

        // OnDisable removes this subscription. The event is then raised once with the current
        // in-vehicle flag, which runs every subscriber, so this vehicle's state is brought in line
        // at once.
        PlayerGroup.OnVehicleInOut += OnVehicleInOutTriggered;

        //after binding call it once
        PlayerGroup.OnVehicleInOut.Invoke(PlayerGroup.IsPlayerInVehicle);
    }

    /// <summary>
    /// Set by OnApplicationQuit, so OnDisable skips unbinding, leaving and unhitching during
    /// shutdown.
    /// </summary>
    bool applicationQuitting = false;
    private void OnApplicationQuit()
    {
        applicationQuitting = true;
    }

    private void OnDisable()
    {
        // Disabling while the player is inside sends the player out first, so the player is not
        // left in a vehicle that is gone.
        if (PlayerGroup != null && !applicationQuitting)
        {
            PlayerGroup.OnVehicleInOut -= OnVehicleInOutTriggered;

            //Always leave when disabled and you are in the vehicle(because means a vehicle was destroyed while you are inside)
            if (IsPlayerInThisVehicle)
            {
                LeaveVehicle();
            }

            // Connected hitches on either end are unlinked at once, so attachments are not left
            // joined to a disabled vehicle.
            if (frontAttachmentController != null && frontAttachmentController.ConnectedHitch != null)
                frontAttachmentController.ConnectedHitch.TryUnlinkInstant();

            if (backAttachmentController != null && backAttachmentController.ConnectedHitch != null)
                backAttachmentController.ConnectedHitch.TryUnlinkInstant();
        }
    }

    /// <summary>
    /// Set by OnVehicleEntered and cleared when the in/out button is released.
    /// </summary>
    private bool didJustEnter = false;
    /// <summary>
    /// True from a button-down made with no blocking UI until the next release. Leaving needs it,
    /// so a press that began inside a blocking UI cannot exit the vehicle.
    /// </summary>
    private bool pressedOutsideBlockingUI = false;
    private void Update()
    {
        // Input is read only in the global game state, with no popup open and a primary player
        // present. The save-data steps below run regardless.
        if (SingleSceneSingleton<GameWorldManager>.Exists && SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState && !TSPopup.IsShowingPopup() && PlayerInput != null)
        {
            // Release is checked before the early return, so didJustEnter clears on the same frame
            // the entering press is released.
            if (PlayerInput.GetButtonUp("GMVerticalInOut"))
            {
                didJustEnter = false;
            }
            
            if (didJustEnter)
            {
                return;
            }

            if (PlayerInput.GetButtonDown("GMVerticalInOut") && !InGameGUIManager.Instance.HasBlockingUI())
            {
                pressedOutsideBlockingUI = true;
            }
            else if (PlayerInput.GetButtonUp("GMVerticalInOut"))
            {
                pressedOutsideBlockingUI = false;
            }

            // A short press of the in/out button leaves only if that press started outside a
            // blocking UI. The interactor is then reset.
            if (PlayerGroup != null && IsPlayerInThisVehicle && PlayerInput.GetButtonShortPressDown("GMVerticalInOut"))
            {
                if (pressedOutsideBlockingUI)
                {
                    LeaveVehicle();
                    if (playerVehicleInteractor != null)
                    {
                        playerVehicleInteractor.ResetInteractor();
                    }
                }
            }

            if (playerVehicleInteractor != null)
            {
                // The key can change with the interactor's state, so it is fetched anew before the
                // down, held and up checks.
                interactionActionKey = playerVehicleInteractor.GetInteractionActionKey();
                if (PlayerInput.GetButtonDown(interactionActionKey))
                {
                    playerVehicleInteractor.OnInteractingPressed();
                }

                if (PlayerInput.GetButton(interactionActionKey))
                {
                    playerVehicleInteractor.OnContinuesInteractingPressed();
                }

                if (PlayerInput.GetButtonUp(interactionActionKey))
                {
                    playerVehicleInteractor.OnInteractingUp();
                }
            }
        }

        // Pose recording and the storage UI both read save data.
        if (PlayerVehicleData == null)
        {
            return;
        }

        // The main rigidbody's pose is copied into save data every frame, so it is current
        // whenever data is saved.
        PlayerVehicleData.SetLastLocation(vehicleRB.transform.position);
        PlayerVehicleData.SetLastRotation(vehicleRB.transform.rotation);

        // The horn turns off once the player group's vehicle is no longer this one.
        if (SingleSceneSingleton<PlayerGroupManager>.Exists && isHornEnabled && PlayerGroup.vehicle != this)
        {
            DisableHorn();
        }

        CheckAttachmentStorageGrayedOut();
        UpdateStorageUI();
    }

    /// <summary>
    /// Static, so all vehicles share it for the single GUI storage indicator. One vehicle can clear
    /// a grey-out set while driving another.
    /// </summary>
    private static bool isGrayedOut = false;

    private void CheckAttachmentStorageGrayedOut()
    {
        if (!SingleSceneSingleton<FarmlandManager>.Exists)
        {
            return;
        }

        // Resolved before the jobs check, but only used once JobsManager exists too.
        var currentField = FarmLandManager.GetCurrentPlayerStandingOnFarmField();

        if (!SingleSceneSingleton<JobsManager>.Exists)
        {
            return;
        }

        var jobData = JobsManager.GetJobInformation();

        // Grey out when driving this vehicle on a field the player does not own that is not the
        // current job's field. A foreign field with no job greys out, as does a job on another
        // field; the job's own field does not.
        if (PlayerGroup != null && IsPlayerInThisVehicle && currentField != null && !currentField.IsFieldOwnedByPlayer
            && (jobData.field == null || jobData.field != currentField))
        {
            isGrayedOut = true;
            SingleSceneSingleton<InGameGUIManager>.Instance.SetStorageIndicatorGrayedOut(true);
        }
        else if (PlayerGroup != null && IsPlayerInThisVehicle && isGrayedOut)
        {
            isGrayedOut = false;
            SingleSceneSingleton<InGameGUIManager>.Instance.SetStorageIndicatorGrayedOut(false);
        }
    }

    private void FixedUpdate()
    {
        //Stop the player on slopes with no player input
        CheckNeedToSleepFixedUpdate();
    }

    /// <summary>
    /// Puts the vehicle to sleep after goToSleepTime of stillness on ground with no throttle, and
    /// wakes it as soon as throttle or motion returns.
    /// </summary>
    private void CheckNeedToSleepFixedUpdate()
    {
        if (PlayerGroup == null)
        {
            return;
        }

        if (vehicleMovement.GetInputThrottle() == 0)
        {
            // sqrMagnitude below 0.1 means a speed below about 0.316 units per second.
            if (Mathf.Abs(vehicleRB.velocity.sqrMagnitude) < 0.1f)
            {
                if (!isSleeping)
                {
                    // A 0.5-unit sphere around the main body must touch groundLayer. Otherwise the
                    // timer restarts, so the vehicle does not sleep while nothing on that layer is
                    // that close.
                    Collider[] checkGround = Physics.OverlapSphere(vehicleRB.transform.position, 0.5f, groundLayer);
                    if (checkGround.Length > 0)
                    {
                        currentGoSleepTime += Time.fixedDeltaTime;
                        if (currentGoSleepTime > goToSleepTime)
                        {
                            Sleep();
                        }
                    }
                    else
                    {
                        currentGoSleepTime = 0;
                    }
                }
            }
            else
            {
                // Motion without throttle, such as rolling or being pushed, also restarts the
                // timer and wakes the vehicle.
                currentGoSleepTime = 0;
                if (isSleeping)
                {
                    WakeUp();
                }
            }
        }
        else
        {
            currentGoSleepTime = 0;
            if (isSleeping)
            {
                WakeUp();
            }
        }
    }

    /// <summary>
    /// Restarts the stillness timer and wakes the vehicle so it can fall or settle. FixedUpdate may
    /// sleep it again after goToSleepTime.
    /// </summary>
    public void Drop()
    {
        currentGoSleepTime = 0;
        WakeUp();
    }

    /// <summary>
    /// Ignored while the object is inactive.
    /// </summary>
    private void Sleep(float waitForSeconds = 0)
    {
        if (gameObject == null || !gameObject.activeSelf)
        {
            return;
        }
        SetSleep(true);
    }

    public void WakeUp()
    {
        if (gameObject == null || !gameObject.activeSelf)
        {
            return;
        }
        SetSleep(false);
    }

    /// <summary>
    /// Acts only when the state changes, so repeated calls with the same value do nothing.
    /// </summary>
    private void SetSleep(bool value)
    {
        if (isSleeping != value)
        {
            isSleeping = value;
            if (isSleeping)
            {
                // The main body uses Discrete detection while asleep and ContinuousDynamic once
                // awake.
                if (vehicleRB != null)
                {
                    vehicleRB.collisionDetectionMode = CollisionDetectionMode.Discrete;
                }
                // With the player inside, only non-hitch bodies are made kinematic, and
                // constraints and wheels stay as they are, so hitch bodies keep simulating.
                // Without the player, every body is made kinematic, constrained and its wheels
                // disabled.
                if (IsPlayerInThisVehicle)
                {
                    for (int i = 0; i < FreezableRigidbodies.Count; i++)
                    {
                        if (!IgnoreSleep.Contains(FreezableRigidbodies[i]))
                        { 
                            FreezableRigidbodies[i].isKinematic = true;
                            FreezableRigidbodies[i].interpolation = RigidbodyInterpolation.None;
                            FreezableRigidbodies[i].angularVelocity = Vector3.zero;
                            FreezableRigidbodies[i].velocity = Vector3.zero;
                            FreezableRigidbodies[i].collisionDetectionMode = CollisionDetectionMode.Discrete;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Rigidbodies.Length; i++)
                    {
                        if (!IgnoreSleep.Contains(Rigidbodies[i]))
                        {
                            Rigidbodies[i].isKinematic = true;
                            Rigidbodies[i].interpolation = RigidbodyInterpolation.None;
                            Rigidbodies[i].angularVelocity = Vector3.zero;
                            Rigidbodies[i].velocity = Vector3.zero;
                            Rigidbodies[i].collisionDetectionMode = CollisionDetectionMode.Discrete;
                        }
                    }
                    FreezeMovement();
                    DisableWheels();
                }
            }
            else
            {
                if (vehicleRB != null)
                {
                    vehicleRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                }

                // Waking restores every body not in IgnoreSleep, hitches included, with
                // interpolation for smooth motion.
                for (int i = 0; i < Rigidbodies.Length; i++)
                {
                    if (!IgnoreSleep.Contains(Rigidbodies[i]))
                    { 
                        Rigidbodies[i].isKinematic = false;
                        Rigidbodies[i].interpolation = RigidbodyInterpolation.Interpolate;
                        Rigidbodies[i].collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                    }
                }
                UnFreezeMovement();
                EnableWheels();
            }
        }
    }
    private void EnableWheels()
    {
        foreach (var wheel in wheels)
        {
            wheel.SetEnableColiderWheel(true);
        }
    }

    private void DisableWheels()
    {
        foreach (var wheel in wheels)
        {
            wheel.SetEnableColiderWheel(false);
        }
    }

    /// <summary>
    /// Locks X and Z position and all rotation but leaves Y free, so a frozen body can still move
    /// vertically.
    /// </summary>
    private void FreezeMovement()
    {
        for (int i = 0; i < Rigidbodies.Length; i++)
        {
            Rigidbodies[i].constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        }
    }
    private void UnFreezeMovement()
    {
        for (int i = 0; i < Rigidbodies.Length; i++)
        {
            Rigidbodies[i].constraints = RigidbodyConstraints.None;
        }
    }

    /// <summary>
    /// Replaces each rigidbody's drag with the same value.
    /// </summary>
    public void SetDrag(float factor)
    {
        for (int i = 0; i < Rigidbodies.Length; i++)
        {
            Rigidbodies[i].drag = factor;
        }
    }

    /// <summary>
    /// Returns null without save data.
    /// </summary>
    public string GetGUID()
    {
        if(PlayerVehicleData == null)
        {
            return null;
        }

        return PlayerVehicleData.guid;
    }

    /// <summary>
    /// Replaces, not adds to, the stored extra horsepower; HorsePower reflects it on the next read.
    /// Needs save data.
    /// </summary>
    public void SetEngineUpgrade(int additionalHP)
    {
        PlayerVehicleData.additionalHP = additionalHP;
    }

    /// <summary>
    /// Stores the colour in save data and repaints at once.
    /// </summary>
    public void SetPaintColorUpgrade(Color paintColor)
    {
        PlayerVehicleData.SetPaintColor(paintColor);
        RefreshMainColorForRenderers();
    }

    /// <summary>
    /// Null data is accepted; the dirt handler is then not reinitialised, and the paint falls back
    /// to the datasheet colour.
    /// </summary>
    public void SetPlayerVehicleData(PlayerVehicleData data)
    {
        PlayerVehicleData = data;
        if (dirtHandler != null && data != null)
        {
            dirtHandler.Initialize(data.dirtinessPercentage);
        }
        RefreshMainColorForRenderers();
    }

    /// <summary>
    /// Looks up the datasheet by identifier again rather than using SheetData, so the row-0
    /// fallback from Awake does not apply here.
    /// </summary>
    public int GetRentalPrice()
    {
        var data = DataSheet.VehicleModel.GetById(typeIdentifier);

        return data.rentalPrice;
    }

    public Color GetPaintColor()
    {
        Color mainColor;
        // Order of choice: custom save colour, then datasheet default, then cyan when neither
        // exists.
        if (PlayerVehicleData != null && PlayerVehicleData.HasCustomPaintColor())
            mainColor = PlayerVehicleData.GetPaintColor();
        else if (SheetData != null)
            mainColor = SheetData.GetDefaultColor();
        else
            mainColor = Color.cyan;

        return mainColor;
    }

    private void RefreshMainColorForRenderers()
    {
        Color mainColor = GetPaintColor();
        foreach (var r in renderers)
        {
            // Renderers the dirt handler owns are skipped and left to it.
            if (dirtHandler != null && dirtHandler.ContainsRenderer(r))
            {
                continue;
            }

            // Reading Renderer.material gives this renderer its own material instance, so the
            // colour does not spread to other objects sharing the asset.
            var mat = r.material;
            if (mat != null)
            {
                mat.SetColor(RFSHashes.RALVABEX_OPAQUE_MAINCOLOR, mainColor);
            }
        }
    }

    /// <summary>
    /// storageBound records whether this vehicle bound the indicator. Unbinding clears it only if
    /// it still shows this vehicle's storage, so another object's binding is kept.
    /// </summary>
    private void UpdateStorageUI()
    {
        if (ShouldShowStorageUI())
        {
            if (!storageBound)
            {
                SingleSceneSingleton<InGameGUIManager>.Instance.BindStorageIndicator(PlayerVehicleData.storage, null);
                storageBound = true;
            }
        }
        else if (storageBound)
        {
            if (SingleSceneSingleton<InGameGUIManager>.Instance.IsStorageBound(PlayerVehicleData.storage))
            {
                SingleSceneSingleton<InGameGUIManager>.Instance.BindStorageIndicator(null, null);
            }
            storageBound = false;
        }
    }

    /// <summary>
    /// Called from Awake. Each call adds one more Oninteract subscription to the interactable
    /// object.
    /// </summary>
    public void Initialize()
    {
        Rigidbodies = GetRigidbodies();
        FreezableRigidbodies = new List<Rigidbody>();
        for (int i = 0; i < Rigidbodies.Length; i++)
        {
            // Bodies whose transform name holds "hitch", in any case, are kept out of the set
            // frozen while the player is inside.
            if (!Rigidbodies[i].transform.name.ToLower().Contains("hitch"))
            {
                FreezableRigidbodies.Add(Rigidbodies[i]);
            }
        }

        Colliders = GetColliders();

        // The start pose lists are rebuilt in the same order as Rigidbodies.
        startPositionsRigidbodies = new List<Vector3>();
        startRotationsRigidbodies = new List<Quaternion>();
        for (int i = 0; i < Rigidbodies.Length; i++)
        {
            startPositionsRigidbodies.Add(Rigidbodies[i].transform.localPosition);
            startRotationsRigidbodies.Add(Rigidbodies[i].transform.localRotation);
        }

        // Rigidbody.centerOfMass is local to the main body, so the marker's local position matches
        // only when its parent is the main body's transform.
        vehicleRB.centerOfMass = centerOfMass.localPosition;
        interactableObject.OnInteractingEvent += Oninteract;

        // Movement stays inactive with cleared input until the vehicle is entered.
        vehicleMovement.SetActivated(false);
        vehicleMovement.ResetInput();

        if(dirtHandler != null && PlayerVehicleData != null)
        {
            dirtHandler.Initialize(PlayerVehicleData.dirtinessPercentage);
        }
    }

    public void EnableHorn()
    {
        isHornEnabled = true;
    }

    public void DisableHorn()
    {
        isHornEnabled = false;
    }

    /// <summary>
    /// With an empty tank and fuel carried by the player, interacting pours all carried fuel in
    /// rather than entering. E.g. a tank at 0 and 20 carried gives a tank at 20 and 0 carried, and
    /// the next interaction enters.
    /// </summary>
    public void Oninteract()
    {
        if(PlayerVehicleData.currentFuel == 0 && PlayerGroup.PlayerData.Fuel > 0)
        {
            PlayerVehicleData.currentFuel += PlayerGroup.PlayerData.Fuel;
            PlayerGroup.PlayerData.Fuel = 0;
        }
        else
        {
            PlayerGroup.EnterVehicle(this);
        }
    }

    /// <summary>
    /// True if either the front or the back controller reports work mode; the front is checked
    /// first.
    /// </summary>
    public bool IsInWorkMode()
    {
        if (frontAttachmentController != null)
        {
            if (frontAttachmentController.IsInWorkMode())
            {
                return true;
            }
        }
        if (backAttachmentController != null)
        {
            if(backAttachmentController.IsInWorkMode())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks whether any connected attachment has a PTO action in the active state.
    /// </summary>
    /// <returns>True if a PTO action is active.</returns>
    public bool HasPTOAttachmentInWorkMode()
    {
        // Front actions are scanned before back ones, returning at the first match.
        if (frontAttachmentController != null && frontAttachmentController.ConnectedAttachment != null)
        {
            BaseVehicleAttachmentAction[] frontActions = frontAttachmentController.ConnectedAttachment.GetActions();
            for (int i = 0; i < frontActions.Length; i++)
            {
                if (frontActions[i].isPTOAction && frontActions[i].CurrentState == BaseAction.State.Active)
                {
                    return true;
                }
            }
        }

        if (backAttachmentController != null && backAttachmentController.ConnectedAttachment != null)
        {
            BaseVehicleAttachmentAction[] backActions = backAttachmentController.ConnectedAttachment.GetActions();
            for (int i = 0; i < backActions.Length; i++)
            {
                if (backActions[i].isPTOAction && backActions[i].CurrentState == BaseAction.State.Active)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Front ids come first, then back ids; a missing controller adds nothing.
    /// </summary>
    public List<string> GetLinkedAttachmentIds()
    {
        List<string> ids = new List<string>();

        if (frontAttachmentController != null)
        {
            ids.AddRange(frontAttachmentController.GetLinkedAttachmentIds());
        }

        if (backAttachmentController != null)
        {
            ids.AddRange(backAttachmentController.GetLinkedAttachmentIds());
        }

        return ids;
    }

    /// <summary>
    /// At most two entries, front before back.
    /// </summary>
    public List<VehicleAttachment> GetConnectedAttachments()
    {
        List<VehicleAttachment> connected = new List<VehicleAttachment>();

        if(frontAttachmentController != null && frontAttachmentController.ConnectedAttachment != null)
        {
            connected.Add(frontAttachmentController.ConnectedAttachment);
        }

        if (backAttachmentController != null && backAttachmentController.ConnectedAttachment != null)
        {
            connected.Add(backAttachmentController.ConnectedAttachment);
        }

        return connected;
    }

    private Rigidbody[] GetRigidbodies()
    {
        // Inactive children are included, so bodies on disabled parts are also frozen and woken.
        return transform.GetComponentsInChildren<Rigidbody>(true);
    }

    private List<Collider> GetColliders()
    {
        var colliders = transform.GetComponentsInChildren<Collider>(true);
        return new List<Collider>(colliders);
    }

    /// <summary>
    /// Time owned in in-game days: hours since the stored acquisition ticks divided by 24. It is 0
    /// without save data or a time manager.
    /// </summary>
    public float lifeTime
    {
        get
        {
            if(PlayerVehicleData != null && TimeManager.Exists)
            {
                return TimeManager.Instance.GetHoursSinceDate(new DateTime(PlayerVehicleData.dateAcquiredTicks)) / 24;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Exit point order: the placement's free spot, else the manager's player spawn point. With no
    /// placement component, a point 3 units to the vehicle's right and 1 unit up.
    /// </summary>
    public void LeaveVehicle()
    {
        if(vehicleExitPlacement != null)
        {
            if (vehicleExitPlacement.TryGetPlayerSpawnPoint(transform, PlayerGroup.playerMovement, out var position)) 
            {
                PlayerGroup.EnterFirstPerson(position);
            }
            else
            {
                PlayerGroup.EnterFirstPerson(PlayerGroupManager.GetPlayerSpawnPoint());
            }
        }
        else
        {
            PlayerGroup.EnterFirstPerson(vehicleRB.position + vehicleRB.transform.right * 3 + new Vector3(0, 1f, 0));
        }
    }

    private bool storageBound = false;

    /// <summary>
    /// Shows this vehicle's indicator only for the driven vehicle, with storage on its sheet and
    /// nonzero capacity. It gives way to any connected attachment whose sheet shows storage.
    /// </summary>
    private bool ShouldShowStorageUI()
    {
        if (!SingleSceneSingleton<PlayerGroupManager>.Exists) 
            return false;

        if (PlayerGroup == null) 
            return false;

        if (PlayerGroup.PlayerVehicle != this) 
            return false;

        if (!SheetData.showStorageUI) 
            return false;

        if (PlayerVehicleData.storage.GetMaxStorage() == 0) 
            return false;

        // If the front attachment has storage enabled
        if (frontAttachmentController != null && frontAttachmentController.ConnectedAttachment != null && frontAttachmentController.ConnectedAttachment.sheetData.showStorageUI)
            return false;

        // If the back attachment has storage enabled
        if (backAttachmentController != null && backAttachmentController.ConnectedAttachment != null && backAttachmentController.ConnectedAttachment.sheetData.showStorageUI)
            return false;

        return true;
    }


    PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
    /// <summary>
    /// False when no player group exists.
    /// </summary>
    bool IsPlayerInThisVehicle => PlayerGroup == null ? false : PlayerGroup.vehicle == this;
    /// <summary>
    /// Looked up on each access through the input manager singleton, so it follows changes to the
    /// primary player.
    /// </summary>
    Rewired.Player PlayerInput => SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetPrimaryPlayer();
    PlayerGroupManager PlayerGroupManager => SingleSceneSingleton<PlayerGroupManager>.Instance;
    JobsManager JobsManager => SingleSceneSingleton<JobsManager>.Instance;
    FarmlandManager FarmLandManager => SingleSceneSingleton<FarmlandManager>.Instance;
    EquipmentManager EquipmentManager => SingleSceneSingleton<EquipmentManager>.Instance;
    GameWorldManager GameWorldManager => SingleSceneSingleton<GameWorldManager>.Instance;
    MapManager MapManager => SingleSceneSingleton<MapManager>.Instance;
}
