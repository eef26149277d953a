// Stand-in for CodeStage.AdvancedFPSCounter.AFPSCounter: the on-screen FPS counter; stores its mode and draws nothing.
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
	public enum OperationMode
	{
		Disabled,
		Background,
		Normal
	}

	public class AFPSCounter : MonoBehaviour
	{
		public static AFPSCounter Instance { get; private set; }

		public OperationMode OperationMode { get; set; } = OperationMode.Normal;

		private void Awake()
		{
			Instance = this;
		}
	}
}
