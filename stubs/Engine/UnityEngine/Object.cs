// Stand-in for UnityEngine.Object: identity, the engine's fake null after destruction, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		string m_Name;
		int m_Id = --s_NextId;
		bool m_Dead;

		public string name
		{
			get { return this is Component c ? c.gameObject.name : m_Name; }
			set { if (this is Component c) c.gameObject.name = value; else m_Name = value; }
		}
		public int GetInstanceID() => m_Id;

		internal bool IsDead => m_Dead;
		internal void MarkDead() { m_Dead = true; }
		internal void ResetIdentity() { m_Id = --s_NextId; m_Dead = false; }
		internal object CloneRaw() => MemberwiseClone();

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Dead;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && m_Dead;
		public override int GetHashCode() => m_Id;
		public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

		public static void Destroy(Object obj) => EngineHost.ScheduleDestroy(obj, 0f);
		public static void Destroy(Object obj, float t) => EngineHost.ScheduleDestroy(obj, t);
		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.MoveToDontDestroy(target);

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.AllGameObjects())
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
			return null;
		}
	}

	// Instantiate's copier: the GameObject hierarchy with its components, fields shallow-copied, serializable
	// containers copied, and references into the cloned hierarchy pointed at the clones.
	static class Cloner
	{
		public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos = null, Quaternion? rot = null)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
			if (src == null)
			{
				var copy = (Object)original.CloneRaw();
				copy.ResetIdentity();
				copy.name = original.name + "(Clone)";
				map[original] = copy;
				Remap(copy, map, 0);
				if (copy is ScriptableObject so) { EngineHost.Send(so, "Awake"); EngineHost.Send(so, "OnEnable"); }
				return copy;
			}
			var comps = new List<Component>();
			GameObject root = CopyTree(src, map, comps);
			root.name = src.name + "(Clone)";
			foreach (Component c in comps) Remap(c, map, 0);
			Transform t = root.transform;
			if (parent != null)
			{
				if (worldStays && pos == null) { Vector3 p = src.transform.position; Quaternion r = src.transform.rotation; t.SetParent(parent, false); t.position = p; t.rotation = r; }
				else t.SetParent(parent, false);
			}
			if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
			if (src.activeSelf) root.SetActive(true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> comps)
		{
			var go = new GameObject(src.name, src.transform);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src.transform] = go.transform;
			comps.Add(go.transform);
			foreach (Component c in src.GetComponents<Component>())
			{
				if (c is Transform) continue;
				var copy = (Component)c.CloneRaw();
				copy.ResetIdentity();
				if (copy is MonoBehaviour mb) mb.SetState(false, false, false);
				go.Attach(copy);
				map[c] = copy;
				comps.Add(copy);
			}
			for (int i = 0; i < src.transform.childCount; i++)
			{
				GameObject child = CopyTree(src.transform.GetChild(i).gameObject, map, comps);
				child.transform.SetParent(go.transform, false);
				child.SetActive(src.transform.GetChild(i).gameObject.activeSelf);
			}
			return go;
		}

		static readonly HashSet<Type> s_Bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(object) };

		static void Remap(object target, Dictionary<object, object> map, int depth)
		{
			for (Type t = target.GetType(); t != null && !s_Bases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(target);
					if (v == null || f.FieldType.IsPrimitive) continue;
					object nv = Copy(v, map, depth);
					if (!ReferenceEquals(nv, v)) f.SetValue(target, nv);
				}
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : v;
			if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType(), true);
			if (depth > 8 || v is string || v is Delegate) return v;
			Type t = v.GetType();
			if (v is Array a)
			{
				var na = (Array)a.Clone();
				if (!t.GetElementType().IsPrimitive) for (int i = 0; i < na.Length; i++) na.SetValue(Copy(na.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (System.Collections.IList)v;
				var nl = (System.Collections.IList)Activator.CreateInstance(t, src.Count);
				foreach (object e in src) nl.Add(e == null ? null : Copy(e, map, depth + 1));
				return nl;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object c = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(v, null);
				Remap(c, map, depth + 1);
				return c;
			}
			return v;
		}
	}
}
