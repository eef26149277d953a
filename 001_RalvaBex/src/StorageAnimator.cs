using UnityEngine;

[RequireComponent(typeof(Animator))]
public class StorageAnimator : StorageVisualizer
{
    public string Parameter; //What the animator is playing based on.
    public string StateName; //Name of the state to start.
    public int layerNumber;
    
    Animator animator;
    double lastPercentage = -1;
    void Awake()
    {
        animator = GetComponent<Animator>();
    }
    protected override void Update()
    {
        base.Update();
        if (lastPercentage != percentage)
        {
            lastPercentage = percentage;
            // Normalized time is inverted, so a percentage of 1.0 jumps to the state's start and 0
            // to its end.
            animator.Play(StateName, layerNumber, 1.0F - (float)percentage);
        }
    }
}
