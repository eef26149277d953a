// Stand-in for the Unity player loop: messages by reflection, coroutines, deferred Destroy, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<int> s_Orders = new List<int>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
		static int s_Tick;

		public static bool QuitRequested { get; internal set; }

		public static void Frame()
		{
			Time.frameCount++;
			Time.unscaledTime += Time.Step;
			Time.time += Time.deltaTime;
			foreach (AsyncOperation op in s_Operations.ToArray())
				if (op.StartFrame < Time.frameCount && op.allowSceneActivation) { s_Operations.Remove(op); op.Complete(); }
			s_Tick++;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.IsDead && mb.Live && !mb.Started)
				{
					mb.SetState(true, true, true);
					if (Send(mb, "Start") is IEnumerator e && !mb.IsDead) StartCoroutine(mb, e, null);
				}
			// FixedUpdate runs exactly once each frame here, while Unity runs it zero or more
			// times per frame to match the fixed timestep.
			Run("FixedUpdate");
			ResumeCoroutines(c => c.Wait is WaitForFixedUpdate && c.WaitTick < s_Tick);
			Run("Update");
			ResumeCoroutines(c => c.Wait is WaitForSeconds ? Time.time >= c.WaitUntilTime && c.WaitFrame < Time.frameCount
				: c.Wait is Coroutine w ? w.Done : c.Wait is AsyncOperation a ? a.isDone
				: !(c.Wait is WaitForEndOfFrame || c.Wait is WaitForFixedUpdate) && c.WaitFrame < Time.frameCount);
			Run("LateUpdate");
			ResumeCoroutines(c => c.Wait is WaitForEndOfFrame && c.WaitTick < s_Tick);
			foreach (Object o in s_PendingDestroy.ToArray()) { s_PendingDestroy.Remove(o); DestroyNow(o); }
		}

		public static void Reset()
		{
			for (int pass = 0; pass < 3 && s_GameObjects.Count > 0; pass++)
				foreach (GameObject go in s_GameObjects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_GameObjects.Clear(); s_Behaviours.Clear(); s_Orders.Clear(); s_Coroutines.Clear();
			s_PendingDestroy.Clear(); s_Operations.Clear();
			SceneManagement.SceneManager.ResetState();
			Resources.ClearCache();
			Time.Reset();
			Random.InitState(0);
			Rewired.ReInput.Reset();
			QuitRequested = false;
		}

		static void Run(string message)
		{
			s_Tick++;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.IsDead && mb.Live && mb.Started) Send(mb, message);
		}

		internal static IEnumerable<GameObject> AllGameObjects() => s_GameObjects.ToArray();
		internal static void AddGameObject(GameObject go) => s_GameObjects.Add(go);

		internal static void Register(MonoBehaviour mb)
		{
			var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(mb.GetType(), typeof(DefaultExecutionOrder), true);
			int order = attr == null ? 0 : attr.order, i = s_Orders.Count;
			while (i > 0 && s_Orders[i - 1] > order) i--;
			s_Behaviours.Insert(i, mb);
			s_Orders.Insert(i, order);
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb.Awoken)
			{
				mb.SetState(true, false, false);
				Send(mb, "Awake");
				if (mb.IsDead || !mb.gameObject.activeInHierarchy) return;
			}
			if (mb.enabled && !mb.Live) { mb.SetState(true, true, mb.Started); Send(mb, "OnEnable"); }
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			if (mb.Live) { mb.SetState(true, false, mb.Started); Send(mb, "OnDisable"); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.Awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled && !mb.Live) { mb.SetState(true, true, mb.Started); Send(mb, "OnEnable"); }
			else if (!mb.enabled && mb.Live) { mb.SetState(true, false, mb.Started); Send(mb, "OnDisable"); }
		}

		internal static object Send(Object target, string message)
		{
			Type type = target.GetType();
			if (!s_Messages.TryGetValue((type, message), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				s_Messages[(type, message)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		internal static void SendToAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (!mb.IsDead && mb.Awoken) Send(mb, message);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError($"'{owner.name}' is inactive, so its coroutine does not start.");
				return null;
			}
			var c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines) if (c.Owner == (object)owner && match(c)) c.Done = true;
		}

		static void ResumeCoroutines(Predicate<Coroutine> ready)
		{
			s_Tick++;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.Done) continue;
				if (c.Owner.IsDead || !c.Owner.gameObject.activeInHierarchy) { c.Done = true; continue; }
				if (ready(c)) Step(c);
			}
			s_Coroutines.RemoveAll(c => c.Done);
		}

		static void Step(Coroutine c)
		{
			while (!c.Done)
			{
				IEnumerator top = c.Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.Done = true; return; }
				if (c.Done) return;
				if (!moved)
				{
					c.Stack.Pop();
					if (c.Stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.Stack.Push(nested); continue; }
				c.Wait = y;
				c.WaitFrame = Time.frameCount;
				c.WaitTick = s_Tick;
				if (y is WaitForSeconds ws) c.WaitUntilTime = Time.time + ws.Seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.Done = true;
			foreach (Coroutine w in s_Coroutines.ToArray())
				if (!w.Done && w.Wait == c && !w.Owner.IsDead) Step(w);
		}

		internal static void AddOperation(AsyncOperation op)
		{
			op.StartFrame = Time.frameCount;
			s_Operations.Add(op);
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (obj == null) return;
			s_PendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.ComponentList.ToArray())
						if (c is MonoBehaviour mb) Deactivate(mb);
				foreach (GameObject g in all)
					foreach (Component c in g.ComponentList.ToArray())
						if (c is MonoBehaviour mb && mb.Awoken && !mb.IsDead) Send(mb, "OnDestroy");
				if (go.IsDead) return;
				go.transform.DetachFromParent();
				foreach (GameObject g in all)
				{
					foreach (Component c in g.ComponentList) { c.MarkDead(); if (c is MonoBehaviour mb) Unregister(mb); }
					g.MarkDead();
					s_GameObjects.Remove(g);
				}
			}
			else if (obj is Transform t)
				Debug.LogError($"A transform goes only with its game object; '{t.name}' is kept.");
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					Deactivate(mb);
					if (mb.Awoken) Send(mb, "OnDestroy");
					Unregister(mb);
				}
				comp.gameObject.Detach(comp);
				comp.MarkDead();
			}
			else
			{
				if (obj is ScriptableObject) { Send(obj, "OnDisable"); Send(obj, "OnDestroy"); }
				obj.MarkDead();
			}
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform) Collect(child.gameObject, all);
		}

		static void Unregister(MonoBehaviour mb)
		{
			int i = s_Behaviours.IndexOf(mb);
			if (i >= 0) { s_Behaviours.RemoveAt(i); s_Orders.RemoveAt(i); }
		}
	}
}
