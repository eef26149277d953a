// Stand-in for Tobii.Gaming.TobiiAPI, GazePoint and HeadPose: no device is connected, so no data is ever recent or valid.
using UnityEngine;

namespace Tobii.Gaming
{
	public static class TobiiAPI
	{
		public static GazePoint GetGazePoint()
		{
			return new GazePoint();
		}

		public static HeadPose GetHeadPose()
		{
			return new HeadPose();
		}
	}

	public struct GazePoint
	{
		public readonly bool IsValid;
		public readonly Vector2 Viewport;

		public bool IsRecent()
		{
			return false;
		}
	}

	public struct HeadPose
	{
		public readonly Quaternion Rotation;

		public bool IsRecent()
		{
			return false;
		}
	}
}
