// Stand-in for Unity's UnityEngine.Transform: local position, rotation and scale under a parent,
// with world values composed through the hierarchy (TRS), as Unity 4 does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only local values are stored; world position and rotation are recomputed through the parent
	/// chain on every read and write, and a parent change also moves this transform between the
	/// parents' children lists and resyncs the tree through Engine.SyncTree.
	/// </summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.ToWorld(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.ToLocal(value);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Transform root => parentTransform == null ? this : parentTransform.root;

		// Setting the parent keeps the world position, rotation and (approximately) scale.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position, s = LossyScale();
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
				localScale = Scale(s, parentTransform == null ? new Vector3(1f, 1f, 1f) : parentTransform.LossyScale(), true);
				Engine.SyncTree(gameObject);
			}
		}

		internal void Attach(Transform parent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.World ? translation : rotation * translation;

		public void LookAt(Transform target) => LookAt(target.position);

		// Forward (+z) towards the point, world up kept (no roll): yaw about y, then pitch about x.
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 f = (worldPosition - position).normalized;
			if (f == Vector3.zero) return;
			const double deg = 180.0 / Math.PI;
			rotation = Quaternion.Euler(new Vector3((float)(-Math.Asin(f.y) * deg), (float)(Math.Atan2(f.x, f.z) * deg), 0f));
		}

		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

		Vector3 ToWorld(Vector3 v)
		{
			Vector3 p = localPosition + localRotation * Scale(localScale, v, false);
			return parentTransform == null ? p : parentTransform.ToWorld(p);
		}

		Vector3 ToLocal(Vector3 v)
		{
			if (parentTransform != null) v = parentTransform.ToLocal(v);
			return Scale(Quaternion.Inverse(localRotation) * (v - localPosition), localScale, true);
		}

		Vector3 LossyScale() => parentTransform == null ? localScale : Scale(parentTransform.LossyScale(), localScale, false);

		static Vector3 Scale(Vector3 a, Vector3 b, bool divide) => divide
			? new Vector3(b.x == 0f ? a.x : a.x / b.x, b.y == 0f ? a.y : a.y / b.y, b.z == 0f ? a.z : a.z / b.z)
			: new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}
}
