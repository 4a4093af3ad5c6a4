// Stand-in for the Unity engine's player loop. Not part of Unity's API: it is the host's side that
// the example and the tests drive. It keeps the live object trees, runs the MonoBehaviour life cycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), Invoke calls and coroutines,
// destroys objects at the end of the frame and steps frames at a fixed time step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FRAME_TIME = 1f / 30f;

		private static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Invocation> invocations = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Exceptions thrown by the game's callbacks; Unity logs them and goes on, and so does this.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static bool QuitRequested;

		private static readonly List<Action> pendingInput = new List<Action>();

		/// <summary>
		/// Input for the next frame: it is handled after that frame's Updates, as the NGUI camera,
		/// whose Update comes after the scene controller's, handles touches.
		/// </summary>
		public static void QueueInput(Action handle) { pendingInput.Add(handle); }

		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		/// <summary>Forgets every object and resets the clock, for a new start of the game.</summary>
		public static void Reset()
		{
			roots.Clear();
			pendingDestroy.Clear();
			invocations.Clear();
			coroutines.Clear();
			pendingInput.Clear();
			Errors.Clear();
			QuitRequested = false;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Input.Reset();
			Resources.ClearCache();
		}

		/// <summary>Loads a view from Resources as the scene: its root's children become the scene's root objects.</summary>
		public static void LoadScene(string path)
		{
			var scene = (GameObject)Object.Instantiate(Resources.Load<GameObject>(path));
			foreach (Transform child in scene.transform) child.SetParent(null, false);
			DestroyNow(scene);
		}

		/// <summary>Runs frames for the given game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FRAME_TIME));
			for (int i = 0; i < frames && !QuitRequested; i++) Step(FRAME_TIME);
		}

		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			foreach (Behaviour b in LiveBehaviours().Where(b => !b.started).ToList())
			{
				if (b.isDestroyed || !b.isActiveAndEnabled || b.started) continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach (Behaviour b in LiveBehaviours().Where(b => b.started).ToList())
			{
				if (!b.isDestroyed && b.isActiveAndEnabled) Call(b, "Update");
			}
			List<Action> input = pendingInput.ToList();
			pendingInput.Clear();
			foreach (Action a in input) a();
			foreach (Invocation inv in invocations.Where(i => i.time <= Time.time).ToList())
			{
				invocations.Remove(inv);
				if (!inv.target.isDestroyed) Call(inv.target, inv.method);
			}
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.owner.isDestroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); co.done = true; continue; }
				if (co.Waiting()) continue;
				co.Advance();
			}
			foreach (Behaviour b in LiveBehaviours().Where(b => b.started).ToList())
			{
				if (!b.isDestroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");
			}
			foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
			pendingDestroy.Clear();
			Input.EndFrame();
		}

		/// <summary>Sends OnApplicationPause to every live behaviour.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in LiveBehaviours().ToList())
			{
				if (!b.isDestroyed && b.isActiveAndEnabled) CallMessage(b, "OnApplicationPause", paused);
			}
		}

		/// <summary>The scene's root objects, for the host to show.</summary>
		public static IEnumerable<GameObject> RootObjects() { return Roots(); }

		internal static IEnumerable<GameObject> Roots() { return roots.Where(r => !r.isDestroyed).ToList(); }

		private static IEnumerable<Behaviour> LiveBehaviours()
		{
			foreach (GameObject root in roots.ToList())
			{
				foreach (Behaviour b in root.GetComponentsInChildren<Behaviour>()) yield return b;
			}
		}

		internal static bool IsLive(GameObject go) { return roots.Contains(go.transform.root.gameObject); }

		internal static void Activate(GameObject go)
		{
			if (go.transform.parent == null && !roots.Contains(go)) roots.Add(go);
			if (go.activeInHierarchy) Enable(go);
		}

		private static void Enable(GameObject go)
		{
			foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>().ToList())
			{
				if (b.isDestroyed || !b.gameObject.activeInHierarchy) continue;
				AwakeAndEnable(b);
			}
		}

		private static void AwakeAndEnable(Behaviour b)
		{
			if (!b.gameObject.awokenComponents.Contains(b))
			{
				b.gameObject.awokenComponents.Add(b);
				Call(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy && !b.isDestroyed && !b.isOn)
			{
				b.isOn = true;
				Call(b, "OnEnable");
			}
		}

		private static void Disable(GameObject go)
		{
			foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true).ToList()) TurnOff(b);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (!IsLive(go)) return;
			bool now = go.activeInHierarchy;
			if (now && !was) Enable(go);
			if (was && !now) Disable(go);
		}

		internal static void ParentChanged(GameObject go, bool was, bool wasRoot)
		{
			if (go.transform.parent == null) { if (!wasRoot || !roots.Contains(go)) roots.Add(go); }
			else roots.Remove(go);
			bool now = go.activeInHierarchy;
			if (now && !was) Enable(go);
			if (was && !now) Disable(go);
		}

		internal static void ComponentAdded(Component c)
		{
			var b = c as Behaviour;
			if (b != null && c.gameObject.activeInHierarchy) AwakeAndEnable(b);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy) return;
			if (b.enabled) AwakeAndEnable(b);
			else TurnOff(b);
		}

		internal static void ScheduleDestroy(Object o)
		{
			if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.isDestroyed) return;
			var go = o as GameObject;
			if (go != null)
			{
				foreach (Component c in go.GetComponentsInChildren<Component>(true).ToList())
				{
					var b = c as Behaviour;
					if (b != null) TurnOff(b);
					if (b != null && b.gameObject.awokenComponents.Contains(b)) Call(b, "OnDestroy");
				}
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.isDestroyed = true;
					foreach (Component c in t.gameObject.components) c.isDestroyed = true;
				}
				go.transform.SetParentRaw(null);
				roots.Remove(go);
				return;
			}
			var comp = o as Component;
			if (comp != null)
			{
				var b = comp as Behaviour;
				if (b != null) TurnOff(b);
				if (b != null) Call(b, "OnDestroy");
				comp.isDestroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			o.isDestroyed = true;
		}

		/// <summary>OnDisable, for a behaviour whose OnEnable has run.</summary>
		private static void TurnOff(Behaviour b)
		{
			if (!b.isOn) return;
			b.isOn = false;
			Call(b, "OnDisable");
		}

		internal static void Call(Behaviour b, string method) { CallMessage(b, method, null, false); }

		/// <summary>Calls a method by name, as Unity's messages do: with the argument, or without where it takes none.</summary>
		internal static bool CallMessage(Behaviour b, string method, object arg, bool passArg = true)
		{
			for (Type t = b.GetType(); t != null && t != typeof(Behaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1) continue;
					if (ps.Length == 1 && (!passArg || (arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)))) continue;
					try
					{
						object result = m.Invoke(b, ps.Length == 0 ? null : new[] { arg });
						var routine = result as IEnumerator;
						if (routine != null && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine(routine);
					}
					catch (TargetInvocationException e)
					{
						Report(e.InnerException);
					}
					return true;
				}
			}
			return false;
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.ToString());
		}
	}
}
