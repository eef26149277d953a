// Stand-in for UnityEngine.Camera: stores its settings; main is the first live enabled camera tagged MainCamera.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);
		public static CameraCallback onPreCull;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.AllGameObjects())
					if (go != null && go.activeInHierarchy && go.tag == "MainCamera")
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled) return c;
				return null;
			}
		}

		// Outside rendering there is no camera being drawn; the main camera stands in for it.
		public static Camera current { get { return main; } }

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public bool allowHDR { get; set; } = true;
		Rect? rect;
		public Rect pixelRect { get { return rect ?? new Rect(0, 0, Screen.width, Screen.height); } set { rect = value; } }

		// Projects through the camera's transform: x, y in pixels, z the distance in front of it.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.worldToLocalMatrix.MultiplyPoint3x4(position);
			Rect r = pixelRect;
			float aspect = r.width / r.height;
			float sx, sy;
			if (orthographic) { sx = p.x / (orthographicSize * aspect); sy = p.y / orthographicSize; }
			else
			{
				float f = 1f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				sx = p.x * f / (aspect * p.z);
				sy = p.y * f / p.z;
			}
			return new Vector3(r.x + (sx + 1f) * 0.5f * r.width, r.y + (sy + 1f) * 0.5f * r.height, p.z);
		}
	}
}
