// Stand-in for UnityEngine.AnimationCurve/Keyframe: flat keys eased into each other (smoothstep), held at the ends.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys = new Keyframe[0];
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set { m_Keys = (Keyframe[])value.Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
		}

		public float Evaluate(float t)
		{
			var k = m_Keys;
			if (k.Length == 0) return 0;
			if (t <= k[0].time) return k[0].value;
			if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 0;
			while (t > k[i + 1].time) i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0) return b.value;
			// No tangents are kept, so each segment eases flat between keys; Unity interpolates
			// with each key's in and out tangents.
			return Mathf.SmoothStep(a.value, b.value, (t - a.time) / dt);
		}
	}
}
