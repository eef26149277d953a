/*
 * Binds the shared action logic to a VehicleAttachment passed to Initialize, which stores the
 * owner before the base Initialize runs SetActionState. Animation checks read the owner's Animator
 * layer named by Name.
 */
using UnityEngine;

public abstract class BaseVehicleAttachmentAction : BaseAction
{
    public bool isPTOAction = false;
    protected VehicleAttachment owner;

    public virtual void Initialize(VehicleAttachment owner)
    {
        this.owner = owner;
        base.Initialize();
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
}
