// Stand-in for UnityEngine.QualitySettings: stores the settings it is given.
namespace UnityEngine
{
	public enum ShadowQuality { Disable, HardOnly, All }

	public static class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static float lodBias { get; set; } = 1f;
		public static int vSyncCount { get; set; } = 1;
	}
}
