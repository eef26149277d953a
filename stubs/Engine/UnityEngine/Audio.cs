// Stand-in for UnityEngine.AudioSource, AudioListener and UnityEngine.Audio.AudioMixer: stores values, plays nothing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
	}

	public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		OwnDictionary<string, float> values;
		/// <summary>
		/// Always true here; Unity returns false for a parameter that is not exposed.
		/// </summary>
		public bool SetFloat(string name, float value) { values.Of(this)[name] = value; return true; }
	}
}
