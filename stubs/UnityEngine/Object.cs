// Stand-in for Unity's UnityEngine.Object: name, instance id, Unity's null semantics (a destroyed
// object == null and converts to false), Instantiate (deep clone of a hierarchy), Destroy at frame
// end or after a delay, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		readonly int id = ++Engine.lastId;

		public virtual string name { get; set; } = "";

		public int GetInstanceID() => id;

		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (bn) return a.destroyed;
			if (an) return b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null) Engine.destroyQueue.Add((obj, Engine.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null, default);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Clone(original, position, rotation);

		// A Component original clones its whole GameObject and returns the matching component.
		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			Engine.suspend++;
			GameObject copy = CloneTree(src, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			Transform t = copy.transform, s = src.transform;
			t.localPosition = position ?? s.position;
			t.localRotation = position.HasValue ? rotation : s.rotation;
			t.localScale = s.localScale;
			copy.name = src.name + "(Clone)";
			Engine.Resume();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			Transform t = go.transform, s = src.transform;
			map[src] = go;
			map[s] = t;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = go.Attach(c.GetType());
			foreach (Transform child in s.children)
				CloneTree(child.gameObject, map).transform.Attach(t);
			return go;
		}

		// Every instance field up the class chain, except the engine's own bookkeeping.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			// This stub copies every instance field, private and unserialized ones included, and
			// shares dictionaries and other reference objects with the original; Unity's
			// Instantiate copies only the fields it serializes, so in Unity the other fields start
			// from their initializers in the clone.
			for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).on = b.on;
		}

		// References into the original hierarchy point at the clone's parts; arrays and lists are copied.
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Array array && array.Rank == 1)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			if (value is Delegate d && d.Target != null && map.TryGetValue(d.Target, out object target))
				return Delegate.CreateDelegate(type, target, d.Method);
			return value;
		}
	}
}
