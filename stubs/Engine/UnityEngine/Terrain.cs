// Stand-in for UnityEngine.Terrain, TerrainData and WindZone: stores settings; the ground is flat at height 0.
namespace UnityEngine
{
	public class TerrainData : Object
	{
		public float GetInterpolatedHeight(float x, float y) { return 0f; }
		public Vector3 GetInterpolatedNormal(float x, float y) { return Vector3.up; }
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; }
		public float basemapDistance { get; set; } = 1000f;
		public float heightmapPixelError { get; set; } = 5f;
		public Material materialTemplate { get; set; }
	}

	public class WindZone : Component
	{
		public float windMain { get; set; } = 1f;
	}
}
