// Stand-in for UnityEngine's yield instructions and Coroutine: markers that EngineHost's coroutine steps read.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly IEnumerator Root;
		internal readonly string MethodName;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Wait;
		internal int WaitFrame, WaitTick;
		internal float WaitUntilTime;
		internal bool Done;
		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName) { Owner = owner; Root = root; MethodName = methodName; Stack.Push(root); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_End = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_End < 0f) m_End = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_End) return true;
				m_End = -1f;
				return false;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Action Work;
		internal int StartFrame;
		public bool isDone { get; private set; }
		public bool allowSceneActivation { get; set; } = true;
		/// <summary>
		/// A handler added after Complete is never called in this stub, whereas Unity calls a
		/// handler added to a finished operation at once.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete()
		{
			Work?.Invoke();
			isDone = true;
			completed?.Invoke(this);
		}
	}
}
