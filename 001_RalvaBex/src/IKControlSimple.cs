/*
 * Drives Unity's humanoid IK for both hands and both feet from scene transforms during the
 * animator's IK pass. While isSnapping is set, each assigned limb goal takes its target's position
 * and rotation at strength weight. Each assigned elbow or knee hint steers the joint bend at
 * strength ikWeight. When isSnapping is cleared every weight drops to 0, so the plain animation
 * shows. Limbs whose target or hint is unassigned are left untouched.
 */
using System;
using UnityEngine;

public class IKControlSimple : MonoBehaviour
{
    [SerializeField] private Animator animator;
    /// <summary>
    /// Master switch read on every IK pass; flipping it changes the pose on the next frame with no
    /// blending.
    /// </summary>
    public bool isSnapping = false;

    //Hand positions
    public Transform rightHandSnappingTarget;
    public Transform leftHandSnappingTarget;

    //Foot positions
    public Transform rightFootSnappingTarget;
    public Transform leftFootSnappingTarget;

    //Elbow hints
    public Transform rightHandElbowHint;
    public Transform leftHandElbowHint;

    //Knee hints
    public Transform rightKneeHint;
    public Transform leftKneeHint;


    /// <summary>
    /// Strength of the limb goals while snapping: 1 places the hand or foot exactly on its target,
    /// 0.5 halfway between the animated pose and the target.
    /// </summary>
    [Range(0, 1)] public float weight = 1f;
    /// <summary>
    /// Strength of the elbow and knee hints while snapping; it only steers the direction the joint
    /// bends, not where the limb ends.
    /// </summary>
    [Range(0, 1)] public float ikWeight = 1f;


    //->> ANIMATOR IK FUNCTION
    void OnAnimatorIK()
    {
        // Unity invokes OnAnimatorIK only when IK Pass is on for an animator layer; both weights
        // are chosen once here, so every limb switches together.
        float bodyWeight = isSnapping ? weight : 0f;
        float hintWeight = isSnapping ? ikWeight : 0f;

        // IK for right hand
        if (rightHandSnappingTarget != null)
        {
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, bodyWeight);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, bodyWeight);
            animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandSnappingTarget.position);
            animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandSnappingTarget.rotation);
        }

        // IK for right elbow hint
        if (rightHandElbowHint != null)
        {
            animator.SetIKHintPosition(AvatarIKHint.RightElbow, rightHandElbowHint.position);
            animator.SetIKHintPositionWeight(AvatarIKHint.RightElbow, hintWeight);
        }

        // IK for left hand
        if (leftHandSnappingTarget != null)
        {
            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, bodyWeight);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, bodyWeight);
            animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandSnappingTarget.position);
            animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandSnappingTarget.rotation);
        }

        // IK for left elbow hint
        if (leftHandElbowHint != null)
        {
            animator.SetIKHintPosition(AvatarIKHint.LeftElbow, leftHandElbowHint.position);
            animator.SetIKHintPositionWeight(AvatarIKHint.LeftElbow, hintWeight);
        }

        // IK for right foot
        if (rightFootSnappingTarget != null)
        {
            animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, bodyWeight);
            animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, bodyWeight);
            animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootSnappingTarget.position);
            animator.SetIKRotation(AvatarIKGoal.RightFoot, rightFootSnappingTarget.rotation);
        }

        // IK for right knee hint
        if (rightKneeHint != null)
        {
            animator.SetIKHintPosition(AvatarIKHint.RightKnee, rightKneeHint.position);
            animator.SetIKHintPositionWeight(AvatarIKHint.RightKnee, hintWeight);
        }

        // IK for left foot
        if (leftFootSnappingTarget != null)
        {
            animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, bodyWeight);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, bodyWeight);
            animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootSnappingTarget.position);
            animator.SetIKRotation(AvatarIKGoal.LeftFoot, leftFootSnappingTarget.rotation);
        }

        // IK for left knee hint
        if (leftKneeHint != null)
        {
            animator.SetIKHintPosition(AvatarIKHint.LeftKnee, leftKneeHint.position);
            animator.SetIKHintPositionWeight(AvatarIKHint.LeftKnee, hintWeight);
        }
    }
}
