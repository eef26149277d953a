// Stand-in for UnityEngine.Component/Behaviour/MonoBehaviour: the owner link, enabled state and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject m_GameObject;
		internal void SetGameObject(GameObject go) { m_GameObject = go; }

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		/// <summary>
		/// This is a plain string comparison, so an undefined tag just gives false here, while
		/// Unity logs an error for it.
		/// </summary>
		public bool CompareTag(string t) => m_GameObject.tag == t;
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		bool m_Awoken, m_Live, m_Started;
		internal bool Awoken => m_Awoken;
		internal bool Live => m_Live;
		internal bool Started => m_Started;
		internal void SetState(bool awoken, bool live, bool started) { m_Awoken = awoken; m_Live = live; m_Started = started; }

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
		public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, c => c.Root == routine);
		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.MethodName == methodName);
		public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T), null);
		internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
		{
			var so = (ScriptableObject)(type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
			so.name = "";
			fill?.Invoke(so);
			EngineHost.Send(so, "Awake");
			EngineHost.Send(so, "OnEnable");
			return so;
		}
	}
}
