// Stand-in for the NGUI-style AnimationOrTween enums: play direction and the tween actions a TSTweenFab runs.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}

	public enum TweenAction
	{
		Play,
		Stop,
		ResetToBeginning,
		SetStartToCurrentValue,
		SetEndToCurrentValue
	}
}
