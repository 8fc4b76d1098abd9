// Stand-in for the Unity player itself (not Unity API): the control surface the host and tests
// drive (scenes, prefabs, frames), the frame loop, the component lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI with the GUI stand-in's pass, OnDisable, OnDestroy), coroutines, Invoke
// timers, the trigger pass (Triggers.cs, after the coroutines and before LateUpdate), destroys and
// scene switches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances by exactly this 0.02 seconds, times Time.timeScale for scaled time,
		/// whatever the wall clock does. Unity's player varies the length of each frame.
		/// </summary>
		internal const double Frame = 0.02;
		const double Epsilon = 1e-6;

		public static int DisplayWidth = 1920, DisplayHeight = 1080;
		public static bool HasAudioDevice = true;
		public static Action<string> Output = Console.WriteLine;
		public static string PersistentDataPath, DataPath;
		public static bool HasQuit { get; internal set; }

		internal static int lastId, suspend, assetDepth, frameCount;
		internal static double time, unscaled;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Timer> timers = new List<Timer>();
		internal static List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
		internal static string pendingScene;
		internal static List<(string scene, AsyncOperation op)> pendingAdditive = new List<(string, AsyncOperation)>();
		static List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		// Resources paths, as Unity takes them, in any letter case.
		static Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal class Timer
		{
			internal MonoBehaviour owner;
			internal string name;
			internal double due;
			internal float rate;
		}

		public static void Reset()
		{
			// Forgotten objects count as destroyed, so singletons that hold them make new ones.
			foreach (GameObject go in objects) go.destroyed = true;
			foreach (Behaviour b in behaviours) b.destroyed = true;
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			timers.Clear();
			destroyQueue.Clear();
			pending.Clear();
			pendingAdditive.Clear();
			Triggers.Reset();
			scenes.Clear();
			prefabBuilders.Clear();
			prefabs.Clear();
			pendingScene = null;
			lastId = suspend = assetDepth = frameCount = 0;
			time = unscaled = 0;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			HasQuit = false;
			Application.loadedLevelName = "";
			Application.logCallback = null;
			Input.Reset();
			Screen.Reset();
			GUI.Reset();
			LayerMask.layers.Clear();
			Random.seed = 0;
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
			prefabs.Remove(path);
		}

		public static void LoadFirstScene(string name)
		{
			Application.LoadLevel(name);
			SwitchScene();
		}

		public static IEnumerable<GameObject> SceneObjects() => objects.FindAll(go => !go.destroyed);

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / Frame - Epsilon); i > 0 && !HasQuit; i--) Step();
		}

		public static void Step()
		{
			frameCount++;
			time += Frame * Time.timeScale;
			unscaled += Frame;
			Time.deltaTime = (float)(Frame * Time.timeScale);
			Input.NextFrame();
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (m.live && !m.started)
				{
					m.started = true;
					if (Call(m, "Start") is IEnumerator routine) StartRoutine(m, routine, null);
				}
			CallAll("Update");
			foreach (Timer t in timers.ToArray())
			{
				if (!timers.Contains(t) || t.due > time + Epsilon) continue;
				if (t.rate < 0f) timers.Remove(t);
				else t.due += t.rate;
				Call(t.owner, t.name);
			}
			RunRoutines(false);
			// Trigger callbacks come here, after Update and the coroutines. Unity's player runs
			// its physics step, triggers included, before Update.
			Triggers.Pass();
			CallAll("LateUpdate");
			GUI.BeginPass();
			CallAll("OnGUI");
			GUI.EndPass();
			RunRoutines(true);
			for (int i; (i = destroyQueue.FindIndex(d => d.time <= time + Epsilon)) >= 0;)
			{
				Object o = destroyQueue[i].obj;
				destroyQueue.RemoveAt(i);
				DestroyNow(o);
			}
			SwitchScene();
			objects.RemoveAll(go => go.destroyed);
			behaviours.RemoveAll(m => m.destroyed);
			routines.RemoveAll(c => c.done);
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (m.live && m.started) Call(m, method);
		}

		// ---- scenes and prefabs ----

		internal static bool HasScene(string name) => scenes.ContainsKey(name);

		static void SwitchScene()
		{
			if (pendingScene != null)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
				Application.loadedLevelName = pendingScene;
				Build(pendingScene);
				pendingScene = null;
			}
			foreach (var (scene, op) in pendingAdditive.ToArray())
			{
				Build(scene);
				op.isDone = true;
			}
			pendingAdditive.Clear();
		}

		// An additive load keeps loadedLevelName, as Unity does.
		static void Build(string name)
		{
			suspend++;
			scenes[name]();
			Resume();
			Output?.Invoke("[unity] scene " + name + " loaded");
		}

		// A prefab is built once, as an asset: outside the scene, no lifecycle.
		internal static GameObject Prefab(string path)
		{
			if (!prefabs.TryGetValue(path, out GameObject template) && prefabBuilders.TryGetValue(path, out var build))
			{
				assetDepth++;
				prefabs[path] = template = build();
				assetDepth--;
			}
			return template;
		}

		// ---- lifecycle ----

		// Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state; while a
		// builder or an Instantiate runs (suspend > 0) it waits, then runs in creation order.
		internal static void Sync(MonoBehaviour m)
		{
			if (suspend > 0)
			{
				if (!m.queued) pending.Add(m);
				m.queued = true;
				return;
			}
			GameObject go = m.gameObject;
			if (!m.awoken && !m.destroyed && !go.isAsset && go.activeInHierarchy)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			bool on = m.awoken && !m.destroyed && m.on && go.activeInHierarchy;
			if (on != m.live)
			{
				m.live = on;
				Call(m, on ? "OnEnable" : "OnDisable");
			}
			if (!go.activeInHierarchy) Stop(m);
		}

		internal static void Resume()
		{
			if (--suspend > 0) return;
			List<MonoBehaviour> list = pending;
			pending = new List<MonoBehaviour>();
			foreach (MonoBehaviour m in list)
			{
				m.queued = false;
				Sync(m);
			}
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>(true)) Sync(m);
		}

		static void DestroyNow(Object o)
		{
			// Destroying a Transform is silently ignored here; Unity logs an error for it instead.
			if (o.destroyed || o is Transform) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				go.transform.Attach(null);
				go.transform.destroyed = true;
			}
			else if (o is Component c) c.gameObject.components.Remove(c);
			o.destroyed = true;
			if (o is MonoBehaviour m)
			{
				Sync(m);
				Stop(m);
				timers.RemoveAll(t => t.owner == m);
				if (m.awoken) Call(m, "OnDestroy");
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			if (body == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, body = body, name = name };
			routines.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner)
		{
			foreach (Coroutine c in routines)
				if (c.owner == owner) c.done = true;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.body.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.done)
			{
				c.done = true;
				return;
			}
			object wait = c.body.Current;
			if (wait is IEnumerator nested) wait = StartRoutine(c.owner, nested, null);
			c.wait = wait;
			c.frame = frameCount;
			if (wait is WaitForSeconds w) c.until = time + w.seconds;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && Ready(c, endOfFrame)) Advance(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.wait is Coroutine k) return k.done;
			if (c.wait is AsyncOperation op) return op.isDone;
			if (c.wait is WaitForSeconds) return time + Epsilon >= c.until && frameCount > c.frame;
			return frameCount > c.frame;
		}

		// ---- reflection: magic methods, SendMessage, Invoke and coroutines by name, any visibility ----

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = found;
		}

		internal static object Call(Component target, string name)
		{
			MethodInfo method = Method(target.GetType(), name);
			return method != null && method.GetParameters().Length == 0 ? Call(target, method, null) : null;
		}

		internal static object Call(Component target, MethodInfo method, object value)
		{
			try { return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
