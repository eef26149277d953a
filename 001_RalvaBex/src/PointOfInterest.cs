/*
 * Base for interaction points. Start routes the interactable object's entering, interacting and
 * leaving events, in both their vehicle and plain variants, to three virtual handlers that
 * subclasses override, and Update spins an optional sign. Subclasses that override Start must call
 * base.Start to keep these hooks.
 */
using System;
using UnityEngine;

public class PointOfInterest : MonoBehaviour
{
    [Header("Owner ID")]
    [Tooltip("Id of the object this POI belongs to as used in the Datasheet")]
    public string id;

    [Header("Gizmo")]
    [Tooltip("File name of the gizmo icon (e.g., \"filename.png\"). Make sure the icon is stored inside the Gizmo folder.")]
    public string gizmoIconName;

    [Header("Sign Object")]
    [Tooltip("The sign that's attached to the POI. Leave empty if no sign is attached.")]
    public Component sign;

    [Tooltip("Rotation speed of the sign.")]
    public float signRotationSpeed;

    public InteractableObject interactableObject;
    private Transform transformToRotate;

    protected virtual void Start()
    {
        if (interactableObject != null)
        {
            interactableObject.OnEnteringEventVehicle += ShowUIElementHandler;
            interactableObject.OnInteractingEventVehicle += PerformActionHandler;
            interactableObject.OnLeavingEventVehicle += DisableUIElementHandler;

            interactableObject.OnEnteringEvent += ShowUIElementHandler;
            interactableObject.OnInteractingEvent += PerformActionHandler;
            interactableObject.OnLeavingEvent += DisableUIElementHandler;
            // Disabling the interactable also runs the leave handler, so UI shown on entry is
            // hidden.
            interactableObject.OnDisabledEvent += DisableUIElementHandler;
        }

        // A zero speed leaves transformToRotate null, so Update skips rotation entirely.
        if(sign != null && Mathf.Abs(signRotationSpeed) > 0f)
        {
            transformToRotate = sign.transform;
        }
    }

    protected virtual void Update()
    {
        if(transformToRotate != null)
        {
            // The speed is in degrees per second about the sign's local Y axis: 90 gives a quarter
            // turn each second.
            transformToRotate.Rotate(0f, signRotationSpeed * Time.deltaTime, 0f);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, gizmoIconName, true);
    }

    public virtual void ShowUIElementHandler()
    {

    }

    public virtual void DisableUIElementHandler()
    {

    }

    public virtual void PerformActionHandler()
    {

    }
}
