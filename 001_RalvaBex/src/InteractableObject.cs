/*
 * Marks a scene object as interactable and carries its interaction type, action key and
 * description key. Callers raise its notifications through the public methods, each of which
 * invokes the matching event only if something has subscribed. There are two parallel sets of
 * events, one for plain interaction and one carrying the Vehicle suffix, and the vehicle set
 * reuses the same delegate types.
 */
using UnityEngine;

public class InteractableObject : MonoBehaviour
{
    public InteractionTypes interactionType;

    /// <summary>
    /// Default action key; it can be overridden per instance in the inspector, like the description
    /// key below.
    /// </summary>
    public string actionKey = "GMInteract";

    public string descriptionKey = "DESCRIPTION MISSING";

    /// <summary>
    /// A flag for readers of this component; nothing in this class acts on it.
    /// </summary>
    public bool suppressInteractableMessage;

    /// <summary>
    /// Raised from Unity's OnDisable callback, so subscribers hear about it whenever the component
    /// or its GameObject is disabled.
    /// </summary>
    public event OnDisabled OnDisabledEvent;

    public delegate void OnDisabled();

    public event OnEntering OnEnteringEvent;

    public delegate void OnEntering();

    public event OnInteracting OnInteractingEvent;

    public delegate void OnInteracting();

    public event OnContinuesInteracting OnContinuesInteractingEvent;

    public delegate void OnContinuesInteracting();

    public event OnInteractingButtonUp OnInteractingButtonUpEvent;

    public delegate void OnInteractingButtonUp();

    public event OnLeaving OnLeavingEvent;

    public delegate void OnLeaving();

    /// <summary>
    /// Vehicle counterparts of the events above. They are separate subscriber lists, so raising one
    /// set never notifies the other.
    /// </summary>
    public event OnEntering OnEnteringEventVehicle;

    public event OnInteracting OnInteractingEventVehicle;

    public event OnContinuesInteracting OnContinuesInteractingEventVehicle;

    public event OnInteractingButtonUp OnInteractingButtonUpEventVehicle;

    public event OnLeaving OnLeavingEventVehicle;

    /// <summary>
    /// Unity invokes this itself; it is public only so that other code may also call it directly.
    /// </summary>
    public void OnDisable()
    {
        if (this.OnDisabledEvent != null)
        {
            this.OnDisabledEvent();
        }
    }

    /// <summary>
    /// Each raise method does nothing when there are no subscribers, so callers need no null check
    /// of their own.
    /// </summary>
    public void EnteringEvent()
    {
        if (this.OnEnteringEvent != null)
        {
            this.OnEnteringEvent();
        }
    }

    public void InteractingEvent()
    {
        if (this.OnInteractingEvent != null)
        {
            this.OnInteractingEvent();
        }
    }

    public void ContinuesInteractingEvent()
    {
        if (this.OnContinuesInteractingEvent != null)
        {
            this.OnContinuesInteractingEvent();
        }
    }

    public void InteractingButtonUpEvent()
    {
        if (this.OnInteractingButtonUpEvent != null)
        {
            this.OnInteractingButtonUpEvent();
        }
    }

    public void LeavingEvent()
    {
        if (this.OnLeavingEvent != null)
        {
            this.OnLeavingEvent();
        }
    }

    public void EnteringEventVehicle()
    {
        if (this.OnEnteringEventVehicle != null)
        {
            this.OnEnteringEventVehicle();
        }
    }

    public void InteractingEventVehicle()
    {
        if (this.OnInteractingEventVehicle != null)
        {
            this.OnInteractingEventVehicle();
        }
    }

    public void ContinuesInteractingEventVehicle()
    {
        if (this.OnContinuesInteractingEventVehicle != null)
        {
            this.OnContinuesInteractingEventVehicle();
        }
    }

    public void InteractingButtonUpEventVehicle()
    {
        if (this.OnInteractingButtonUpEventVehicle != null)
        {
            this.OnInteractingButtonUpEventVehicle();
        }
    }

    public void LeavingEventVehicle()
    {
        if (this.OnLeavingEventVehicle != null)
        {
            this.OnLeavingEventVehicle();
        }
    }
}
