/*
 * Binds the shared action logic to the PlayerVehicle on the same GameObject, found in Start, and
 * reads animation progress from the Animator layer named by Name. IsAnimationAtState returns false
 * until Start has found an owner, and GetAttachmentActions hands out an empty list while
 * IsActionAvailable is false.
 */
using UnityEngine;

public abstract class BaseVehicleAction : BaseAction
{
    protected PlayerVehicle owner;

    protected override void Start()
    {
        base.Start();
        owner = GetComponent<PlayerVehicle>();
    }

    public override bool IsAnimationAtState(float state)
    {
        if (owner == null)
        {
            return false;
        }
        int layerIndex = owner.Animator.GetLayerIndex(Name);
        float animatorVal = owner.Animator.GetCurrentAnimatorStateInfo(layerIndex).normalizedTime;
        return state == animatorVal;
    }

    public System.Collections.Generic.List<AttachmentAction> GetAttachmentActions()
    {
        if (!IsActionAvailable())
        {
            return new System.Collections.Generic.List<AttachmentAction>();
        }
        return availableActions;
    }
}
