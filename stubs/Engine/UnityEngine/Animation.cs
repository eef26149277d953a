// Stand-in for UnityEngine.Animator, AnimatorStateInfo, StateMachineBehaviour, Animation and AnimationClip:
// keeps parameters and the state each layer was told to play; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
	public enum AvatarIKHint { LeftKnee, RightKnee, LeftElbow, RightElbow }

	public struct AnimatorStateInfo
	{
		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
	}

	public class Animator : Behaviour
	{
		OwnDictionary<string, float> floats;
		OwnDictionary<string, bool> bools;
		List<string> layers = new List<string>();
		OwnDictionary<int, AnimatorStateInfo> states;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void SetFloat(string name, float value) { floats.Of(this)[name] = value; }
		public float GetFloat(string name) { return floats.Of(this).TryGetValue(name, out float v) ? v : 0f; }
		public void SetBool(string name, bool value) { bools.Of(this)[name] = value; }

		// There is no controller: a layer exists once its name is asked for.
		public int GetLayerIndex(string layerName)
		{
			// An unknown name is added as a new layer here, while Unity returns -1 for a layer
			// name its controller lacks.
			int i = layers.IndexOf(layerName);
			if (i < 0) { layers.Add(layerName); i = layers.Count - 1; }
			return i;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			int key = layer < 0 ? 0 : layer;
			states.Of(this).TryGetValue(key, out AnimatorStateInfo s);
			s.shortNameHash = stateNameHash;
			if (!float.IsNegativeInfinity(normalizedTime)) s.normalizedTime = normalizedTime;
			states.Of(this)[key] = s;
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return states.Of(this).TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : default(AnimatorStateInfo);
		}
		/// <summary>
		/// Always null here; Unity returns the first matching behaviour on the controller's current
		/// states.
		/// </summary>
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { }
		public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight) { }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }
		/// <summary>
		/// Always true here, even with no clip; Unity returns false when there is no animation to
		/// play.
		/// </summary>
		public bool Play() { return true; }
		public void Stop() { }
	}
}
