// Stand-in for UnityEngine.ParticleSystem: tracks playing and stopped state and the emission rate; emits nothing.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmitting }

	public class ParticleSystem : Component
	{
		float rateOverTimeMultiplier = 10f;
		bool isPlaying = true;
		public bool isStopped { get { return !isPlaying; } }

		public void Play(bool withChildren = true) { SetPlaying(withChildren, true); }
		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { SetPlaying(withChildren, false); }

		void SetPlaying(bool withChildren, bool playing)
		{
			if (!withChildren) { isPlaying = playing; return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = playing;
		}

		public EmissionModule emission { get { return new EmissionModule(this); } }

		// Like the engine's modules, a copy writes through to its particle system.
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public float rateOverTimeMultiplier
			{
				get { return system.rateOverTimeMultiplier; }
				set { system.rateOverTimeMultiplier = value; }
			}
		}
	}
}
