// Stand-in for the NGUI-style UITweener: an enabled tween moves tweenFactor over one second (unscaled time) after the delay given to Play, then disables itself and raises onFinished. It animates no value.
using AnimationOrTween;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float delay;
	public float tweenFactor;
	public UITweenerEvent onFinished = new UITweenerEvent();

	private float delayLeft;

	public Direction direction { get; private set; } = Direction.Forward;

	private void Update()
	{
		if (delayLeft > 0f)
		{
			delayLeft -= Time.unscaledDeltaTime;
			return;
		}
		tweenFactor = Mathf.Clamp01(tweenFactor + (int)direction * Time.unscaledDeltaTime);
		if (tweenFactor == (direction == Direction.Forward ? 1f : 0f))
		{
			enabled = false;
			onFinished.Invoke(this);
		}
	}

	public void Play(bool forward)
	{
		direction = forward ? Direction.Forward : Direction.Reverse;
		delayLeft = delay;
		enabled = true;
	}

	public void Toggle()
	{
		Play(direction != Direction.Forward);
	}

	public void ResetToBeginning()
	{
		tweenFactor = direction == Direction.Forward ? 0f : 1f;
		delayLeft = delay;
	}

	/// <summary>There is no value to sample, so this resets like ResetToBeginning either way.</summary>
	public void ResetToBeginningManual(bool sample)
	{
		ResetToBeginning();
	}

	public void SetStartToCurrentValue() { }

	public void SetEndToCurrentValue() { }

	public void SetCurrentValueToEnd()
	{
		tweenFactor = 1f;
	}
}
