using UnityEngine;

/// <summary>
/// Scrubs the front loader's arm and tool animations to normalized times (0 to 1) that the
/// controller derives from the physical joint angles; each clip has its own layer.
/// </summary>
public class FrontLoaderAnimatorController : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private string armStateName = "Arm";
    [SerializeField] private string toolStateName = "Tool";

    private void Awake()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    public void SetArmTime(float normalizedTime)
    {
        animator.Play(armStateName, animator.GetLayerIndex(armStateName), Mathf.Clamp01(normalizedTime));
    }

    public void SetToolTime(float normalizedTime)
    {
        animator.Play(toolStateName, animator.GetLayerIndex(toolStateName), Mathf.Clamp01(normalizedTime));
    }
}
