// Stand-in for Unity's UnityEngine.GameObject: a named, tagged node of the scene hierarchy that
// holds components; active state, Find by name or tag, component queries and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, isAsset = Engine.assetDepth > 0, keep;
		readonly Transform t;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			if (!isAsset) Engine.objects.Add(this);
			t = (Transform)Attach(typeof(Transform));
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform => t;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag in this stub, and FindGameObjectWithTag or
		/// FindGameObjectsWithTag with an unknown tag gives null or an empty array, whereas Unity
		/// throws for a tag that is not defined in its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeInHierarchy => activeSelf && (t.parent == null || t.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (typeof(Component).IsAssignableFrom(r.type) && !r.type.IsAbstract && GetComponent(r.type) == null)
					AddComponent(r.type);
			return Attach(componentType);
		}

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (!isAsset) Triggers.Add(c);
			if (c is MonoBehaviour m && !isAsset)
			{
				Engine.behaviours.Add(m);
				Engine.Sync(m);
			}
			return c;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(t, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(Transform node, List<T> found, bool includeInactive)
		{
			GameObject go = node.gameObject;
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T item) found.Add(item);
			foreach (Transform child in node.children) Collect(child, found, includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (Transform node in GetComponentsInChildren<Transform>())
				any |= node.gameObject.Deliver(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

		bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
			{
				MethodInfo method = c is MonoBehaviour ? Engine.Method(c.GetType(), methodName) : null;
				if (method == null) continue;
				any = true;
				Engine.Call(c, method, value);
			}
			return any;
		}

		// Active objects only; "a/b" names an object b whose parent is a, "/a" a root object.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return Engine.objects.Find(go => !go.destroyed && go.activeInHierarchy && OnPath(go.t, path));
		}

		static bool OnPath(Transform node, string[] path)
		{
			for (int i = path.Length - 1; i >= 0; i--, node = node.parent)
			{
				if (i == 0 && path[0] == "") return node == null;
				if (node == null || node.gameObject.name != path[i]) return false;
			}
			return true;
		}

		public static GameObject FindGameObjectWithTag(string tag) =>
			Engine.objects.Find(go => !go.destroyed && go.activeInHierarchy && go.tag == tag);

		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.objects.FindAll(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
	}
}
