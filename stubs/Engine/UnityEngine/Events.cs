// Stand-in for UnityEngine.Events: UnityEvent with a real list of runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> m_Listeners = new List<Delegate>();
		protected void Add(Delegate d) => m_Listeners.Add(d);
		protected void Remove(Delegate d) => m_Listeners.Remove(d);
		protected Delegate[] Listeners => m_Listeners.ToArray();
		public void RemoveAllListeners() => m_Listeners.Clear();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		/// <summary>
		/// Removes only the first copy of a listener that was added twice; Unity removes every
		/// runtime copy of it.
		/// </summary>
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke() { foreach (UnityAction a in Listeners) a(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners) a(arg0); }
	}
}
