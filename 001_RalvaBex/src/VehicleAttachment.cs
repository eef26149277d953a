/*
 * Drives a hitched farm attachment in Unity. It loads its datasheet entry and storage limits, puts
 * its rigidbodies to sleep when resting on the ground, and tracks the hitches in range and the
 * vehicle it is linked to. Zone colliders and static PhysicalHitch events feed handlers that
 * recompute which prompts and alerts the in-game GUI shows, and per-message flags keep each show
 * or hide call to a change of state. Pressing the interact key inside a zone dispatches on the
 * zone type, either withdrawing supplies into the attachment's storage or running the deposit
 * action. Setup is spread over Awake, OnEnable and the Start coroutine, which waits for the
 * equipment, time and player-group managers before it subscribes to player enter and exit events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;
using UnityEngine;
using static GenericPTO;
using static PhysicalHitch;

/// <summary>
/// Component on the attachment root. Awake caches the child rigidbodies, colliders and renderers
/// and the optional sibling components, so the hierarchy must be complete when the object awakes.
/// </summary>
public class VehicleAttachment : MonoBehaviour
{
    #region variables

    /// <summary>
    /// Attachment behaviours. Start initializes each one with this component,
    /// UpdateAvailableActions collects their actions, and the seed helpers search this array for a
    /// SeedChoserAttachmentAction.
    /// </summary>
    [Tooltip("List of actions that the attachment can perform")]
    [SerializeField]
    private BaseVehicleAttachmentAction[] actions = new BaseVehicleAttachmentAction[0];
    /// <summary>
    /// Awake reads the main Rigidbody from this transform, and the centerOfMass override is applied
    /// to that body.
    /// </summary>
    [Tooltip("The attachment root object")]
    public Transform Container;
    /// <summary>
    /// Optional. When set, Awake copies its local position into the main Rigidbody's centerOfMass.
    /// </summary>
    [SerializeField]
    [Tooltip("The center of mass for the vehicle.")]
    private Transform centerOfMass;

    /// <summary>
    /// SetupData looks this up in DataSheet.AttachmentModel; an unknown value falls back to the
    /// first entry and logs a warning.
    /// </summary>
    [Tooltip("Identifier of attachment in datasheet.")]
    public string AttachmentIdentifier;
    /// <summary>
    /// When present, Start reads its AnimationClipController behaviour for WaitForAnimations, and
    /// Update writes the Speed parameter if passSpeedToAnimator is set.
    /// </summary>
    [Tooltip("Animator containing animations for attachment.")]
    public Animator Animator;
    /// <summary>
    /// Only stored here and exposed read-only through HitchPreLinkHeight, like the post-link height
    /// below.
    /// </summary>
    [SerializeField]
    [Tooltip("Height for PhysicalHitch to be at before actually linking (and after unlinking)")]
    private float hitchPreLinkHeight;
    [SerializeField]
    [Tooltip("Height for PhysicalHitch to be at after linking (and before unlinking)")]
    private float hitchPostLinkHeight;
    /// <summary>
    /// Layers that count as ground for the sphere check in FixedUpdate, which decides when the rig
    /// sleeps.
    /// </summary>
    [SerializeField]
    private LayerMask groundLayer;

    /// <summary>
    /// Optional. Awake initializes it with the saved dirtiness, and RefreshMainColorForRenderers
    /// skips every renderer it reports containing.
    /// </summary>
    public DirtHandler dirtHandler;

    /// <summary>
    /// Rebuilt by UpdateAvailableActions. The deposit handlers search it for the entry whose
    /// inputKey is VehicleHitchBack_A0, so a deposit press does nothing until the list has been
    /// filled.
    /// </summary>
    public List<AttachmentAction> availableActions = new List<AttachmentAction>();

    /// <summary>
    /// Reads sheetData, which stays null until SetupData has run in Awake.
    /// </summary>
    public int MaintenanceCost => sheetData.maintenance;
    /// <summary>
    /// Saved state for this attachment: storage, pose, paint colour, link target and acquisition
    /// date. Update and most storage paths read it without a null check, so it must be assigned
    /// before the first frame, and before Awake when a dirtHandler is set.
    /// </summary>
    public PlayerAttachmentData playerAttachmentData;

    /// <summary>
    /// SetupData gives it the attachment's storage.
    /// </summary>
    public StorageVisualizer visualizer;

    public Collider[] colliders;

    /// <summary>
    /// When true, Update passes the linked vehicle's speed into the Animator's Speed parameter.
    /// </summary>
    public bool passSpeedToAnimator;

    /// <summary>
    /// Optional. Start names it from the datasheet and picks its marker type by ownership; OnLinked
    /// hides it and OnUnlinked shows it again.
    /// </summary>
    [SerializeField]
    private MapMarker mapMarker;

    public float HitchPreLinkHeight => hitchPreLinkHeight;
    public float HitchPostLinkHeight => hitchPostLinkHeight;

    /// <summary>
    /// The Rigidbody on Container, cached in Awake.
    /// </summary>
    public Rigidbody Rigidbody { get; private set; }
    /// <summary>
    /// Every Rigidbody under this transform, inactive ones included, cached in Awake. SetSleep
    /// toggles these bodies and Update saves their transforms.
    /// </summary>
    public Rigidbody[] Rigidbodies { get; private set; }
    /// <summary>
    /// Becomes true when SetSleep(true) runs; at that point every body not listed in IgnoreSleep is
    /// kinematic.
    /// </summary>
    public bool IsSleeping { get; private set; }
    /// <summary>
    /// First AttachmentConnector found among the children in Awake. Many members read it without a
    /// check, so the prefab needs one.
    /// </summary>
    public AttachmentConnector Connector { get; private set; }
    /// <summary>
    /// Counts as attached only when the connector holds a linked hitch; a link still in progress
    /// does not count.
    /// </summary>
    public bool IsAttached => Connector.LinkedHitch != null;

    [HideInInspector]
    public DataAttachment sheetData;
    public GameObject centerOfGameObjectPointer;

    /// <summary>
    /// Local position and rotation of each entry in Rigidbodies at Awake, kept index-aligned with
    /// that array. Both lists are filled only when a Vehicle RB child was found.
    /// </summary>
    [HideInInspector]
    public List<Vector3> startPositionsRigidbodies = new List<Vector3>();
    [HideInInspector]
    public List<Quaternion> startRotationsRigidbodies = new List<Quaternion>();

    /// <summary>
    /// Rigidbodies that SetSleep leaves alone, so sleeping and waking never change their
    /// isKinematic value.
    /// </summary>
    [SerializeField]
    private List<Rigidbody> IgnoreSleep;

    /// <summary>
    /// Set while a delayed Sleep coroutine is waiting, so FixedUpdate doesn't start another one on
    /// every physics step.
    /// </summary>
    private bool isGoingToSleep;
    /// <summary>
    /// Taken from the Animator in Start. While it is null, WaitForAnimations finishes at once.
    /// </summary>
    private AnimationClipController animationClipController;

    public CropInteractor[] cropInteractors { get; private set; }

    public AttachmentParticles attachmentParticles { get; private set; }
    public AttachmentParticlesTripleState attachmentParticlesTripleState { get; private set; }

    /// <summary>
    /// Child named Vehicle RB or Vehicle_RB, or null. It positions the ground check and decides
    /// whether Awake captures the start transforms.
    /// </summary>
    public Transform vehicleRB { get; private set; }

    #region Zone Interaction

    /// <summary>
    /// Collider whose touching zones provide the withdraw interactions; its interactingZoneTypes
    /// lists the zone types it handles.
    /// </summary>
    [SerializeField]
    private InteractableZoneCollider zoneCollider;

    /// <summary>
    /// Second collider, used for deposit zones. It gets the same collision events and the same
    /// interact registration as zoneCollider.
    /// </summary>
    [SerializeField]
    private InteractableZoneCollider depositZoneCollider;

    /// <summary>
    /// True when either collider lists the zone's type, whether or not that collider is touching
    /// the zone.
    /// </summary>
    public bool CanInteractWithZone(InteractableZone zone)
    {
        if (zoneCollider != null && zoneCollider.interactingZoneTypes.Contains(zone.ZoneType))
        {
            return true;
        }

        if (depositZoneCollider != null && depositZoneCollider.interactingZoneTypes.Contains(zone.ZoneType))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when at least one of the two zone colliders is assigned.
    /// </summary>
    public bool CanInteractWithZone()
    {
        if (zoneCollider != null)
        {
            return true;
        }

        if (depositZoneCollider != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the shared not-possible alert when any zone type passes ShouldShowNoInteraction_Base
    /// and hides it when none does. isShowingNoInteraction limits the GUI calls to changes of
    /// state.
    /// </summary>
    private void CheckNoInteractionUI()
    {
        bool shouldShowInteraction = false;

        // Stops at the first matching type, because one is enough to show the single shared alert.
        foreach (ZoneType zoneType in Enum.GetValues(typeof(ZoneType)))
        {
            if (ShouldShowNoInteraction_Base(zoneType))
            {
                shouldShowInteraction = true;
                break;
            }
        }

        if (shouldShowInteraction && !isShowingNoInteraction)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_NO_INTERACTION_DESCRIPTIONKEY, string.Empty);
            isShowingNoInteraction = true;
        }
        else if (!shouldShowInteraction && isShowingNoInteraction)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_NO_INTERACTION_DESCRIPTIONKEY);
            isShowingNoInteraction = false;
        }
    }

    /// <summary>
    /// True only when the attachment is hitched to the player's current vehicle and every assigned
    /// collider touches a zone of this type that neither collider lists. For example, with only
    /// zoneCollider set, listing WithdrawSeed and touching a WithdrawWater zone, the call for
    /// WithdrawWater returns true.
    /// </summary>
    private bool ShouldShowNoInteraction_Base(ZoneType zoneType)
    {
        // With no colliders no zone can be detected, so there is no warning.
        if (zoneCollider == null && depositZoneCollider == null)
        {
            return false;
        }

        // A type that either collider handles is an interaction, not a refusal.
        if ((zoneCollider != null && zoneCollider.interactingZoneTypes.Contains(zoneType)) ||
            (depositZoneCollider != null && depositZoneCollider.interactingZoneTypes.Contains(zoneType)))
        {
            return false;
        }

        if (Connector.LinkedHitch == null)
        {
            return false;
        }

        PlayerVehicle linkedVehicle = Connector.LinkedHitch.Owner.Owner;
        if (linkedVehicle == null)
        {
            return false;
        }

        if (PlayerGroupManager.PlayerGroup.PlayerVehicle != linkedVehicle)
        {
            return false;
        }

        // When both colliders exist, each of them must be touching a zone of this type.
        if (zoneCollider != null && !zoneCollider.GetAllCollidingZones().Any(i => i.ZoneType == zoneType))
        {
            return false;
        }

        if (depositZoneCollider != null && !depositZoneCollider.GetAllCollidingZones().Any(i => i.ZoneType == zoneType))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs every withdraw and deposit updater in a fixed order. Each updater owns its own flags,
    /// so repeated calls change the GUI only where a condition has flipped.
    /// </summary>
    private void CheckInteractionUI()
    {
        UpdateInteraction_Food();
        UpdateInteraction_Fertilizer();
        UpdateInteraction_Pesticide();
        UpdateInteraction_Seed();
        UpdateInteraction_Silo();
        UpdateInteraction_Manure();
        UpdateInteraction_Slurry();
        UpdateInteraction_Water();

        UpdateInteraction_DepositTradingPost();
        UpdateInteraction_DepositAnimalFood();
        UpdateInteraction_DepositAnimalWater();
    }

    /// <summary>
    /// Binds the GUI storage indicator to this attachment's storage while the player drives it, and
    /// releases the binding afterward. storageBound makes the bind happen once per stretch of
    /// driving, not on every frame.
    /// </summary>
    private void UpdateStorageUI()
    {
        // Called from Update and OnDisable, so it returns quietly in a scene without the GUI
        // manager.
        if (!SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            return;
        }

        bool beingDrivenByPlayer = IsAttachmentBeingDrivenByPlayer();

        if (beingDrivenByPlayer)
        {
            if (!storageBound)
            {
                // Stays null when there is no seed chooser action; the indicator is bound either
                // way.
                SeedChoserAttachmentAction seedChoserAttachmentAction;
                TryGetSeedChoserAttachmentAction(out seedChoserAttachmentAction);
                SingleSceneSingleton<InGameGUIManager>.Instance.BindStorageIndicator(playerAttachmentData.storage, seedChoserAttachmentAction);
                storageBound = true;
            }
        }
        else
        {
            if (storageBound)
            {
                // Clears the indicator only if it still shows this storage, which leaves a binding
                // made by another attachment in place.
                if (SingleSceneSingleton<InGameGUIManager>.Instance.IsStorageBound(playerAttachmentData.storage))
                {
                    SingleSceneSingleton<InGameGUIManager>.Instance.BindStorageIndicator(null, null);
                }

                storageBound = false;
            }
        }
    }

    /// <summary>
    /// Shared gate for withdraw prompts. zoneCollider must exist and list the type, the attachment
    /// must be hitched to the player's current vehicle, and zoneCollider must touch such a zone,
    /// which is returned through interactableZone; every false path leaves it null.
    /// </summary>
    private bool ShouldShowInteractionWithdraw_Base(ZoneType zoneType, out InteractableZone interactableZone)
    {
        interactableZone = null;
        if (zoneCollider == null)
        {
            return false;
        }

        if (!(zoneCollider != null && zoneCollider.interactingZoneTypes.Contains(zoneType)))
        {
            return false;
        }

        if (Connector.LinkedHitch == null)
        {
            return false;
        }

        PlayerVehicle hitchedVehicle = Connector.LinkedHitch.Owner.Owner;
        if (hitchedVehicle == null)
        {
            return false;
        }

        if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            return false;
        }

        if (PlayerGroupManager.PlayerGroup.PlayerVehicle != hitchedVehicle)
        {
            return false;
        }

        if (!zoneCollider.TryGetCollidingZone(zoneType, out interactableZone))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same gate as the withdraw version, but checked against depositZoneCollider and returning the
    /// deposit zone it touches.
    /// </summary>
    private bool ShouldShowInteractionDeposit_Base(ZoneType zoneType, out InteractableZone interactableZone)
    {
        interactableZone = null;
        if (depositZoneCollider == null)
        {
            return false;
        }

        if (!(depositZoneCollider != null && depositZoneCollider.interactingZoneTypes.Contains(zoneType)))
        {
            return false;
        }

        if (Connector.LinkedHitch == null)
        {
            return false;
        }

        PlayerVehicle hitchedVehicle = Connector.LinkedHitch.Owner.Owner;
        if (hitchedVehicle == null)
        {
            return false;
        }

        if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            return false;
        }

        if (PlayerGroupManager.PlayerGroup.PlayerVehicle != hitchedVehicle)
        {
            return false;
        }

        if (!depositZoneCollider.TryGetCollidingZone(zoneType, out interactableZone))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Localisation keys handed to the GUI manager for the prompts and alerts below.
    /// </summary>
    private const string WITHDRAW_SILO_DESCRIPTIONKEY = "poi_attachment_withdraw_silo";
    private const string WITHDRAW_WATER_DESCRIPTIONKEY = "poi_attachment_withdraw_water";
    private const string WITHDRAW_FOOD_DESCRIPTIONKEY = "poi_attachment_withdraw_food";
    private const string WITHDRAW_MANURE_DESCRIPTIONKEY = "poi_attachment_withdraw_manure";
    private const string WITHDRAW_SLURRY_DESCRIPTIONKEY = "poi_attachment_withdraw_slurry";
    private const string WITHDRAW_SEED_DESCRIPTIONKEY = "poi_attachment_withdraw_seed";
    private const string WITHDRAW_FERTILIZER_DESCRIPTIONKEY = "poi_attachment_withdraw_fertilizer";
    private const string WITHDRAW_PESTICIDE_DESCRIPTIONKEY = "poi_attachment_withdraw_pesticide";

    private const string DEPOSIT_PRODUCE_DESCRIPTIONKEY = "poi_attachment_deposit_produce";

    private const string WARNING_NO_INTERACTION_DESCRIPTIONKEY = "poi_warning_interaction_notpossible";
    private const string WARNING_NO_ANIMALFOOD_DESCRIPTIONKEY = "poi_warning_noanimalfood";
    private const string WARNING_NO_FERTILIZER_DESCRIPTIONKEY = "poi_warning_nofertilizer";
    private const string WARNING_NO_PESTICIDE_DESCRIPTIONKEY = "poi_warning_nopesticide";
    private const string WARNING_NO_SEED_DESCRIPTIONKEY = "poi_warning_noseed";
    private const string WARNING_NO_MANURE_DESCRIPTIONKEY = "poi_warning_nomanure";
    private const string WARNING_NO_SLURRY_DESCRIPTIONKEY = "poi_warning_noslurry";
    private const string WARNING_SILO_EMPTY_DESCRIPTIONKEY = "poi_warning_siloempty";
    /// <summary>
    /// Input key for zone interactions, read from the settings sheet in Start. It is null before
    /// then, and zone interactions are registered with it only after it has been read.
    /// </summary>
    private string WITHDRAW_ACTIONKEY;

    /// <summary>
    /// Tracks the shared not-possible alert, so CheckNoInteractionUI shows and hides it once per
    /// change.
    /// </summary>
    private bool isShowingNoInteraction;
    /// <summary>
    /// True while UpdateStorageUI has the indicator bound to this storage.
    /// </summary>
    private bool storageBound;

    /// <summary>
    /// Each pair tracks the withdraw prompt and the matching empty-stock alert for one zone type; a
    /// flag is true while this component has its message on screen.
    /// </summary>
    private bool isShowingInteractionFood;
    private bool isShowingInteractionNoFood;

    private bool isShowingInteractionFertilizer;
    private bool isShowingInteractionNoFertilizer;

    private bool isShowingInteractionPesticide;
    private bool isShowingInteractionNoPesticide;

    private bool isShowingInteractionSeed;
    private bool isShowingInteractionNoSeed;

    private bool isShowingInteractionSilo;
    private bool isShowingInteractionNoSilo;

    private bool isShowingInteractionManure;
    private bool isShowingInteractionNoManure;

    private bool isShowingInteractionSlurry;
    private bool isShowingInteractionNoSlurry;

    private bool isShowingInteractionWater;


    /// <summary>
    /// Deposit prompts have no alert counterpart, so each needs one flag.
    /// </summary>
    private bool isShowingInteractionDepositTradingPost;
    private bool isShowingInteractionDepositAnimalFood;
    private bool isShowingInteractionDepositAnimalWater;

    /// <summary>
    /// Edge-triggered toggle. The prompt is shown when its condition turns true while the flag is
    /// false, and hidden in the reverse case; the no-food alert is then handled the same way. A
    /// food zone with 0 stock therefore shows the alert instead of the prompt.
    /// </summary>
    private void UpdateInteraction_Food()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Food();
        if (shouldShowInteraction && !isShowingInteractionFood)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_FOOD_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionFood = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionFood)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionFood = false;
        }

        shouldShowInteraction = ShouldShowInteraction_NoFood();
        if (shouldShowInteraction && !isShowingInteractionNoFood)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_NO_ANIMALFOOD_DESCRIPTIONKEY, string.Empty);
            isShowingInteractionNoFood = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionNoFood)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_NO_ANIMALFOOD_DESCRIPTIONKEY);
            isShowingInteractionNoFood = false;
        }
    }

    /// <summary>
    /// Casts the zone's ConnectedData to FarmGroup, so a WithdrawFood zone must carry one. A stock
    /// of exactly 0 suppresses the prompt.
    /// </summary>
    private bool ShouldShowInteraction_Food()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawFood, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().animalFood == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirror of ShouldShowInteraction_Food for the same zone: true when the stock is not above 0.
    /// So a stock of 0 shows the alert and a stock of 5 shows the prompt.
    /// </summary>
    private bool ShouldShowInteraction_NoFood()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawFood, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().animalFood > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same show-and-hide pattern as the food updater, applied to fertilizer stock and its warning.
    /// </summary>
    private void UpdateInteraction_Fertilizer()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Fertilizer();
        if (shouldShowInteraction && !isShowingInteractionFertilizer)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_FERTILIZER_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionFertilizer = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionFertilizer)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionFertilizer = false;
        }

        shouldShowInteraction = ShouldShowInteraction_NoFertilizer();
        if (shouldShowInteraction && !isShowingInteractionNoFertilizer)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_NO_FERTILIZER_DESCRIPTIONKEY, string.Empty);
            isShowingInteractionNoFertilizer = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionNoFertilizer)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_NO_FERTILIZER_DESCRIPTIONKEY);
            isShowingInteractionNoFertilizer = false;
        }
    }

    /// <summary>
    /// Prompt only when the farm group's fertilizer is not 0.
    /// </summary>
    private bool ShouldShowInteraction_Fertilizer()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawFertilizer, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().fertilizer == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Alert when the zone passes the gate and fertilizer is 0 or less.
    /// </summary>
    private bool ShouldShowInteraction_NoFertilizer()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawFertilizer, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().fertilizer > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern again, for pesticide stock.
    /// </summary>
    private void UpdateInteraction_Pesticide()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Pesticide();
        if (shouldShowInteraction && !isShowingInteractionPesticide)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_PESTICIDE_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionPesticide = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionPesticide)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionPesticide = false;
        }

        shouldShowInteraction = ShouldShowInteraction_NoPesticide();
        if (shouldShowInteraction && !isShowingInteractionNoPesticide)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_NO_PESTICIDE_DESCRIPTIONKEY, string.Empty);
            isShowingInteractionNoPesticide = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionNoPesticide)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_NO_PESTICIDE_DESCRIPTIONKEY);
            isShowingInteractionNoPesticide = false;
        }
    }

    /// <summary>
    /// Prompt only when pesticides are not 0.
    /// </summary>
    private bool ShouldShowInteraction_Pesticide()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawPesticide, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().pesticides == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Alert when pesticides are 0 or less in a zone that passes the gate.
    /// </summary>
    private bool ShouldShowInteraction_NoPesticide()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawPesticide, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().pesticides > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern, for seed stock.
    /// </summary>
    private void UpdateInteraction_Seed()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Seed();
        if (shouldShowInteraction && !isShowingInteractionSeed)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_SEED_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionSeed = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionSeed)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionSeed = false;
        }

        shouldShowInteraction = ShouldShowInteraction_NoSeed();
        if (shouldShowInteraction && !isShowingInteractionNoSeed)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_NO_SEED_DESCRIPTIONKEY, string.Empty);
            isShowingInteractionNoSeed = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionNoSeed)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_NO_SEED_DESCRIPTIONKEY);
            isShowingInteractionNoSeed = false;
        }
    }

    /// <summary>
    /// Prompt only when seeds are not 0.
    /// </summary>
    private bool ShouldShowInteraction_Seed()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawSeed, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().seeds == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Alert when seeds are 0 or less in a zone that passes the gate.
    /// </summary>
    private bool ShouldShowInteraction_NoSeed()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawSeed, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        if (farmGroup.GetSuppliesData().seeds > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern for silo withdrawals, with an extra check that the GUI manager exists before
    /// each call; the flags are updated even when it doesn't.
    /// </summary>
    private void UpdateInteraction_Silo()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Silo();
        if (shouldShowInteraction && !isShowingInteractionSilo)
        {
            if (SingleSceneSingleton<InGameGUIManager>.Exists)
            {
                SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_SILO_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            }
            isShowingInteractionSilo = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionSilo)
        {
            if (SingleSceneSingleton<InGameGUIManager>.Exists)
            {
                SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            }
            isShowingInteractionSilo = false;
        }

        shouldShowInteraction = ShouldShowInteraction_NoSilo();
        if (shouldShowInteraction && !isShowingInteractionNoSilo)
        {
            if (SingleSceneSingleton<InGameGUIManager>.Exists)
            {
                SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_SILO_EMPTY_DESCRIPTIONKEY, string.Empty);
            }
            isShowingInteractionNoSilo = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionNoSilo)
        {
            if (SingleSceneSingleton<InGameGUIManager>.Exists)
            {
                SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_SILO_EMPTY_DESCRIPTIONKEY);
            }
            isShowingInteractionNoSilo = false;
        }
    }

    /// <summary>
    /// A silo prompt needs at least one type that the farm storage reports through
    /// GetTypesInStorage(1) and the attachment storage also allows. For example, stored {Water,
    /// Seeds} with allowed {Seeds} leaves {Seeds} and shows the prompt, while allowed {Fertilizer}
    /// leaves nothing.
    /// </summary>
    private bool ShouldShowInteraction_Silo()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawSilo, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        List<FarmStorageType> itemsInFarmStorage = farmGroup.GetFarmDataStorage().GetTypesInStorage(1);
        List<FarmStorageType> allowedStorageTypes = playerAttachmentData.storage.GetAllowedStorageTypes();

        // Intersection of the two lists, kept in the farm storage's order.
        List<FarmStorageType> possibleTypeTransfers = itemsInFarmStorage.WhereSafeList(p => allowedStorageTypes.AnySafe(p2 => p2 == p));

        if (possibleTypeTransfers.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Complement of ShouldShowInteraction_Silo within a silo zone that passes the gate: true when
    /// the intersection is empty.
    /// </summary>
    private bool ShouldShowInteraction_NoSilo()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawSilo, out InteractableZone interactableZone))
        {
            return false;
        }

        FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
        List<FarmStorageType> itemsInFarmStorage = farmGroup.GetFarmDataStorage().GetTypesInStorage(1);
        List<FarmStorageType> allowedStorageTypes = playerAttachmentData.storage.GetAllowedStorageTypes();

        List<FarmStorageType> possibleTypeTransfers = itemsInFarmStorage.WhereSafeList(p => allowedStorageTypes.AnySafe(p2 => p2 == p));

        if (possibleTypeTransfers.Count > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern for manure, which is read from an animal pen rather than a farm group.
    /// </summary>
    private void UpdateInteraction_Manure()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Manure();
        if (shouldShowInteraction && !isShowingInteractionManure)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_MANURE_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionManure = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionManure)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionManure = false;
        }

        shouldShowInteraction = ShouldShowInteraction_NoManure();
        if (shouldShowInteraction && !isShowingInteractionNoManure)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_NO_MANURE_DESCRIPTIONKEY, string.Empty);
            isShowingInteractionNoManure = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionNoManure)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_NO_MANURE_DESCRIPTIONKEY);
            isShowingInteractionNoManure = false;
        }
    }

    /// <summary>
    /// A WithdrawManure zone must carry a PenObject as its ConnectedData; a manure count of exactly
    /// 0 suppresses the prompt.
    /// </summary>
    private bool ShouldShowInteraction_Manure()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawManure, out InteractableZone interactableZone))
        {
            return false;
        }

        PenObject penObject = (PenObject)interactableZone.ConnectedData;
        if (penObject.GetPenData().Manure == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Alert when the pen's manure is 0 or less.
    /// </summary>
    private bool ShouldShowInteraction_NoManure()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawManure, out InteractableZone interactableZone))
        {
            return false;
        }

        PenObject penObject = (PenObject)interactableZone.ConnectedData;
        if (penObject.GetPenData().Manure > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern for slurry in a pen.
    /// </summary>
    private void UpdateInteraction_Slurry()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Slurry();
        if (shouldShowInteraction && !isShowingInteractionSlurry)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_SLURRY_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionSlurry = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionSlurry)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionSlurry = false;
        }

        shouldShowInteraction = ShouldShowInteraction_NoSlurry();
        if (shouldShowInteraction && !isShowingInteractionNoSlurry)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage(WARNING_NO_SLURRY_DESCRIPTIONKEY, string.Empty);
            isShowingInteractionNoSlurry = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionNoSlurry)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage(WARNING_NO_SLURRY_DESCRIPTIONKEY);
            isShowingInteractionNoSlurry = false;
        }
    }

    /// <summary>
    /// Prompt only when the pen's slurry is not 0.
    /// </summary>
    private bool ShouldShowInteraction_Slurry()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawSlurry, out InteractableZone interactableZone))
        {
            return false;
        }

        PenObject penObject = (PenObject)interactableZone.ConnectedData;
        if (penObject.GetPenData().Slurry == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Alert when the pen's slurry is 0 or less.
    /// </summary>
    private bool ShouldShowInteraction_NoSlurry()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawSlurry, out InteractableZone interactableZone))
        {
            return false;
        }

        PenObject penObject = (PenObject)interactableZone.ConnectedData;
        if (penObject.GetPenData().Slurry > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Water has only a prompt and no empty alert, in line with
    /// OnZoneInteractPressed_WithdrawWater, which fills the tank completely.
    /// </summary>
    private void UpdateInteraction_Water()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Water();
        if (shouldShowInteraction && !isShowingInteractionWater)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(WITHDRAW_WATER_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionWater = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionWater)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionWater = false;
        }
    }

    /// <summary>
    /// Only the shared withdraw gate decides; no stock is checked.
    /// </summary>
    private bool ShouldShowInteraction_Water()
    {
        if (!ShouldShowInteractionWithdraw_Base(ZoneType.WithdrawWater, out InteractableZone interactableZone))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Deposit prompt for trading-post or silo zones, shown with the produce description key.
    /// </summary>
    private void UpdateInteraction_DepositTradingPost()
    {
        bool shouldShowInteraction = ShouldShowInteraction_Deposit();
        if (shouldShowInteraction && !isShowingInteractionDepositTradingPost)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(DEPOSIT_PRODUCE_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionDepositTradingPost = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionDepositTradingPost)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionDepositTradingPost = false;
        }
    }

    /// <summary>
    /// Tries a trading-post zone first and falls back to a deposit silo. Either way, the attachment
    /// must hold more than 0 litres in total.
    /// </summary>
    private bool ShouldShowInteraction_Deposit()
    {
        if (!ShouldShowInteractionDeposit_Base(ZoneType.DepositTradingPost, out InteractableZone interactableZone))
        {
            // Reuses interactableZone as the out target; the zone itself isn't needed afterward.
            if (!ShouldShowInteractionDeposit_Base(ZoneType.DepositSilo, out interactableZone))
            {
                return false;
            }
        }

        double currentItemsInStorage = playerAttachmentData.storage.GetStorageLiter();
        if (currentItemsInStorage <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Deposit prompt for pen food zones.
    /// </summary>
    private void UpdateInteraction_DepositAnimalFood()
    {
        bool shouldShowInteraction = ShouldShowInteraction_DepositAnimalFood();
        if (shouldShowInteraction && !isShowingInteractionDepositAnimalFood)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(DEPOSIT_PRODUCE_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionDepositAnimalFood = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionDepositAnimalFood)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionDepositAnimalFood = false;
        }
    }

    /// <summary>
    /// Needs a touched DepositAnimalPenFood zone and a positive total litre count, whatever type
    /// the storage holds.
    /// </summary>
    private bool ShouldShowInteraction_DepositAnimalFood()
    {
        if (!ShouldShowInteractionDeposit_Base(ZoneType.DepositAnimalPenFood, out InteractableZone interactableZone))
        {
            return false;
        }

        double currentItemsInStorage = playerAttachmentData.storage.GetStorageLiter();
        if (currentItemsInStorage <= 0)
        {
            return false;
        }

        return true;
    }

    private void UpdateInteraction_DepositAnimalWater()
    {
        bool shouldShowInteraction = ShouldShowInteraction_DepositAnimalWater();
        if (shouldShowInteraction && !isShowingInteractionDepositAnimalWater)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage(DEPOSIT_PRODUCE_DESCRIPTIONKEY, WITHDRAW_ACTIONKEY);
            isShowingInteractionDepositAnimalWater = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionDepositAnimalWater)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionDepositAnimalWater = false;
        }
    }

    /// <summary>
    /// Unlike the other deposits, this counts only the Water amount, so a tank that holds other
    /// goods but no water gives no prompt.
    /// </summary>
    private bool ShouldShowInteraction_DepositAnimalWater()
    {
        if (!ShouldShowInteractionDeposit_Base(ZoneType.DepositAnimalPenWater, out InteractableZone interactableZone))
        {
            return false;
        }

        int currentItemsInStorage = playerAttachmentData.storage.GetStorageAmount(FarmStorageType.Water);
        if (currentItemsInStorage <= 0)
        {
            return false;
        }

        return true;
    }
    #endregion
    #endregion

    /// <summary>
    /// Caches components and derived references before any other callback. SetupData at the end
    /// loads the sheet data, so MaintenanceCost and the storage limits exist before OnEnable and
    /// Start run.
    /// </summary>
    private void Awake()
    {
        Rigidbody = Container.GetComponent<Rigidbody>();
        Rigidbodies = GetRigidbodies();
        Connector = GetComponentInChildren<AttachmentConnector>();

        // The true argument makes each lookup include inactive children.
        colliders = GetComponentsInChildren<Collider>(true);
        renderers = GetComponentsInChildren<Renderer>(true);

        vehicleAttachmentLights = GetComponent<VehicleLights>();
        cropInteractors = GetComponentsInChildren<CropInteractor>(true);
        attachmentParticles = GetComponent<AttachmentParticles>();
        attachmentParticlesTripleState = GetComponent<AttachmentParticlesTripleState>();
        FindVehicleRB();
        // Captures the local pose of every rigidbody, but only on rigs that have a Vehicle RB
        // child.
        if (vehicleRB != null)
        {
            for (int i = 0; i < Rigidbodies.Length; i++)
            {
                startPositionsRigidbodies.Add(Rigidbodies[i].transform.localPosition);
                startRotationsRigidbodies.Add(Rigidbodies[i].transform.localRotation);
            }
        }

        if (vehicleAttachmentLights != null)
        {
            // The lights start without a vehicle; OnLinked assigns one.
            vehicleAttachmentLights.SetVehicleReference(null);
        }

        if (centerOfMass)
        {
            Rigidbody.centerOfMass = centerOfMass.localPosition;
        }

        if (dirtHandler != null)
        {
            // Needs playerAttachmentData to be assigned already whenever a dirt handler exists.
            dirtHandler.Initialize(playerAttachmentData.dirtinessPercentage);
        }

        SetupData();
    }

    /// <summary>
    /// Resolves sheetData from AttachmentIdentifier and applies its storage rules. It runs from
    /// Awake, OnEnable and the end of Start, so it has to be repeatable: the restriction and
    /// capacity are simply set again, and AttachmentAudio is added only when it is missing.
    /// </summary>
    public void SetupData()
    {
        sheetData = DataSheet.AttachmentModel.GetById(AttachmentIdentifier);
        if (sheetData == null)
        {
            // The fallback keeps sheetData non-null, so later reads of maintenance, colours and
            // flags still work.
            sheetData = DataSheet.AttachmentModel.data[0];
            Debug.LogWarning("Identifier not found! Using data of first datasheet entry.");
        }

        if (playerAttachmentData != null && playerAttachmentData.storage != null)
        {
            // The storage receives a new list built from the sheet's allowed types.
            playerAttachmentData.storage.SetRestriction(new List<FarmStorageType>(sheetData.AllowedStorageTypes));
            playerAttachmentData.storage.SetStorage(sheetData.capacity);
        }

        // Points the visualizer at the same storage that was just restricted.
        if (visualizer != null)
        {
            visualizer.storage = playerAttachmentData.storage;
        }

        AttachmentAudio attachmentAudio = GetComponent<AttachmentAudio>();
        if (attachmentAudio == null)
        {
            this.gameObject.AddComponent<AttachmentAudio>();
        }
    }

    /// <summary>
    /// Coroutine Start. It initializes the actions and the input key straight away, then waits for
    /// the equipment, time and player-group managers before wiring zone interactions, the map
    /// marker and the player events, and ends with another SetupData.
    /// </summary>
    private IEnumerator Start()
    {
        if (Animator)
        {
            animationClipController = Animator.GetBehaviour<AnimationClipController>();
        }

        // Must be read before the zone interactions below are registered, because they are keyed
        // by it.
        WITHDRAW_ACTIONKEY = DataSheet.SettingsModel.GetById("poi_attachment_interact_key").value;

        RefreshMainColorForRenderers();
        // Each action receives this component on the first step of Start, before any wait.
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Initialize(this);
        }
        Sleep();

        SeedChoserLockOnJob seedChoserLockOnJob;
        SeedChoserLockOnJob.AttemptAddComponent(this.gameObject, out seedChoserLockOnJob);

        // Yielding these wait objects suspends Start until each manager reports that it has
        // loaded.
        yield return SingleSceneSingleton<EquipmentManager>.WaitForLoaded();
        yield return SingleSceneSingleton<TimeManager>.WaitForLoaded();

        // Both colliders send interact presses to the same handler, which dispatches on the zone
        // type.
        if (zoneCollider != null)
        {
            zoneCollider.AddZoneInteraction(WITHDRAW_ACTIONKEY, OnZoneInteractPressed);
        }
        if (depositZoneCollider != null)
        {
            depositZoneCollider.AddZoneInteraction(WITHDRAW_ACTIONKEY, OnZoneInteractPressed);
        }

        RefreshMainColorForRenderers();

        // Ownership is decided by membership in EquipmentManager's attachment list, which is why
        // Start waits for that manager first.
        bool isPlayerOwned = SingleSceneSingleton<EquipmentManager>.Instance.attachments.Contains(this);
        if (mapMarker != null)
        {
            mapMarker.dynamicName = sheetData.nameKey;
            if (isPlayerOwned)
            {
                mapMarker.SetMarkerType("map_player_attachment");
            }
            else
            {
                mapMarker.SetMarkerType("map_attachment");
            }
        }

        yield return SingleSceneSingleton<PlayerGroupManager>.WaitForLoaded();

        // Yielding a plain value resumes on the next frame, so this loop polls once per frame
        // until a player group exists.
        while (PlayerGroup == null)
        {
            yield return false;
        }

        // Unlike the static hitch events, these handlers are added only here in Start.
        PlayerGroup.onPlayerEnterVehicle += OnPlayerEnterVehicle;
        PlayerGroup.onPlayerExitVehicle += OnPlayerExitVehicle;

        SetupData();
    }

    /// <summary>
    /// Re-evaluates the back and front hitch prompts. Every hitch event, player enter and exit, and
    /// OnDisable call this.
    /// </summary>
    private void CheckInteractionAttachment()
    {
        UpdateInteraction_AttachmentBack();
        UpdateInteraction_AttachmentFront();
    }

    private bool isShowingInteractionAttachmentBack;
    private bool isShowingInteractionAttachmentFront;

    /// <summary>
    /// Shows the back-hitch prompt with the VehicleHitchBack input when its condition turns true
    /// and hides it when the condition turns false. While the GUI manager is absent, both the call
    /// and the flag change are skipped.
    /// </summary>
    private void UpdateInteraction_AttachmentBack()
    {
        bool shouldShowInteraction = ShouldShowInteraction_AttachmentBack();
        if (shouldShowInteraction && !isShowingInteractionAttachmentBack && SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage("action_vehiclehitchback", "VehicleHitchBack");
            isShowingInteractionAttachmentBack = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionAttachmentBack && SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionAttachmentBack = false;
        }
    }

    /// <summary>
    /// Back hitching is offered when the in-range list has an entry whose hitch belongs to the
    /// player's vehicle, an entry whose connector is TowBar or ThreePoint, and an entry that is
    /// neither linking nor linked. Each test scans the list on its own, so with a single connector
    /// in range all three must hold for that connector.
    /// </summary>
    private bool ShouldShowInteraction_AttachmentBack()
    {
        if (PlayerGroupManager.PlayerGroup == null)
        {
            return false;
        }

        if (!connectorsInRange.AnySafe(i => i.hitch.Owner.Owner == PlayerGroupManager.PlayerGroup.PlayerVehicle))
        {
            return false;
        }

        if (!connectorsInRange.AnySafe(i => i.attachment.GetHitchType() == HitchType.TowBar || i.attachment.GetHitchType() == HitchType.ThreePoint))
        {
            return false;
        }

        if (!connectorsInRange.AnySafe(i => !i.attachment.IsLinking && i.attachment.LinkedHitch == null))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Front-hitch counterpart of the back updater, using the VehicleHitchFront input.
    /// </summary>
    private void UpdateInteraction_AttachmentFront()
    {
        bool shouldShowInteraction = ShouldShowInteraction_AttachmentFront();
        if (shouldShowInteraction && !isShowingInteractionAttachmentFront && SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.ShowInteractableMessage("action_vehiclehitchfront", "VehicleHitchFront");
            isShowingInteractionAttachmentFront = true;
        }
        else if (!shouldShowInteraction && isShowingInteractionAttachmentFront && SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            SingleSceneSingleton<InGameGUIManager>.Instance.HideInteractableMessage();
            isShowingInteractionAttachmentFront = false;
        }
    }

    /// <summary>
    /// Same tests as the back version, but the connector types are ThreePointSmall or
    /// ThreePointHarvester. The prompt is also never shown while the player sits in a vehicle
    /// fitted with a front loader.
    /// </summary>
    private bool ShouldShowInteraction_AttachmentFront()
    {
        if (PlayerGroupManager.PlayerGroup == null)
        {
            return false;
        }

        if (!connectorsInRange.AnySafe(i => i.hitch.Owner.Owner == PlayerGroupManager.PlayerGroup.PlayerVehicle))
        {
            return false;
        }

        if (!connectorsInRange.AnySafe(i => i.attachment.GetHitchType() == HitchType.ThreePointSmall || i.attachment.GetHitchType() == HitchType.ThreePointHarvester))
        {
            return false;
        }

        if (!connectorsInRange.AnySafe(i => !i.attachment.IsLinking && i.attachment.LinkedHitch == null))
        {
            return false;
        }

        if (PlayerGroupManager.PlayerGroup.IsPlayerInVehicle && PlayerGroupManager.PlayerGroup.PlayerVehicle.PlayerVehicleData.hasFrontLoader == true)
        {
            return false;
        }

        return true;
    }
    #region Hitch interaction

    /// <summary>
    /// Handler for a static PhysicalHitch event that fires for every attachment, so entries for
    /// other owners are ignored. A connector that is already linking is ignored, and a hitch that
    /// is already listed isn't added twice.
    /// </summary>
    private void OnAttachmentRangeEntered(PhysicalHitch source, AttachmentConnector attachment)
    {
        if (attachment.owner != this)
        {
            return;
        }

        if (attachment.IsLinking)
        {
            return;
        }

        if (connectorsInRange.AnySafe(i => i.hitch == source))
        {
            return;
        }

        connectorsInRange.Add(new HitchConnector(source, attachment));
        CheckInteractionAttachment();
    }

    /// <summary>
    /// Removes every entry for the hitch that left, then refreshes the prompts; it is ignored for
    /// other owners and while the connector is linking.
    /// </summary>
    private void OnAttachmentRangeLeft(PhysicalHitch source, AttachmentConnector attachment)
    {
        if (attachment.owner != this)
        {
            return;
        }

        if (attachment.IsLinking)
        {
            return;
        }

        if (!connectorsInRange.AnySafe(i => i.hitch == source))
        {
            return;
        }

        connectorsInRange.RemoveAll(i => i.hitch == source);
        CheckInteractionAttachment();
    }

    /// <summary>
    /// These event overloads only refresh the hitch prompts; the link bookkeeping is done by the
    /// public OnLinked(PhysicalHitch) and OnUnlinked(PhysicalHitch) further down.
    /// </summary>
    private void OnLinked(PhysicalHitch source, AttachmentConnector attachment)
    {
        CheckInteractionAttachment();
    }

    private void OnLinkStarted(PhysicalHitch source, AttachmentConnector attachment)
    {
        CheckInteractionAttachment();
    }

    private void OnLinkFailed(PhysicalHitch source, AttachmentConnector attachment)
    {
        CheckInteractionAttachment();
    }

    private void OnUnlinked(PhysicalHitch source, AttachmentConnector attachment)
    {
        CheckInteractionAttachment();
    }

    /// <summary>
    /// Hitches whose range currently contains this attachment's connector, each paired with that
    /// connector. OnAttachmentRangeEntered keeps hitches from appearing twice, and OnDisable
    /// empties the list.
    /// </summary>
    private List<HitchConnector> connectorsInRange = new List<HitchConnector>();

    /// <summary>
    /// Pairs a vehicle hitch with the connector that came into its range.
    /// </summary>
    public struct HitchConnector
    {
        public HitchConnector(PhysicalHitch hitch, AttachmentConnector attachment)
        {
            this.hitch = hitch;
            this.attachment = attachment;
        }

        public PhysicalHitch hitch;
        public AttachmentConnector attachment;
    }
    #endregion
    #region LinkedRig

    /// <summary>
    /// True when the attachment is hitched to the player group's current vehicle, its storage has a
    /// non-zero maximum, and the sheet enables the storage UI. UpdateStorageUI binds the indicator
    /// on this basis.
    /// </summary>
    private bool IsAttachmentBeingDrivenByPlayer()
    {
        if (Connector.LinkedHitch == null)
        {
            return false;
        }

        PlayerVehicle linkedVehicle = Connector.LinkedHitch.Owner.Owner;
        if (linkedVehicle == null)
        {
            return false;
        }

        if (!SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            return false;
        }

        if (PlayerGroup == null)
        {
            return false;
        }

        if (PlayerGroup.PlayerVehicle != linkedVehicle)
        {
            return false;
        }

        // Attachments without any storage capacity never bind the indicator.
        if (playerAttachmentData.storage.GetMaxStorage() == 0)
        {
            return false;
        }

        if (!sheetData.showStorageUI)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sibling VehicleLights found in Awake; OnLinked gives it the linked vehicle and OnUnlinked
    /// clears it.
    /// </summary>
    private VehicleLights vehicleAttachmentLights;
    #endregion
    #region PlayerEnterVehicle
    /// <summary>
    /// Entering or leaving a vehicle changes who drives the attachment, so every prompt family is
    /// re-evaluated.
    /// </summary>
    private void OnPlayerEnterVehicle(PlayerGroup playerGroup, PlayerVehicle playerVehicle)
    {
        CheckNoInteractionUI();
        CheckInteractionUI();

        CheckInteractionAttachment();
    }

    private void OnPlayerExitVehicle(PlayerGroup playerGroup, PlayerVehicle playerVehicle)
    {
        CheckNoInteractionUI();
        CheckInteractionUI();

        CheckInteractionAttachment();
    }

    #endregion
    /// <summary>
    /// Each enable subscribes the zone-collider events and the static hitch events, clears the
    /// pending-sleep flag, wakes the rigidbodies and reapplies the sheet data. OnDisable removes
    /// the same subscriptions.
    /// </summary>
    private void OnEnable()
    {
        if (zoneCollider != null)
        {
            zoneCollider.onCollisionEnter_Interaction += OnZoneCollisionEnter_Interaction;
            zoneCollider.onCollisionEnter_NoInteraction += OnZoneCollisionEnter_NoInteraction;
            zoneCollider.onCollisionExit_Interaction += OnZoneCollisionExit_Interaction;
            zoneCollider.onCollisionExit_NoInteraction += OnZoneCollisionExit_NoInteraction;
        }
        if (depositZoneCollider != null)
        {
            depositZoneCollider.onCollisionEnter_Interaction += OnZoneCollisionEnter_Interaction;
            depositZoneCollider.onCollisionEnter_NoInteraction += OnZoneCollisionEnter_NoInteraction;
            depositZoneCollider.onCollisionExit_Interaction += OnZoneCollisionExit_Interaction;
            depositZoneCollider.onCollisionExit_NoInteraction += OnZoneCollisionExit_NoInteraction;
        }

        // These static events are shared by all attachments, and the handlers filter on the
        // connector's owner.
        PhysicalHitch.OnAttachmentEnteredRange += OnAttachmentRangeEntered;
        PhysicalHitch.OnAttachmentLeftRange += OnAttachmentRangeLeft;
        PhysicalHitch.OnLinkStart += OnLinkStarted;
        PhysicalHitch.OnLinked += OnLinked;
        PhysicalHitch.OnLinkFailed += OnLinkFailed;
        PhysicalHitch.OnUnlinked += OnUnlinked;
        // Resetting the flag before waking lets FixedUpdate schedule a new delayed sleep.
        isGoingToSleep = false;
        WakeUp();
        SetupData();
    }

    /// <summary>
    /// Includes this object's own Rigidbody as well as inactive children.
    /// </summary>
    private Rigidbody[] GetRigidbodies()
    {
        return transform.GetComponentsInChildren<Rigidbody>(true);
    }

    /// <summary>
    /// Handles the interact key for both zone colliders. Presses are ignored unless the attachment
    /// is hitched to the player group's vehicle; otherwise they are dispatched by zone type, and a
    /// zone type without a case does nothing.
    /// </summary>
    private void OnZoneInteractPressed(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (Connector.LinkedHitch == null)
        {
            return;
        }

        if (Connector.LinkedHitch.Owner.Owner != this.PlayerGroup.vehicle)
        {
            return;
        }

        switch (interactableZone.ZoneType)
        {
            case ZoneType.WithdrawSilo:
                {
                    OnZoneInteractPressed_WithdrawSilo(interactableZone, interactionType);
                }
                break;
            case ZoneType.WithdrawWater:
                {
                    OnZoneInteractPressed_WithdrawWater(interactableZone, interactionType);
                }
                break;
            case ZoneType.WithdrawFood:
                {
                    OnZoneInteractPressed_WithdrawFood(interactableZone, interactionType);
                }
                break;
            case ZoneType.WithdrawSlurry:
                {
                    OnZoneInteractPressed_WithdrawSlurry(interactableZone, interactionType);
                }
                break;
            case ZoneType.WithdrawManure:
                {
                    OnZoneInteractPressed_WithdrawManure(interactableZone, interactionType);
                }
                break;
            case ZoneType.WithdrawSeed:
                {
                    OnZoneInteractPressed_WithdrawSeed(interactableZone, interactionType);
                }
                break;
            case ZoneType.WithdrawFertilizer:
                {
                    OnZoneInteractPressed_WithdrawFertilizer(interactableZone, interactionType);
                }
                break;
            case ZoneType.WithdrawPesticide:
                {
                    OnZoneInteractPressed_WithdrawPesticide(interactableZone, interactionType);
                }
                break;
            case ZoneType.DepositTradingPost:
                {
                    OnZoneInteractPressed_DepositTradingPost(interactableZone, interactionType);
                }
                break;
            case ZoneType.DepositSilo:
                {
                    OnZoneInteractPressed_DepositSilo(interactableZone, interactionType);
                }
                break;
            case ZoneType.DepositAnimalPenFood:
                {
                    OnZoneInteractPressed_DepositFood(interactableZone, interactionType);
                }
                break;
            case ZoneType.DepositAnimalPenWater:
                {
                    OnZoneInteractPressed_DepositWater(interactableZone, interactionType);
                }
                break;
        }
    }

    /// <summary>
    /// Acts only on Pressed; the pen moves its slurry into the attachment storage.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawSlurry(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            PenObject penObject = (PenObject)interactableZone.ConnectedData;
            penObject.MoveSlurryToStorage(playerAttachmentData.storage);
        }
    }

    /// <summary>
    /// Same as the slurry handler, but moves the pen's manure.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawManure(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            PenObject penObject = (PenObject)interactableZone.ConnectedData;
            penObject.MoveManureToStorage(playerAttachmentData.storage);
        }
    }

    /// <summary>
    /// Builds a temporary food-only storage sized to the farm's maximum and filled with its current
    /// stock, then opens the silo transfer screen between it and the attachment storage. Nothing
    /// opens when the stock is 0.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawFood(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
            SuppliesData suppliesData = farmGroup.GetSuppliesData();
            if (suppliesData.animalFood > 0)
            {
                RestrictedFarmStorage restrictedFarmStorage = new RestrictedFarmStorage();
                restrictedFarmStorage.SetRestriction(new List<FarmStorageType>() { FarmStorageType.Food });
                restrictedFarmStorage.SetStorage(suppliesData.maxAnimalFood);
                restrictedFarmStorage.AddStorageLiter(FarmStorageType.Food, suppliesData.animalFood);

                SingleSceneSingleton<InGameGUIManager>.Instance.ShowSiloStorage(restrictedFarmStorage, playerAttachmentData.storage);
            }
        }
    }

    /// <summary>
    /// Fills the water completely; the zone itself is not drawn from.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawWater(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            playerAttachmentData.storage.AddCompleteFill(FarmStorageType.Water);
        }
    }

    /// <summary>
    /// Same temporary-storage approach as the food withdrawal, for seeds sized by maxSeeds.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawSeed(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
            SuppliesData suppliesData = farmGroup.GetSuppliesData();
            if (suppliesData.seeds > 0)
            {
                RestrictedFarmStorage restrictedFarmStorage = new RestrictedFarmStorage();
                restrictedFarmStorage.SetRestriction(new List<FarmStorageType>() { FarmStorageType.Seeds });
                restrictedFarmStorage.SetStorage(suppliesData.maxSeeds);
                restrictedFarmStorage.AddStorageLiter(FarmStorageType.Seeds, suppliesData.seeds);

                SingleSceneSingleton<InGameGUIManager>.Instance.ShowSiloStorage(restrictedFarmStorage, playerAttachmentData.storage);
            }
        }
    }

    /// <summary>
    /// Same approach for pesticide, sized by maxPesticides and filled through AddStorageAmount.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawPesticide(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
            SuppliesData suppliesData = farmGroup.GetSuppliesData();
            if (suppliesData.pesticides > 0)
            {
                RestrictedFarmStorage restrictedFarmStorage = new RestrictedFarmStorage();
                restrictedFarmStorage.SetRestriction(new List<FarmStorageType>() { FarmStorageType.Pesticide });
                restrictedFarmStorage.SetStorage(suppliesData.maxPesticides);
                restrictedFarmStorage.AddStorageAmount(FarmStorageType.Pesticide, suppliesData.pesticides);

                SingleSceneSingleton<InGameGUIManager>.Instance.ShowSiloStorage(restrictedFarmStorage, playerAttachmentData.storage);
            }
        }
    }

    /// <summary>
    /// Same approach for fertilizer, sized by maxFertilizer.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawFertilizer(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
            SuppliesData suppliesData = farmGroup.GetSuppliesData();
            if (suppliesData.fertilizer > 0)
            {
                RestrictedFarmStorage restrictedFarmStorage = new RestrictedFarmStorage();
                restrictedFarmStorage.SetRestriction(new List<FarmStorageType>() { FarmStorageType.Fertilizer });
                restrictedFarmStorage.SetStorage(suppliesData.maxFertilizer);
                restrictedFarmStorage.AddStorageLiter(FarmStorageType.Fertilizer, suppliesData.fertilizer);

                SingleSceneSingleton<InGameGUIManager>.Instance.ShowSiloStorage(restrictedFarmStorage, playerAttachmentData.storage);
            }
        }
    }

    /// <summary>
    /// Repeats the silo prompt's type intersection, and opens the transfer screen on the farm
    /// storage itself only when at least one type can move.
    /// </summary>
    private void OnZoneInteractPressed_WithdrawSilo(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            FarmGroup farmGroup = (FarmGroup)interactableZone.ConnectedData;
            List<FarmStorageType> itemsInFarmStorage = farmGroup.GetFarmDataStorage().GetTypesInStorage(1);
            List<FarmStorageType> allowedStorageTypes = playerAttachmentData.storage.GetAllowedStorageTypes();

            List<FarmStorageType> possibleTypeTransfers = itemsInFarmStorage.WhereSafeList(p => allowedStorageTypes.AnySafe(p2 => p2 == p));

            if (possibleTypeTransfers.Count == 0)
            {
                return;
            }

            SingleSceneSingleton<InGameGUIManager>.Instance.ShowSiloStorage(farmGroup.GetFarmDataStorage(), playerAttachmentData.storage);
        }
    }

    /// <summary>
    /// On Pressed, runs the first available action whose inputKey is VehicleHitchBack_A0, passing
    /// null. The prompts are then refreshed for any interaction type, since the storage may have
    /// changed.
    /// </summary>
    private void OnZoneInteractPressed_DepositTradingPost(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            for (int i = 0; i < availableActions.Count; i++)
            {
                if (availableActions[i].inputKey == "VehicleHitchBack_A0")
                {
                    availableActions[i].Execute(null);
                    break;
                }
            }
        }

        CheckNoInteractionUI();
        CheckInteractionUI();
    }

    /// <summary>
    /// Food deposits go through the same VehicleHitchBack_A0 action as the trading-post deposit.
    /// </summary>
    private void OnZoneInteractPressed_DepositFood(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            for (int i = 0; i < availableActions.Count; i++)
            {
                if (availableActions[i].inputKey == "VehicleHitchBack_A0")
                {
                    availableActions[i].Execute(null);
                    break;
                }
            }
        }

        CheckNoInteractionUI();
        CheckInteractionUI();
    }

    /// <summary>
    /// Water deposits go through an InsideZoneAttachmentAction on this same GameObject, which is
    /// given the zone; without one, a press only refreshes the prompts.
    /// </summary>
    private void OnZoneInteractPressed_DepositWater(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            InsideZoneAttachmentAction insideZoneAttachmentAction = GetComponent<InsideZoneAttachmentAction>();
            if (insideZoneAttachmentAction != null)
            {
                insideZoneAttachmentAction.DropAnimalPenWater(interactableZone);
            }
        }

        CheckNoInteractionUI();
        CheckInteractionUI();
    }

    /// <summary>
    /// Silo deposits also run the VehicleHitchBack_A0 action.
    /// </summary>
    private void OnZoneInteractPressed_DepositSilo(InteractableZone interactableZone, ButtonInteractionType interactionType)
    {
        if (interactionType == ButtonInteractionType.Pressed)
        {
            for (int i = 0; i < availableActions.Count; i++)
            {
                if (availableActions[i].inputKey == "VehicleHitchBack_A0")
                {
                    availableActions[i].Execute(null);
                    break;
                }
            }
        }

        CheckNoInteractionUI();
        CheckInteractionUI();
    }

    /// <summary>
    /// Zone-collider events. Entering or leaving a zone the collider handles refreshes the
    /// interaction prompts; any other zone refreshes the not-possible alert.
    /// </summary>
    private void OnZoneCollisionEnter_NoInteraction(InteractableZone interactableZone)
    {
        CheckNoInteractionUI();
    }

    private void OnZoneCollisionEnter_Interaction(InteractableZone interactableZone)
    {
        CheckInteractionUI();
    }

    private void OnZoneCollisionExit_Interaction(InteractableZone interactableZone)
    {
        CheckInteractionUI();
    }

    private void OnZoneCollisionExit_NoInteraction(InteractableZone interactableZone)
    {
        CheckNoInteractionUI();
    }

    /// <summary>
    /// Runs every frame: records the pose and rigidbody transforms into the saved data, passes
    /// speed to the animator, and refreshes the rain alert and the storage binding.
    /// </summary>
    private void Update()
    {
        playerAttachmentData.SetLastLocation(transform.position);
        playerAttachmentData.SetLastRotation(transform.rotation);
        playerAttachmentData.SetRigidBodyTransforms(Rigidbodies);
        if (Connector.LinkedHitch && passSpeedToAnimator)
        {
            float currSpeed = Connector.LinkedHitch.Owner.OwnerMovement.currentSpeed;
            // Speed is divided by 6 before it reaches the animator, so a current speed of 12 sets
            // Speed to 2.
            float newSpeed = currSpeed / 6;
            Animator.SetFloat("Speed", newSpeed);
        }

        // Called each frame so the rain alert keeps up with the weather and the work state.
        CanReceiveProduct();

        UpdateStorageUI();
    }

    #region Sleep

    /// <summary>
    /// Vertical offset added to the centre of the ground-check sphere in FixedUpdate.
    /// </summary>
    [SerializeField]
    private float groundOffset;
    /// <summary>
    /// Keeps the rig awake while it is linking or hitched to the player's vehicle. Otherwise, if a
    /// 0.4-radius sphere at the check position touches groundLayer, it starts a 0.5-second delayed
    /// sleep, unless one is already pending or the rig already sleeps. Losing ground contact
    /// doesn't wake it by itself.
    /// </summary>
    private void FixedUpdate()
    {
        if (Connector != null)
        {
            if (Connector.IsLinking)
            {
                WakeUp();
                return;
            }
            else if (Connector.LinkedHitch != null
                && Connector.LinkedHitch.Owner != null
                && Connector.LinkedHitch.Owner.Owner == this.PlayerGroup.vehicle)
            {
                WakeUp();
                return;
            }
        }
        Collider[] results;
        if (vehicleRB == null)
        {
            // Without a Vehicle RB child the sphere is centred on this transform.
            results = Physics.OverlapSphere(transform.position + new Vector3(0, groundOffset, 0), 0.4f, groundLayer);
        }
        else
        {
            results = Physics.OverlapSphere(vehicleRB.position + new Vector3(0, groundOffset, 0), 0.4f, groundLayer);
        }
        if (results != null && results.Length > 0 && !IsSleeping)
        {
            if (isGoingToSleep)
            {
                return;
            }
            StartCoroutine(Sleep(0.5f));
        }
    }
    /// <summary>
    /// Editor gizmo drawn at the Vehicle RB position with the check's 0.4 radius, but without
    /// groundOffset.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (vehicleRB != null)
        {
            Gizmos.DrawSphere(vehicleRB.position, 0.4f);
        }
    }
    #endregion

    #region Eligble for rain

    /// <summary>
    /// These shortcuts resolve the singletons on every access; PlayerGroup may be null until the
    /// player group has loaded.
    /// </summary>
    private PlayerGroup PlayerGroup => PlayerGroupManager.PlayerGroup;
    private EquipmentManager EquipmentManager => SingleSceneSingleton<EquipmentManager>.Instance;
    private WeatherManager WeatherManager => SingleSceneSingleton<WeatherManager>.Instance;
    private FarmlandManager FarmlandManager => SingleSceneSingleton<FarmlandManager>.Instance;
    private PlayerGroupManager PlayerGroupManager => SingleSceneSingleton<PlayerGroupManager>.Instance;

    /// <summary>
    /// True while this component has the rain alert on screen.
    /// </summary>
    private bool isDisplayingRainAlert;

    /// <summary>
    /// Check if we're in a state to be able to receive any products such as manure, fertilizer, straw etc.
    /// </summary>
    private bool CanReceiveProduct()
    {
        // Without all three managers nothing can block, so the method answers true and leaves the
        // alert untouched.
        if (!(SingleSceneSingleton<PlayerGroupManager>.Exists && SingleSceneSingleton<WeatherManager>.Exists && SingleSceneSingleton<FarmlandManager>.Exists))
        {
            return true;
        }

        bool canReceiveProduct = true;
        // Blocking needs four things at once: the player in a vehicle whose back or front
        // controller is in work mode, a farm field under the player, and rain.
        if (PlayerGroup != null && PlayerGroup.IsPlayerInVehicle && ((PlayerGroup.vehicle.backAttachmentController != null && PlayerGroup.vehicle.backAttachmentController.IsInWorkMode()) || (PlayerGroup.vehicle.frontAttachmentController != null && PlayerGroup.vehicle.frontAttachmentController.IsInWorkMode())))
        {
            if (FarmlandManager.GetCurrentPlayerStandingOnFarmField() != null && WeatherManager.isRaining)
            {
                canReceiveProduct = false;
            }
        }

        // The alert is shown once when the attachment is blocked, the player is in a vehicle, the
        // sheet marks this attachment as blocking in rain, and it is connected to either
        // controller. If it isn't connected, the flag stays false and the check repeats next
        // frame.
        if (!canReceiveProduct && !isDisplayingRainAlert && PlayerGroup.IsPlayerInVehicle && this.sheetData.blockingDuringRain)
        {
            // Both controllers are null-checked here, as in the work-mode test above.
            if ((PlayerGroup.vehicle.backAttachmentController != null && PlayerGroup.vehicle.backAttachmentController.ConnectedAttachment == this) || (PlayerGroup.vehicle.frontAttachmentController != null && PlayerGroup.vehicle.frontAttachmentController.ConnectedAttachment == this))
            {
                if (SingleSceneSingleton<InGameGUIManager>.Exists)
                {
                    SingleSceneSingleton<InGameGUIManager>.Instance.ShowAlertMessage("attachment_rain_alert", string.Empty);
                }

                isDisplayingRainAlert = true;
            }
        }
        else if (isDisplayingRainAlert)
        {
            // Hidden as soon as rain no longer blocks or the player has left the vehicle.
            if (canReceiveProduct || !PlayerGroup.IsPlayerInVehicle)
            {
                if (SingleSceneSingleton<InGameGUIManager>.Exists)
                {
                    SingleSceneSingleton<InGameGUIManager>.Instance.HideAlertMessage("attachment_rain_alert");
                }

                isDisplayingRainAlert = false;
            }
        }

        return canReceiveProduct;
    }

    #endregion
    #region Sleep

    /// <summary>
    /// Marks a sleep as pending, waits the given seconds, clears the mark and then makes the
    /// rigidbodies kinematic.
    /// </summary>
    private IEnumerator Sleep(float waitForSeconds = 0)
    {
        isGoingToSleep = true;
        yield return new WaitForSeconds(waitForSeconds);
        isGoingToSleep = false;
        SetSleep(true);
    }

    /// <summary>
    /// Stops the Sleep coroutine by name and makes the rigidbodies non-kinematic again.
    /// </summary>
    public void WakeUp()
    {
        StopCoroutine("Sleep");
        SetSleep(false);
    }

    /// <summary>
    /// Acts only on a change, so the WakeUp call that FixedUpdate makes on every step while linked
    /// doesn't touch the rigidbodies each time.
    /// </summary>
    private void SetSleep(bool value)
    {
        if (IsSleeping != value)
        {
            IsSleeping = value;
            for (int i = 0; i<Rigidbodies.Length; i++)
            {
                if (!IgnoreSleep.Contains(Rigidbodies[i]))
                {
                    Rigidbodies[i].isKinematic = IsSleeping;
                }
            }
        }
    }
    #endregion

    #region GUID
    /// <summary>
    /// Returns null when no saved data is assigned.
    /// </summary>
    public string GetGUID()
    {
        if (playerAttachmentData == null)
        {
            return null;
        }
        return playerAttachmentData.guid;
    }

    /// <summary>
    /// Stores the colour and repaints at once; this relies on the renderers cached in Awake.
    /// </summary>
    public void SetPaintColorUpgrade(Color paintColor)
    {
        playerAttachmentData.SetPaintColor(paintColor);
        RefreshMainColorForRenderers();
    }

    /// <summary>
    /// Order of preference: the custom colour from the saved data, then the sheet default, then
    /// cyan when neither is available.
    /// </summary>
    public Color GetPaintColor()
    {
        Color color;
        if (playerAttachmentData != null && playerAttachmentData.HasCustomPaintColor())
        {
            color = playerAttachmentData.GetPaintColor();
        }
        else if (sheetData != null)
        {
            color = sheetData.GetDefaultColor();
        }
        else
        {
            color = Color.cyan;
        }

        return color;
    }

    private Renderer[] renderers;

    /// <summary>
    /// Sets the main-colour shader property on each cached renderer's material, skipping the
    /// renderers that the dirt handler reports containing.
    /// </summary>
    private void RefreshMainColorForRenderers()
    {
        Color color = GetPaintColor();
        foreach (var rend in renderers)
        {
            if (dirtHandler != null && dirtHandler.ContainsRenderer(rend))
            {
                continue;
            }

            Material material = rend.material;
            if (material != null)
            {
                material.SetColor(RFSHashes.RALVABEX_OPAQUE_MAINCOLOR, color);
            }
        }
    }
    #endregion
    #region Actions
    /// <summary>
    /// Clears and rebuilds availableActions from every action, handing each the base input key and
    /// the number of actions collected so far. With two actions returning 2 and 3 entries, the
    /// second receives 2 and the list ends with 5. A null or empty result adds nothing, and the
    /// list returned is the shared field itself.
    /// </summary>
    public List<AttachmentAction> UpdateAvailableActions(string baseRewiredKey)
    {
        availableActions.Clear();

        for (int i = 0; i < actions.Length; i++)
        {
            List<AttachmentAction> newActions = actions[i].UpdateAvailableActions(baseRewiredKey, availableActions.Count);
            if (newActions != null && newActions.Count > 0)
            {
                availableActions.AddRange(newActions);
            }
        }
        return availableActions;
    }
    private void SetAllAnimatorActionStates()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].SetActionState();
        }
    }

    /// <summary>
    /// Resets every action; OnLinked calls this before attaching.
    /// </summary>
    public void ResetActionStates()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].ResetActionState();
        }
    }

    /// <summary>
    /// True when any action flagged as work mode is in the Active state.
    /// </summary>
    public bool IsWorkmodeActionActive()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i].IsWorkModeAction && actions[i].CurrentState == BaseAction.State.Active)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region Link
    /// <summary>
    /// Link bookkeeping, which reads the linked vehicle from Connector.LinkedHitch, so that must
    /// already be set. It resets the actions, points the lights at the vehicle, reparents under the
    /// hitch's root, hides the map marker, and saves the link target's GUID and the front flag.
    /// </summary>
    public void OnLinked(PhysicalHitch target)
    {
        ResetActionStates();

        if (target != null && target.Owner != null && target.Owner.Owner != null && vehicleAttachmentLights != null)
        {
            vehicleAttachmentLights.SetVehicleReference(target.Owner.Owner);
        }

        // Parenting under the hitch's root makes the attachment move with the vehicle hierarchy.
        this.transform.SetParent(target.transform.root);
        if (mapMarker != null)
        {
            mapMarker.enabled = false;
        }

        playerAttachmentData.attachedToGUID = Connector.LinkedHitch.Owner.Owner.GetGUID();
        // Front means the linked hitch's owner is the vehicle's front attachment controller;
        // anything else, including a missing front controller, is recorded as false.
        playerAttachmentData.isAttachedToFront = Connector.LinkedHitch.Owner.Owner.frontAttachmentController != null && Connector.LinkedHitch.Owner.Owner.frontAttachmentController == Connector.LinkedHitch.Owner;

        CheckNoInteractionUI();
        CheckInteractionUI();
    }

    /// <summary>
    /// Reverses OnLinked: the lights lose their vehicle, the attachment goes back under
    /// EquipmentManager, the marker reappears, and the saved link GUID becomes an empty string.
    /// Nothing happens once EquipmentManager is gone.
    /// </summary>
    public void OnUnlinked(PhysicalHitch target)
    {
        if (!SingleSceneSingleton<EquipmentManager>.Exists)
        {
            return;
        }

        if (target != null && target.Owner != null && target.Owner.Owner != null && vehicleAttachmentLights != null)
        {
            vehicleAttachmentLights.SetVehicleReference(null);
        }

        this.transform.SetParent(this.EquipmentManager.transform);
        if (mapMarker != null)
        {
            mapMarker.enabled = true;
        }

        playerAttachmentData.attachedToGUID = string.Empty;

        CheckNoInteractionUI();
        CheckInteractionUI();
    }

    /// <summary>
    /// Does nothing while unlinked; otherwise the linked hitch decides whether the height is
    /// applied.
    /// </summary>
    public void TrySetHitchHeight(float height)
    {
        if (Connector.LinkedHitch != null)
        {
            Connector.LinkedHitch.TrySetHitchHeight(height);
        }
    }
    #endregion

    /// <summary>
    /// Coroutine that yields one frame at a time while the animation clip controller reports it is
    /// playing, and ends at once when there is no controller.
    /// </summary>
    public IEnumerator WaitForAnimations()
    {
        bool isStillAnimating = true;
        while (isStillAnimating)
        {
            if (animationClipController != null && animationClipController.IsPlayingAnimation)
                yield return null;
            else
            {
                isStillAnimating = false;
                break;
            }
        }
        yield break;
    }

    public BaseVehicleAttachmentAction[] GetActions()
    {
        return actions;
    }

    /// <summary>
    /// Returns a new one-element list holding this attachment's identifier.
    /// </summary>
    public List<String> GetLinkedAttachmentIds()
    {
        List<String> linkedAttachmentIds = new List<string>();
        linkedAttachmentIds.Add(AttachmentIdentifier);
        return linkedAttachmentIds;
    }

    /// <summary>
    /// Returns the first SeedChoserAttachmentAction in actions, or false with null when there is
    /// none.
    /// </summary>
    private bool TryGetSeedChoserAttachmentAction(out SeedChoserAttachmentAction seedChoserAttachmentAction)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i] is SeedChoserAttachmentAction)
            {
                seedChoserAttachmentAction = actions[i] as SeedChoserAttachmentAction;
                return true;
            }
        }

        seedChoserAttachmentAction = null;
        return false;
    }

    #region Interact Functions
    /// <summary>
    /// Transform.Find with a plain name looks only at direct children, so the body must sit one
    /// level below this object under one of the two spellings.
    /// </summary>
    private void FindVehicleRB()
    {
        vehicleRB = transform.Find("Vehicle RB");
        if (vehicleRB == null)
        {
            vehicleRB = transform.Find("Vehicle_RB");
        }
    }

    /// <summary>
    /// Crop type of the first seed chooser action, or None when there is none.
    /// </summary>
    public FieldCropType GetSelectedSeedType()
    {
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i] is SeedChoserAttachmentAction)
            {
                SeedChoserAttachmentAction action = (SeedChoserAttachmentAction)actions[i];
                return action.GetActiveCropType();
            }
        }

        return FieldCropType.None;
    }

    /// <summary>
    /// Fills completely with the first type the storage allows, checking Fertilizer and then
    /// Slurry; if neither is allowed, it fills Manure without checking the allowance.
    /// </summary>
    public void FillFertilizer()
    {
        if (playerAttachmentData.storage.GetAllowedStorageTypes().Contains(FarmStorageType.Fertilizer))
        {
            playerAttachmentData.storage.AddCompleteFill(FarmStorageType.Fertilizer);
        }
        else if (playerAttachmentData.storage.GetAllowedStorageTypes().Contains(FarmStorageType.Slurry))
        {
            playerAttachmentData.storage.AddCompleteFill(FarmStorageType.Slurry);
        }
        else
        {
            playerAttachmentData.storage.AddCompleteFill(FarmStorageType.Manure);
        }
    }

    public void FillWater()
    {
        playerAttachmentData.storage.AddCompleteFill(FarmStorageType.Water);
    }

    public void FillPesticide()
    {
        playerAttachmentData.storage.AddCompleteFill(FarmStorageType.Pesticide);
    }

    /// <summary>
    /// Each seed chooser action is locked to the crop type, and each one triggers its own complete
    /// seed fill.
    /// </summary>
    public void LockSeederTypeFillStorageUp(FieldCropType cropType)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            if (actions[i] is SeedChoserAttachmentAction)
            {
                SeedChoserAttachmentAction action = (SeedChoserAttachmentAction)actions[i];
                action.LockSeederType(cropType);
                playerAttachmentData.storage.AddCompleteFill(FarmStorageType.Seeds);
            }
        }
    }
    #endregion
    #region Lifetime
    /// <summary>
    /// Days since acquisition: hours since the saved tick date divided by 24, so 36 hours gives
    /// 1.5. Returns 0 when there is no saved data or no TimeManager.
    /// </summary>
    public float lifeTime
    {
        get
        {
            if (playerAttachmentData != null)
            {
                if (SingleSceneSingleton<TimeManager>.Instance != null)
                {
                    // dateAcquiredTicks is read as DateTime ticks.
                    return SingleSceneSingleton<TimeManager>.Instance.GetHoursSinceDate(new DateTime(playerAttachmentData.dateAcquiredTicks)) / 24f;
                }
            }
            return 0;
        }
    }
    #endregion
    /// <summary>
    /// Removes the same handlers as OnDisable when the application quits, but doesn't clear the
    /// range list or unlink.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (zoneCollider != null)
        {
            zoneCollider.onCollisionEnter_Interaction -= OnZoneCollisionEnter_Interaction;
            zoneCollider.onCollisionEnter_NoInteraction -= OnZoneCollisionEnter_NoInteraction;
            zoneCollider.onCollisionExit_Interaction -= OnZoneCollisionExit_Interaction;
            zoneCollider.onCollisionExit_NoInteraction -= OnZoneCollisionExit_NoInteraction;
        }
        if (depositZoneCollider != null)
        {
            depositZoneCollider.onCollisionEnter_Interaction -= OnZoneCollisionEnter_Interaction;
            depositZoneCollider.onCollisionEnter_NoInteraction -= OnZoneCollisionEnter_NoInteraction;
            depositZoneCollider.onCollisionExit_Interaction -= OnZoneCollisionExit_Interaction;
            depositZoneCollider.onCollisionExit_NoInteraction -= OnZoneCollisionExit_NoInteraction;
        }

        // The player enter and exit handlers live on the player group, so they are removed only
        // while its manager still exists.
        if (SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            PlayerGroup.onPlayerEnterVehicle -= OnPlayerEnterVehicle;
            PlayerGroup.onPlayerExitVehicle -= OnPlayerExitVehicle;
        }

        PhysicalHitch.OnAttachmentEnteredRange -= OnAttachmentRangeEntered;
        PhysicalHitch.OnAttachmentLeftRange -= OnAttachmentRangeLeft;
        PhysicalHitch.OnLinkStart -= OnLinkStarted;
        PhysicalHitch.OnLinkFailed -= OnLinkFailed;
        PhysicalHitch.OnLinked -= OnLinked;
        PhysicalHitch.OnUnlinked -= OnUnlinked;

    }

    /// <summary>
    /// Removes every subscription, empties the in-range list, refreshes the hitch prompts and the
    /// storage binding, then unlinks at once if the attachment is still hitched and the
    /// player-group manager exists.
    /// </summary>
    private void OnDisable()
    {
        if (zoneCollider != null)
        {
            zoneCollider.onCollisionEnter_Interaction -= OnZoneCollisionEnter_Interaction;
            zoneCollider.onCollisionEnter_NoInteraction -= OnZoneCollisionEnter_NoInteraction;
            zoneCollider.onCollisionExit_Interaction -= OnZoneCollisionExit_Interaction;
            zoneCollider.onCollisionExit_NoInteraction -= OnZoneCollisionExit_NoInteraction;
        }
        if (depositZoneCollider != null)
        {
            depositZoneCollider.onCollisionEnter_Interaction -= OnZoneCollisionEnter_Interaction;
            depositZoneCollider.onCollisionEnter_NoInteraction -= OnZoneCollisionEnter_NoInteraction;
            depositZoneCollider.onCollisionExit_Interaction -= OnZoneCollisionExit_Interaction;
            depositZoneCollider.onCollisionExit_NoInteraction -= OnZoneCollisionExit_NoInteraction;
        }

        if (SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            PlayerGroup.onPlayerEnterVehicle -= OnPlayerEnterVehicle;
            PlayerGroup.onPlayerExitVehicle -= OnPlayerExitVehicle;
        }

        PhysicalHitch.OnAttachmentEnteredRange -= OnAttachmentRangeEntered;
        PhysicalHitch.OnAttachmentLeftRange -= OnAttachmentRangeLeft;
        PhysicalHitch.OnLinkStart -= OnLinkStarted;
        PhysicalHitch.OnLinkFailed -= OnLinkFailed;
        PhysicalHitch.OnLinked -= OnLinked;
        PhysicalHitch.OnUnlinked -= OnUnlinked;

        // With the list empty, the following CheckInteractionAttachment finds no connector and
        // hides any hitch prompt still on screen.
        connectorsInRange.Clear();

        CheckInteractionAttachment();
        UpdateStorageUI();

        // The unlink runs after the storage refresh above, so that refresh still sees the
        // attachment as hitched.
        if (Connector.LinkedHitch != null && SingleSceneSingleton<PlayerGroupManager>.Exists)
        {
            this.Connector.LinkedHitch.TryUnlinkInstant();
        }
    }
}
