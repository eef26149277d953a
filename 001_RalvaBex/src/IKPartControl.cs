/*
 * Fades the IK weight of one limb goal toward endWeight while isSnapped is set and back toward
 * startWeight when it is cleared. The rate covers the whole range in transitionDuration seconds.
 * The limb is then pinned to snappingTarget's position and rotation at the current weight.
 */
using System;
using UnityEngine;

public class IKPartControl : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] [Range(0, 1)] private float startWeight;
    [SerializeField] [Range(0, 1)] private float endWeight = 1f;
    [SerializeField] private AvatarIKGoal bodyPart;
    [SerializeField] private Transform snappingTarget;
    [SerializeField] private float transitionDuration;
    [SerializeField] private bool isSnapped;



    //Calculated at start
    private float weightDifference;

    //Dynamic weight
    private float currentWeight;



    private void Awake()
    {
        // Rate base for the fade: with start 0, end 1 and a 0.5 second duration, the weight moves
        // 2 per second, about 0.033 per frame at 60 fps.
        weightDifference = endWeight - startWeight;

        // Starting at the end that matches isSnapped avoids a visible fade on the first frames.
        if (isSnapped)
        {
            currentWeight = endWeight;
        }
        else
        {
            currentWeight = startWeight;
        }
    }


    //->> ANIMATOR IK FUNCTION
    void OnAnimatorIK()
    {
        if (isSnapped)
        {
            // A duration of 0 or less jumps straight to the end weight instead of dividing by it.
            if (transitionDuration > 0)
            {
                currentWeight += weightDifference * Time.deltaTime / transitionDuration;

                if (currentWeight > endWeight)
                {
                    currentWeight = endWeight;
                }
            }
            else
            {
                currentWeight = endWeight;
            }
        }
        else
        {
            if (transitionDuration > 0)
            {
                currentWeight -= weightDifference * Time.deltaTime / transitionDuration;

                if (currentWeight < startWeight)
                {
                    currentWeight = startWeight;
                }
            }
            else
            {
                currentWeight = startWeight;
            }
        }

        animator.SetIKPositionWeight(bodyPart, currentWeight);
        animator.SetIKRotationWeight(bodyPart, currentWeight);
        animator.SetIKPosition(bodyPart, snappingTarget.position);
        animator.SetIKRotation(bodyPart, snappingTarget.rotation);
    }
}
