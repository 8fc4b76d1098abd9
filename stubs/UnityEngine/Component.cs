// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: a component belongs to
// one GameObject; a MonoBehaviour gets its magic methods called by the frame loop (Engine.cs) and
// runs coroutines and Invoke timers.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each member forwards to the owning GameObject or to Engine's shared lists; starting,
	/// stopping and invoking only add or mark entries in Engine.routines and Engine.timers, which
	/// the frame loop runs later.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public Renderer renderer => go.GetComponent<Renderer>();
		public Animation animation => go.GetComponent<Animation>();
		public ParticleEmitter particleEmitter => go.GetComponent<ParticleEmitter>();

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public virtual bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour m) Engine.Sync(m);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// awoken: Awake ran; live: OnEnable ran without OnDisable since; queued: waits for a builder.
		internal bool awoken, live, started, queued;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo method = Engine.Method(GetType(), methodName);
			if (method != null) return Engine.StartRoutine(this, Engine.Call(this, method, value) as IEnumerator, methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.routines)
				if (c.owner == this && c.name == methodName) c.done = true;
		}

		/// <summary>
		/// This stub stops the routine whichever behaviour started it, unlike Unity, which stops it
		/// only on this behaviour.
		/// </summary>
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.routines)
				if (c.body == routine) c.done = true;
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.timers.Add(new Engine.Timer { owner = this, name = methodName, due = Engine.time + time, rate = repeatRate });

		public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(x => x.owner == this && x.name == methodName);
	}
}
