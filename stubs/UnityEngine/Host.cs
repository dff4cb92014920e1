// Stand-in for Unity's run time: the life cycle, the frame loop, scenes, destroys, coroutines and Invoke timers,
// written from what the project's scripts rely on. The player (and tests) drive it through Frame and LoadScene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Each frame is exactly 0.02 s of unscaled time rather than Unity's measured frame time,
		/// so with the default fixedDeltaTime one FixedUpdate runs per frame at timeScale 1.
		/// </summary>
		public const float FrameStep = 0.02f;
		/// <summary>Where the player prints scene loads, log lines and sounds.</summary>
		public static Action<string> Output = Console.WriteLine;
		/// <summary>Scene builders by scene name; each makes the scene's objects.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static bool QuitRequested { get; private set; }
		public static int FrameCount { get; private set; }

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> s_invokes = new List<InvokeTimer>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<PendingLoad> s_loads = new List<PendingLoad>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static int s_building;
		static bool s_shutDown;

		class InvokeTimer { public MonoBehaviour owner; public string method; public float time; }
		class PendingLoad { public string scene; public AsyncOperation op; }

		/// <summary>Drops every object, timer and setting, as at a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach (var go in s_objects.ToArray())
				if (!go.m_destroyed && go.transform.parent == null) { if (go.IsLive) DestroyNow(go); else MarkDestroyed(go); }
			s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear();
			s_destroys.Clear(); s_loads.Clear(); s_building = 0;
			QuitRequested = s_shutDown = false; FrameCount = 0;
			Time.Reset(); Input.Clear(); Resources.Clear();
		}

		// ----- objects -----
		internal static void Register(GameObject go) { s_objects.Add(go); }

		/// <summary>Takes an object out of every scene: a prefab or asset, never found or updated until instantiated.</summary>
		public static T MakeAsset<T>(T obj) where T : Object
		{
			var go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.m_isAsset = true;
			return obj;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (var go in s_objects.ToArray())
			{
				if (!go.IsLive || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.m_components.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static bool NeedsRectTransform(Type t)
		{
			return typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t) || typeof(CanvasGroup).IsAssignableFrom(t);
		}

		internal static void MakeRectTransform(GameObject go)
		{
			var old = go.m_transform;
			var rt = new RectTransform { m_gameObject = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			rt.m_parent = old.m_parent;
			if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			foreach (var c in old.m_children) { rt.m_children.Add(c); c.m_parent = rt; }
			go.m_components[go.m_components.IndexOf(old)] = rt;
			go.m_transform = rt;
		}

		internal static void ComponentAdded(Component c)
		{
			var b = c as Behaviour;
			if (b == null) return;
			s_behaviours.Add(b);
			if (s_building == 0 && c.gameObject.IsLive && c.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake", null);
			}
			if (b.m_enabled && !b.m_enabledCalled && !b.m_destroyed && b.gameObject.activeInHierarchy)
			{
				b.m_enabledCalled = true;
				Call(b, "OnEnable", null);
			}
		}

		static void Sleep(Behaviour b)
		{
			if (b.m_enabledCalled)
			{
				b.m_enabledCalled = false;
				Call(b, "OnDisable", null);
			}
		}

		internal static void Activate(GameObject go)
		{
			if (s_building > 0 || !go.activeInHierarchy) return;
			foreach (var c in go.m_components.ToArray())
				if (c is Behaviour && !c.m_destroyed && go.activeInHierarchy) Wake((Behaviour)c);
			foreach (var t in go.transform.m_children.ToArray())
				if (t.gameObject.m_activeSelf) Activate(t.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			if (s_building > 0) return;
			foreach (var c in go.m_components.ToArray())
				if (c is Behaviour) Sleep((Behaviour)c);
			foreach (var t in go.transform.m_children.ToArray()) Deactivate(t.gameObject);
			// A coroutine stops when its object is deactivated.
			foreach (var co in s_coroutines)
				if (!co.m_owner.gameObject.activeInHierarchy) co.m_done = true;
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (s_building > 0 || b.gameObject == null || !b.gameObject.IsLive || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b); else Sleep(b);
		}

		// ----- clone -----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			s_building++;
			GameObject copy;
			try { copy = CopyTree(srcGo, null, map); }
			finally { s_building--; }
			foreach (var pair in map)
				if (pair.Value is Component && !(pair.Value is Transform)) Remap(pair.Value, map);
			copy.m_isAsset = false;
			copy.m_activeSelf = srcGo.m_activeSelf;
			copy.name = srcGo.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Activate(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.m_activeSelf = src.m_activeSelf;
			if (src.transform is RectTransform)
			{
				MakeRectTransform(go);
				var a = (RectTransform)src.transform; var b = (RectTransform)go.transform;
				b.sizeDelta = a.sizeDelta;
			}
			var t = go.transform;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			map[src] = go; map[src.transform] = t;
			foreach (var c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				var cc = (Component)c.ShallowCopy();
				cc.m_gameObject = go;
				if (cc is Behaviour) { var b = (Behaviour)cc; b.m_awoken = b.m_started = b.m_enabledCalled = false; }
				go.m_components.Add(cc);
				ComponentAdded(cc);
				map[c] = cc;
			}
			foreach (var child in src.transform.m_children) CopyTree(child.gameObject, t, map);
			return go;
		}

		/// <summary>Points the clone's references to objects inside the original at their copies.</summary>
		static void Remap(Object target, Dictionary<Object, Object> map)
		{
			for (var type = target.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				// Every instance field below Component is rewired, private and non-serialized ones
				// included, while Unity's Instantiate fixes up only serialized references.
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("UnityEngine")) continue;
					var v = f.GetValue(target);
					var o = v as Object;
					Object mapped;
					if (o != null && map.TryGetValue(o, out mapped)) f.SetValue(target, mapped);
					else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType()))
					{
						var arr = (Array)((Array)v).Clone();
						for (int i = 0; i < arr.Length; i++)
						{
							var e = arr.GetValue(i) as Object;
							if (e != null && map.TryGetValue(e, out mapped)) arr.SetValue(mapped, i);
						}
						f.SetValue(target, arr);
					}
					else if (v is UnityEngine.Events.UnityEventBase) f.SetValue(target, ((UnityEngine.Events.UnityEventBase)v).Copy());
				}
			}
		}

		// ----- destroy -----
		internal static void QueueDestroy(Object obj, float delay) { s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			var go = obj as GameObject;
			if (go == null)
			{
				var c = (Component)obj;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour) { Sleep((Behaviour)c); if (((Behaviour)c).m_awoken) Call(c, "OnDestroy", null); }
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				s_behaviours.Remove(c as Behaviour);
				return;
			}
			if (go.IsLive && go.activeInHierarchy) Deactivate(go);
			CallDestroy(go);
			var p = go.transform.parent;
			if (p != null) p.m_children.Remove(go.transform);
			go.transform.m_parent = null;
			MarkDestroyed(go);
		}

		static void CallDestroy(GameObject go)
		{
			foreach (var c in go.m_components.ToArray())
				if (c is Behaviour && ((Behaviour)c).m_awoken) Call(c, "OnDestroy", null);
			foreach (var t in go.transform.m_children.ToArray()) CallDestroy(t.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			s_objects.Remove(go);
			foreach (var c in go.m_components) { c.m_destroyed = true; s_behaviours.Remove(c as Behaviour); }
			foreach (var t in go.transform.m_children.ToArray()) MarkDestroyed(t.gameObject);
		}

		// ----- calls -----
		static MethodInfo Find(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
			s_methods[key] = m;
			return m;
		}

		/// <summary>Calls a method by name as Unity's messages do; an exception is logged and the frame goes on.</summary>
		public static object Call(object target, string name, object[] args)
		{
			var m = Find(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null) return null;
			try
			{
				var r = m.Invoke(target, args);
				if (name == "Start" && r is IEnumerator) StartCoroutine((MonoBehaviour)target, (IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		// ----- coroutines and timers -----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { m_owner = owner, m_routine = routine };
			co.m_stack.Push(routine);
			// Unity logs an error for a coroutine started on an inactive object; here it silently
			// comes back already done.
			if (!owner.gameObject.activeInHierarchy) { co.m_done = true; return co; }
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.m_lastFrame = FrameCount;
			co.m_wait = null;
			while (co.m_stack.Count > 0)
			{
				var top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_done = true; return; }
				if (!more) { co.m_stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				co.m_wait = y;
				if (y is WaitForSeconds) co.m_waitUntil = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
			co.m_done = true;
		}

		static bool Ready(Coroutine co)
		{
			var w = co.m_wait;
			if (w is WaitForSeconds) return Time.time >= co.m_waitUntil;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			// Any other yielded value, null included, resumes in the next frame's coroutine pass
			// after Update; Unity resumes some wait types at other points, such as
			// WaitForEndOfFrame after rendering.
			return co.m_lastFrame < FrameCount;
		}

		internal static void StopCoroutine(MonoBehaviour owner, object which)
		{
			foreach (var co in s_coroutines)
				if (co.m_owner == owner && (which == null || which == co || which == co.m_routine)) co.m_done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			s_invokes.Add(new InvokeTimer { owner = owner, method = method, time = Time.time + time });
		}

		// ----- scenes -----
		internal static void RequestLoad(string scene, AsyncOperation op) { s_loads.Add(new PendingLoad { scene = scene, op = op }); }

		/// <summary>Replaces the loaded scenes with the named one (additive keeps them), building and waking its objects.</summary>
		public static void LoadScene(string scene, bool additive)
		{
			if (!additive)
			{
				// Every live root object is destroyed, and nothing is kept across the load the way
				// Unity keeps DontDestroyOnLoad objects.
				foreach (var go in s_objects.ToArray())
					if (go.IsLive && go.transform.parent == null) DestroyNow(go);
				s_coroutines.RemoveAll(c => c.m_owner.m_destroyed);
			}
			Output("scene: " + scene);
			Action build;
			if (!Scenes.TryGetValue(scene, out build))
			{
				// The old scene is already destroyed at this point; Unity refuses an unknown scene
				// and leaves the loaded one in place.
				Output("scene " + scene + " is not built yet");
				return;
			}
			int first = s_objects.Count;
			s_building++;
			try { build(); }
			finally { s_building--; }
			var made = s_objects.GetRange(first, s_objects.Count - first);
			foreach (var go in made)
				if (go.IsLive && go.transform.parent == null) Activate(go);
		}

		public static void Quit() { QuitRequested = true; }

		/// <summary>Ends the game as Unity does on quit: focus lost, then OnApplicationQuit on every live behaviour.</summary>
		public static void Shutdown()
		{
			if (s_shutDown) return;
			s_shutDown = true;
			foreach (var b in s_behaviours.ToArray())
				if (b.m_awoken && !b.m_destroyed && b.gameObject.IsLive) Call(b, "OnApplicationFocus", new object[] { false });
			foreach (var b in s_behaviours.ToArray())
				if (b.m_awoken && !b.m_destroyed && b.gameObject.IsLive) Call(b, "OnApplicationQuit", null);
			// Nothing is destroyed, so no OnDisable or OnDestroy follows, unlike the calls Unity
			// sends when the player closes.
			QuitRequested = true;
		}

		// ----- the frame -----
		/// <summary>Runs one frame; input (set by the caller) goes in after the Start calls due in it.</summary>
		public static void Frame(Action input = null)
		{
			FrameCount++;
			Time.Advance(FrameStep);
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (var b in s_behaviours.ToArray())
					if (!b.m_started && !b.m_destroyed && b.isActiveAndEnabled && b.gameObject.IsLive)
					{
						b.m_started = true; any = true;
						Call(b, "Start", null);
					}
				if (!any) break;
			}
			if (input != null)
			{
				try { input(); }
				catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
			}

			Time.s_fixedAccumulator += Time.deltaTime;
			// At timeScale 0.5 each frame adds 0.01 s, so FixedUpdate runs every second frame; the
			// 1e-6 margin keeps float rounding from skipping a step.
			while (Time.timeScale > 0 && Time.s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				Time.s_fixedAccumulator -= Time.fixedDeltaTime;
				Time.s_inFixed = true;
				ForEachRunning("FixedUpdate");
				Time.s_inFixed = false;
			}
			ForEachRunning("Update");

			foreach (var co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy) { co.m_done = true; continue; }
				if (Ready(co)) Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);

			ForEachRunning("LateUpdate");

			foreach (var inv in s_invokes.ToArray())
			{
				if (inv.time > Time.time + 1e-5f || !s_invokes.Contains(inv)) continue;
				s_invokes.Remove(inv);
				if (!inv.owner.m_destroyed) Call(inv.owner, inv.method, null);
			}
			s_invokes.RemoveAll(i => i.owner.m_destroyed);

			foreach (var d in s_destroys.ToArray())
				if (d.Value <= Time.time + 1e-5f) { s_destroys.Remove(d); if (!d.Key.m_destroyed) DestroyNow(d.Key); }

			foreach (var l in s_loads.ToArray())
			{
				// An async load always waits three frames, with progress 0.3, 0.6 and then 0.9,
				// and loads at the end of the fourth, whatever the scene holds.
				if (l.op != null && l.op.m_frames < 3)
				{
					l.op.m_frames++;
					l.op.progress = 0.3f * l.op.m_frames;
					continue;
				}
				s_loads.Remove(l);
				LoadScene(l.scene, l.op != null);
				if (l.op != null) { l.op.progress = 1f; l.op.isDone = true; }
			}
			Input.Clear();
		}

		static void ForEachRunning(string method)
		{
			// Those running as the pass begins: one enabled during the pass waits for the next frame, as in Unity.
			var running = Array.FindAll(s_behaviours.ToArray(), b => b.m_started && !b.m_destroyed && b.isActiveAndEnabled && b.gameObject.IsLive);
			foreach (var b in running)
				if (!b.m_destroyed && b.isActiveAndEnabled && b.gameObject.IsLive) Call(b, method, null);
		}

		/// <summary>Runs frames for that many seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			// Seconds become whole frames: Run(1) gives 50 frames and Run(0.01) gives none.
			int frames = (int)Math.Round(seconds / FrameStep);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}
	}
}
