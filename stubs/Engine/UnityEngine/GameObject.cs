// Stand-in for UnityEngine.GameObject: components, active state driving the messages, tag, layer, scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		readonly List<Component> m_Components = new List<Component>();
		Transform m_Transform;
		bool m_ActiveSelf = true;
		string m_Scene;

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Type tt = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			Init((Transform)Activator.CreateInstance(tt, true));
			foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		internal GameObject(string name, Transform template)
		{
			this.name = name;
			m_ActiveSelf = false;
			var t = (Transform)template.CloneRaw();
			t.ResetIdentity();
			t.ResetHierarchy();
			Init(t);
		}
		void Init(Transform t)
		{
			m_Scene = SceneManagement.SceneManager.SceneForNewObject;
			m_Transform = t;
			Attach(t);
			EngineHost.AddGameObject(this);
		}
		internal void Attach(Component c)
		{
			c.SetGameObject(this);
			if (c is Transform) m_Components.Insert(0, c); else m_Components.Add(c);
			if (c is MonoBehaviour mb) { EngineHost.Register(mb); if (activeInHierarchy) EngineHost.Activate(mb); }
		}
		internal void Detach(Component c) { m_Components.Remove(c); }
		internal List<Component> ComponentList => m_Components;
		internal string SceneName { get { return m_Scene; } }
		internal void SetSceneName(string s) { m_Scene = s; }

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is taken as a tag here; Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here; Unity accepts only 0 to 31 and reports an error for other values.
		/// </summary>
		public int layer { get; set; }
		public SceneManagement.Scene scene => new SceneManagement.Scene(m_Transform.root.gameObject.m_Scene);

		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) PropagateActive(!was);
		}

		internal void PropagateActive(bool now)
		{
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.IsDead && mb.gameObject == this)
				{
					if (now) EngineHost.Activate(mb); else EngineHost.Deactivate(mb);
					if (activeInHierarchy != now) return;
				}
			for (int i = 0; i < m_Transform.childCount; i++)
			{
				GameObject child = m_Transform.GetChild(i).gameObject;
				if (child.m_ActiveSelf) child.PropagateActive(now);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		static readonly HashSet<Type> requiring = new HashSet<Type>();
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return EnsureTransform(type);
			// A requirement already being added further out (components requiring each other) is skipped.
			requiring.Add(type);
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in rc.Required)
					if (!requiring.Contains(req) && GetComponent(req) == null)
					{
						if (typeof(Transform).IsAssignableFrom(req)) EnsureTransform(req);
						else if (!req.IsAbstract && !req.IsInterface) AddComponent(req);
					}
			requiring.Remove(type);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}

		Transform EnsureTransform(Type type)
		{
			if (type.IsInstanceOfType(m_Transform) || type.IsAbstract) return m_Transform;
			var t = (Transform)Activator.CreateInstance(type, true);
			m_Transform.HandOver(t);
			m_Components[m_Components.IndexOf(m_Transform)] = t;
			m_Transform.MarkDead();
			m_Transform = t;
			t.SetGameObject(this);
			return t;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => m_Components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return default;
			T c = GetComponent<T>();
			if (c != null) return c;
			for (int i = 0; i < m_Transform.childCount; i++)
			{
				c = m_Transform.GetChild(i).gameObject.GetComponentInChildren<T>(includeInactive);
				if (c != null) return c;
			}
			return default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components) if (c is T t) list.Add(t);
			for (int i = 0; i < m_Transform.childCount; i++) m_Transform.GetChild(i).gameObject.CollectInChildren(list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy)
				{
					T c = t.gameObject.GetComponent<T>();
					if (c != null) return c;
				}
			return default;
		}
	}
}
