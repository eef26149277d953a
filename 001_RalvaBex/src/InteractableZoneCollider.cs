/*
 * Tracks which interactable zones this object's trigger overlaps. Each zone goes into an
 * interacting or non-interacting list depending on whether its type is in interactingZoneTypes,
 * and matching enter and exit events are raised. Exits come from OnTriggerExit, from a zone's own
 * disable event, or from this component being disabled, which keeps the lists and subscriptions
 * paired. Callers register input action names with callbacks, and each frame Update polls player
 * 0's buttons. Every callback whose button went down or up is then called once per overlapped
 * interacting zone. Awake creates the lists before any trigger callback, and Start fetches the
 * player.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class InteractableZoneCollider : MonoBehaviour
{
    #region PUBLIC

    public delegate void CollisionEvent(InteractableZone collisionZone);
    public event CollisionEvent onCollisionEnter_Interaction;
    public event CollisionEvent onCollisionEnter_NoInteraction;
    public event CollisionEvent onCollisionExit_Interaction;
    public event CollisionEvent onCollisionExit_NoInteraction;

    public delegate void InteractableZoneEvent(InteractableZone collisionZone, ButtonInteractionType buttonInteractionType);
    /// <summary>
    /// Pairs an input action name with the callback to run for it; several pairs may share a name.
    /// </summary>
    private class ZoneInteractingFunction
    {
        public string interactingKey;
        public InteractableZoneEvent function;

        public ZoneInteractingFunction(string interactingKey, InteractableZoneEvent function)
        {
            this.interactingKey = interactingKey;
            this.function = function;
        }
    }
    /// <summary>
    /// Zone types that count as interacting; the same Contains test chooses the list on enter and
    /// on exit, so it must give the same answer on exit as on enter for the zone to be removed from
    /// the list it joined.
    /// </summary>
    public List<ZoneType> interactingZoneTypes = new List<ZoneType>();

    /// <summary>
    /// Duplicate registrations are kept, so the callback then runs once per registration on each
    /// press.
    /// </summary>
    public void AddZoneInteraction(string interactingKey, InteractableZoneEvent function)
    {
        zoneTypeInteractingKeys.Add(new ZoneInteractingFunction(interactingKey, function));
    }

    public void RemoveZoneInteraction(string interactingKey, InteractableZoneEvent function)
    {
        // Removes every pair with this name whose delegate equals the given one, matching by
        // target and method.
        zoneTypeInteractingKeys.RemoveAll(i => i.interactingKey.Equals(interactingKey) && i.function.Equals(function));
    }
    #endregion

    #region PRIVATE
    List<InteractableZone> collidingInteractableZones;
    List<InteractableZone> collidingNoInteractableZones;

    Player playerInput;
    private List<ZoneInteractingFunction> zoneTypeInteractingKeys;
    #endregion

    #region UNITY
    void Awake()
    {
        collidingInteractableZones = new List<InteractableZone>();
        collidingNoInteractableZones = new List<InteractableZone>();
        zoneTypeInteractingKeys = new List<ZoneInteractingFunction>();
    }

    void Start()
    {
        // Without the input manager playerInput stays null and Update polls nothing.
        if (SingleSceneSingleton<TSInput.TSInputManager>.Exists)
        {
            playerInput = SingleSceneSingleton<TSInput.TSInputManager>.Instance.GetRewiredPlayer(0);
        }
    }

    void OnTriggerEnter(Collider other)
    {

        InteractableZone interactableZone = other.gameObject.GetComponent<InteractableZone>();
        if(interactableZone != null)
        {
            // Subscribing here lets a zone disabled while still overlapped be removed and reported
            // as exited through OnInteractableZoneDisabled.
            interactableZone.onInteractableZoneDisabled += OnInteractableZoneDisabled;
            if (interactingZoneTypes.Contains(interactableZone.ZoneType))
            {
                collidingInteractableZones.Add(interactableZone);
                TriggerOnCollisionEnter_Interaction(interactableZone);
            }
            else
            {
                collidingNoInteractableZones.Add(interactableZone);
                TriggerOnCollisionEnter_NoInteraction(interactableZone);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        InteractableZone interactableZone = other.gameObject.GetComponent<InteractableZone>();
        if (interactableZone != null)
        {
            interactableZone.onInteractableZoneDisabled -= OnInteractableZoneDisabled;
            if (interactingZoneTypes.Contains(interactableZone.ZoneType))
            {
                collidingInteractableZones.Remove(interactableZone);
                TriggerOnCollisionExit_Interaction(interactableZone);
            }
            else
            {
                collidingNoInteractableZones.Remove(interactableZone);
                TriggerOnCollisionExit_NoInteraction(interactableZone);
            }
        }
    }

    void Update()
    {
        if (playerInput != null)
        {

            foreach (var zoneTypeInteractingKey in zoneTypeInteractingKeys)
            {
                if (playerInput.GetButtonDown(zoneTypeInteractingKey.interactingKey))
                {
                    // Only zones in the interacting list receive button callbacks; non-interacting
                    // zones are ignored here.
                    foreach (var collidingInteractableZone in collidingInteractableZones)
                    {
                        zoneTypeInteractingKey.function(collidingInteractableZone, ButtonInteractionType.Pressed);
                    }
                }
                if (playerInput.GetButtonUp(zoneTypeInteractingKey.interactingKey))
                {
                    foreach (var collidingInteractableZone in collidingInteractableZones)
                    {
                        zoneTypeInteractingKey.function(collidingInteractableZone, ButtonInteractionType.Released);
                    }
                }
            }
        }
    }

    void OnDisable()
    {
    
        // The exit events are raised, the zones are unsubscribed and the lists are cleared, so
        // zones still overlapped are entered again after re-enabling.
        foreach (var collidingInteractableZone in collidingInteractableZones)
        {
            collidingInteractableZone.onInteractableZoneDisabled -= OnInteractableZoneDisabled;
            TriggerOnCollisionExit_Interaction(collidingInteractableZone);
        }
        foreach (var collidingNoInteractableZone in collidingNoInteractableZones)
        {
            collidingNoInteractableZone.onInteractableZoneDisabled -= OnInteractableZoneDisabled;
            TriggerOnCollisionExit_NoInteraction(collidingNoInteractableZone);
        }
        collidingInteractableZones.Clear();
        collidingNoInteractableZones.Clear();

    }

    /// <summary>
    /// Mirrors OnTriggerExit for a zone that disabled itself, dropping the subscription first so
    /// re-entering later subscribes it only once.
    /// </summary>
    void OnInteractableZoneDisabled(InteractableZone interactableZone)
    {
        interactableZone.onInteractableZoneDisabled -= OnInteractableZoneDisabled;
        if (interactingZoneTypes.Contains(interactableZone.ZoneType))
        {
            collidingInteractableZones.Remove(interactableZone);
            TriggerOnCollisionExit_Interaction(interactableZone);
        }
        else
        {
            collidingNoInteractableZones.Remove(interactableZone);
            TriggerOnCollisionExit_NoInteraction(interactableZone);
        }
    }
    #endregion

    #region EVENTS
    /// <summary>
    /// Each Trigger method checks for null because an event with no subscribers is null in C#.
    /// </summary>
    private void TriggerOnCollisionEnter_NoInteraction(InteractableZone interactableZone)
    {
        if (onCollisionEnter_NoInteraction != null)
        {
            onCollisionEnter_NoInteraction(interactableZone);
        }
    }

    private void TriggerOnCollisionEnter_Interaction(InteractableZone interactableZone)
    {
        if (onCollisionEnter_Interaction != null)
        {
            onCollisionEnter_Interaction(interactableZone);
        }
    }

    private void TriggerOnCollisionExit_NoInteraction(InteractableZone interactableZone)
    {
        if (onCollisionExit_NoInteraction != null)
        {
            onCollisionExit_NoInteraction(interactableZone);
        }
    }

    private void TriggerOnCollisionExit_Interaction(InteractableZone interactableZone)
    {
        if (onCollisionExit_Interaction != null)
        {
            onCollisionExit_Interaction(interactableZone);
        }
    }
    #endregion

    #region PUBLIC
    /// <summary>
    /// Returns a new list, interacting zones first then the rest, so callers can change it without
    /// touching the tracked state.
    /// </summary>
    public List<InteractableZone> GetAllCollidingZones()
    {
        List<InteractableZone> interactableZones = new List<InteractableZone>(collidingInteractableZones);
        interactableZones.AddRange(collidingNoInteractableZones);
        return interactableZones;
    }

    /// <summary>
    /// Searches only the interacting list and returns the earliest-entered zone of that type; a
    /// type outside interactingZoneTypes is never found and yields false with a null out value.
    /// </summary>
    public bool TryGetCollidingZone(ZoneType zoneType, out InteractableZone interactableZone)
    {
        interactableZone = collidingInteractableZones.Find(i => i.ZoneType == zoneType);
        return interactableZone != null;
    }
    #endregion
}
