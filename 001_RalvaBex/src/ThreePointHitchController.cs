/*
 * Raises and lowers a hitch arm by moving the lower limits of two hinge joints. Target heights are
 * turned into arm angles using the arm length measured in Awake. SetHeight either applies the
 * angle at once or starts a coroutine that steps the angle linearly at DegreesPerSecond on fixed
 * updates, with a height-change sound playing while it runs. SetHeightInstant jumps straight to
 * the angle and cancels any running move. Update reads the arm's measured angle every frame and
 * scrubs the named animator state to match, so the animation follows the physical pose, not the
 * requested one.
 */
using System.Collections;

using UnityEngine;

public class ThreePointHitchController : MonoBehaviour
{
	public string Name;
	public int AnimationLayer;
	public Transform Base;
	public PhysicalHitch Hitch;
	public Animator Animator;
	public HingeJoint ArmJoint;
	public HingeJoint LinkJoint;
	public bool RigidLinkJoint;
	public float DegreesPerSecond = 30;
	public Vector2 ActionAngleRange;
	public AnimationCurve HeightTiltCurve;

	[Space]
	[Tooltip("Audio ID that plays while the height of the hitch is changing.")]
	[SerializeField] string hitchHeightAudio;

	float levelHeight;
	float initialAngle;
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
		// Height is measured from the arm's local y at Awake, so a requested height equal to
		// levelHeight maps to 0°.
		levelHeight = ArmJoint.transform.localPosition.y;
		currentAngle = initialAngle = GetAbsoluteAngle() * Mathf.Rad2Deg;
		bottomLinkArmLength = Vector3.Distance(ArmJoint.transform.position, LinkJoint.transform.position);
	}

	float GetAbsoluteAngle()
	{
		var armPosLocal = Base.worldToLocalMatrix.MultiplyPoint3x4(ArmJoint.transform.position);
		var linkPosLocal = Base.worldToLocalMatrix.MultiplyPoint3x4(LinkJoint.transform.position);
		// Gives the pitch in radians of the arm-to-link line against Base's horizontal plane:
		// atan2 of the vertical difference over the horizontal distance, both in Base space.
		return Mathf.Atan2(linkPosLocal.y - armPosLocal.y, Mathf.Sqrt((linkPosLocal.x - armPosLocal.x) * (linkPosLocal.x - armPosLocal.x) + (linkPosLocal.z - armPosLocal.z) * (linkPosLocal.z - armPosLocal.z)));
	}

	void SetAngle(float targetAngle)
	{
		// this code is to account for the original angle of this part to be preserved even after offsetting its joints to the connectedBody
		float angleToSet = targetAngle - initialAngle;

		// Joint limits are relative to the starting pose, which is why initialAngle is subtracted.
		// Only each min is changed.
		var currentArmLimit = ArmJoint.limits;
		currentArmLimit.min = angleToSet;
		ArmJoint.limits = currentArmLimit;

		var currentLinkLimit = LinkJoint.limits;
		var middleValue = HeightTiltCurve.Evaluate(AngleToHeight(targetAngle));
		// A non-rigid link counter-rotates by the arm's change, plus the curve offset for the
		// height. Example: initialAngle 10 and target 25 give an arm min of 15 and a link min of
		// -15 + curve.
		currentLinkLimit.min = (RigidLinkJoint ? 0 : -angleToSet) + middleValue;
		LinkJoint.limits = currentLinkLimit;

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
			// The running sound is not stopped here, so the new routine's SetLinkingAudio(true)
			// keeps the same sound going.
			if (setHeightRoutine != null)
				StopCoroutine(setHeightRoutine);

			if (!gameObject.activeInHierarchy)
				return;

			setHeightRoutine = SetHeightRoutine(height);
			StartCoroutine(setHeightRoutine);
		}
	}

	float HeightToAngle(float height)
	{
		// The clamp keeps Asin defined. Example: length 0.5, levelHeight 0.2, height 0.45 give a
		// ratio of 0.5, which is 30°. Any height above 0.7 gives 90°.
		return Mathf.Asin(Mathf.Clamp((height - levelHeight) / bottomLinkArmLength, -1, 1)) * Mathf.Rad2Deg;
	}

	float AngleToHeight(float angle)
	{
		return Mathf.Sin(angle * Mathf.Deg2Rad) * bottomLinkArmLength + levelHeight;
	}

	public IEnumerator SetHeightRoutine(float height)
	{
		SetLinkingAudio(true);

		var waitRoutine = new WaitForFixedUpdate();

		float startAngle = currentAngle;
		float endAngle = HeightToAngle(height);

		// Example: a 45° change at 30°/s takes 1.5 s. With no change the duration is 0, the loop
		// never runs, and the sound only starts and stops.
		float duration = Mathf.Abs(endAngle - startAngle) / DegreesPerSecond;
		float startTime = Time.time;
		float time = 0;

		// The clamp below makes time reach exactly duration, which ends the loop.
		while (time != duration)
		{
			// Deactivation leaves the angle partway through the move.
			if (!gameObject.activeInHierarchy)
				break;

			yield return waitRoutine;
			time = Mathf.Clamp(Time.time - startTime, 0, duration);

			SetAngle(Mathf.Lerp(startAngle, endAngle, MovementCurve(time / duration)));
		}

		setHeightRoutine = null;
		SetLinkingAudio(false);
	}

	public void SetHeightInstant(float height)
	{
		var endAngle = HeightToAngle(height);

		SetAngle(endAngle);

		if (setHeightRoutine != null)
		{
			StopCoroutine(setHeightRoutine);
			SetLinkingAudio(false);
		}

		setHeightRoutine = null;
	}

	float MovementCurve(float x)
	{
		return x;
	}

	void UpdateAnimator()
	{
		// This local hides the field and is measured relative to initialAngle. Example: a range of
		// (-20, 40) and an angle of 10 give 0.5.
		float currentAngle = GetAbsoluteAngle() * Mathf.Rad2Deg - initialAngle;
		float normalized = (currentAngle - ActionAngleRange.x) / (ActionAngleRange.y - ActionAngleRange.x);
		float clamped = Mathf.Clamp(normalized, 0f, 0.9999999f);

		Animator.Play(Name, AnimationLayer, clamped);
	}

	void SetLinkingAudio(bool state)
    {
        if (state)
        {
            // Repeated calls while a sound is running do nothing.
            if (activeHeightChangeAudio == null)
            {
                activeHeightChangeAudio = hitchHeightAudio.AudioPlay(this.transform);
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
		// With limits off, the link swings freely; SetAngle still updates the limit values for
		// when limits are switched back on.
		LinkJoint.useLimits = state;
    }
}
