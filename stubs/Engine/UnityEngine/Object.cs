// Stand-in for UnityEngine.Object: identity, the engine's fake null after destruction, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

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

		public static void Destroy(Object obj) => EngineHost.ScheduleDestroy(obj);
		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.MoveToDontDestroy(target);

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		static Object FindObjectOfType(Type type)
		{
			// Only components on active game objects are searched, so asking for GameObject itself
			// gives null here; Unity returns an active GameObject for that type.
			foreach (GameObject go in EngineHost.AllGameObjects())
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null) return c;
				}
			return null;
		}
	}

	// Instantiate's copier. Engine stand-in objects are copied field by field; the game's objects are made anew
	// (field initialisers run) and get the fields the engine serializes: public or [SerializeField], with arrays,
	// lists and [Serializable] classes copied deeply. References into the cloned hierarchy point at the clones.
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos = null, Quaternion? rot = null)
		{
			if (original == null) throw new ArgumentException("Instantiate needs an object to copy, not null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = Make(original);
				copy.name = original.name + "(Clone)";
				map[original] = copy;
				Fill(original, copy, map);
				if (copy is ScriptableObject so) { EngineHost.Send(so, "Awake"); EngineHost.Send(so, "OnEnable"); }
				return copy;
			}
			GameObject root = CopyTree(src, map);
			root.name = src.name + "(Clone)";
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c) Fill(c, (Component)pair.Value, map);
			Transform t = root.transform;
			if (parent != null)
			{
				// Only world position and rotation are restored after parenting, and the copied
				// local scale stays as it is; Unity's worldPositionStays also changes the local
				// scale so that the world scale is kept.
				if (worldStays && pos == null) { Vector3 p = src.transform.position; Quaternion r = src.transform.rotation; t.SetParent(parent, false); t.position = p; t.rotation = r; }
				else t.SetParent(parent, false);
			}
			if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
			if (src.activeSelf) root.SetActive(true);
			return (Object)map[original];
		}

		static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

		static Object Make(Object original)
		{
			Object copy;
			if (IsEngine(original.GetType())) { copy = (Object)original.CloneRaw(); copy.ResetIdentity(); }
			else copy = (Object)New(original.GetType());
			if (copy is MonoBehaviour mb) mb.SetState(false, false, false);
			if (copy is Behaviour b) b.enabled = ((Behaviour)original).enabled;
			return copy;
		}

		static object New(Type t) => t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src.transform);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src.transform] = go.transform;
			foreach (Component c in src.GetComponents<Component>())
			{
				if (c is Transform) continue;
				var copy = (Component)Make(c);
				go.Attach(copy);
				map[c] = copy;
			}
			for (int i = 0; i < src.transform.childCount; i++)
			{
				GameObject child = CopyTree(src.transform.GetChild(i).gameObject, map);
				child.transform.SetParent(go.transform, false);
				child.SetActive(src.transform.GetChild(i).gameObject.activeSelf);
			}
			return go;
		}

		static readonly HashSet<Type> s_Bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

		// Engine objects: every field already copied, containers and references fixed up. Game objects: serialized fields.
		static void Fill(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			bool engine = IsEngine(to.GetType());
			for (Type t = to.GetType(); t != null && !s_Bases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!engine && !Serialized(f)) continue;
					object v = f.GetValue(from);
					object nv = v == null || f.FieldType.IsPrimitive ? v : Copy(v, map, depth);
					if (!engine || !ReferenceEquals(nv, v)) f.SetValue(to, nv);
				}
		}

		static bool Serialized(FieldInfo f) => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
			&& !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType);

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			// A list or array of lists or arrays passes this check and is copied deeply here;
			// Unity does not serialize such nested containers, so its Instantiate does not carry
			// that field over.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			return !t.IsAbstract && !t.IsInterface && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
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
				if (!t.GetElementType().IsPrimitive) for (int i = 0; i < na.Length; i++) if (na.GetValue(i) != null) na.SetValue(Copy(na.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (System.Collections.IList)v;
				var nl = (System.Collections.IList)Activator.CreateInstance(t, src.Count);
				foreach (object e in src) nl.Add(e == null ? null : Copy(e, map, depth + 1));
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object c = IsEngine(t) ? typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null) : New(t);
				Fill(v, c, map, depth + 1);
				return c;
			}
			return v;
		}
	}
}
