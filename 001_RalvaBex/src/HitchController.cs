/*
 * Raises and lowers a rear hitch by moving hinge joint limits, and drives an animation from the
 * arm's measured rotation. Init, run in Awake, captures the rest height, the rest angle and the
 * arm length, which HeightToAngle and AngleToHeight use to convert between a height and an arm
 * angle on a circle. SetHeight either applies the angle at once or starts a coroutine that
 * interpolates toward it over fixed updates at DegreesPerSecond, replacing any running coroutine
 * and playing height audio while the hitch moves.
 */
using System.Collections;
using UnityEngine;

public class HitchController : MonoBehaviour
{
    public float DegreesPerSecond = 30f;

    public Transform Base;
    public PhysicalHitch Hitch;

    public Animator Animator;

    public HingeJoint ArmJoint;
    public HingeJoint LinkJoint;

    public Vector2 ActionAngleRange;

    public AnimationCurve HeightTiltCurve;

    [Space]
    [Tooltip("Audio ID that plays while the height of the hitch is changing.")]
    [SerializeField] string hitchHeightAudio;

    float levelHeight;  // The height of the hitch while the joint is at it's base roation and the top link is set to horizontal
    float initialAngle; // The base rotation of the arm joint
    float bottomLinkArmLength;
    float currentAngle;
    IEnumerator setHeightRoutine;
    AudioObject activeHeightChangeAudio;

    private void Awake()
    {
        Init();
    }

    private void Update()
    {
        UpdateAnimator();
    }

    void Init()
    {
        levelHeight = ArmJoint.transform.localPosition.y;
        currentAngle = initialAngle = 270f - ArmJoint.transform.localRotation.eulerAngles.x;
        bottomLinkArmLength = Vector3.Distance(ArmJoint.transform.position, LinkJoint.transform.position);
    }

    void SetAngle(float targetAngle)
    {
        // TargetAngle and InitialXAxisAngle values are 0 to 360.
        // We want to translate this to a local space that is -360..360 places the initial angle at 0
        float localAngle = targetAngle - initialAngle;

        // Set the limits on our joints
        JointLimits limits = ArmJoint.limits;
        // Only the lower limit is changed; the upper limit keeps whatever value it already had.
        limits.min = localAngle;
        ArmJoint.limits = limits;

        JointLimits jointLimits = LinkJoint.limits;

        // The top link turns opposite to the arm, plus a tilt read from the curve at the height
        // this angle produces.
        float tiltOffset = HeightTiltCurve.Evaluate(AngleToHeight(targetAngle));
        jointLimits.min = -localAngle + tiltOffset;

        LinkJoint.limits = jointLimits;

        // Store our angle for persistence
        currentAngle = targetAngle;
    }

    public void SetHeight(float height, bool immediate = false)
    {
        if (immediate)
        {
            SetAngle(HeightToAngle(height));
        }
        else
        {
            if (setHeightRoutine != null)
            {
                StopCoroutine(setHeightRoutine);
            }
            setHeightRoutine = SetHeightRoutine(height);
            StartCoroutine(setHeightRoutine);
        }
    }

    float HeightToAngle(float height)
    {
        // The arm angle is the arcsine of the height offset over the arm length; for example, with
        // arm length 0.5 and a height 0.25 above the level height, the ratio is 0.5 and the angle
        // is 30 degrees. Clamping to -1..1 keeps Asin from returning NaN for heights the arm
        // cannot reach.
        return Mathf.Asin(Mathf.Clamp((height - levelHeight) / bottomLinkArmLength, -1f, 1f)) * Mathf.Rad2Deg;
    }

    float AngleToHeight(float angle)
    {
        return Mathf.Sin(angle * Mathf.Deg2Rad) * bottomLinkArmLength + levelHeight;
    }

    public IEnumerator SetHeightRoutine(float height)
    {
        SetLinkingAudio(true);

        WaitForFixedUpdate waitRoutine = new WaitForFixedUpdate();

        float startAngle = currentAngle;
        float endAngle = HeightToAngle(height);
        // The duration follows the angle to travel: 45 degrees at 30 degrees per second takes 1.5
        // seconds.
        float duration = Mathf.Abs(endAngle - startAngle) / DegreesPerSecond;
        float startTime = Time.time;

        float time = 0f;
        // The exact comparison ends the loop because time is clamped to equal duration once it has
        // elapsed; a zero duration skips the loop entirely.
        while (time != duration)
        {
            yield return waitRoutine;

            time = Mathf.Clamp(Time.time - startTime, 0f, duration);
            SetAngle(Mathf.Lerp(startAngle, endAngle, MovementCurve(time / duration)));
        }

        setHeightRoutine = null;
        SetLinkingAudio(false);
    }

    float MovementCurve(float x)
    {
        return x;
    }

    private void UpdateAnimator()
    {
        Quaternion localRotation = Quaternion.Inverse(Base.rotation) * ArmJoint.transform.rotation;
        float localXAxisAngle = Mathf.Asin(localRotation.x) * 2f * Mathf.Rad2Deg + 90 - initialAngle;
        float animationTime = (localXAxisAngle - ActionAngleRange.x) / (ActionAngleRange.y - ActionAngleRange.x);
        float remappedTime = Mathf.Clamp(animationTime, 0f, 0.9999999f); // clamp over 1.0 to avoid the animation from looping at finished state

        Animator.Play("RearHitchAction", 0, remappedTime);
    }

    private void SetLinkingAudio(bool state)
    {
        if (state)
        {
            // Only one audio object is kept, so restarting the routine mid move does not start a
            // second sound.
            if (activeHeightChangeAudio == null)
            {
                activeHeightChangeAudio = RFSUtil.AudioPlay(hitchHeightAudio, transform);
            }
            else
            {
                return;
            }
        }
        else
        {
            if (activeHeightChangeAudio != null)
            {
                activeHeightChangeAudio.Stop();
                activeHeightChangeAudio = null;
            }
        }
    }

    public void SetTopLink(bool state)
    {
        // Turning limits off lets the top link swing freely, so the angle set by SetAngle no
        // longer holds it.
        LinkJoint.useLimits = state;
    }
}
