// Stand-in for the Unity engine's Transform (headless): a parent/child hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		protected Transform() {
		}

		internal virtual void CopyFrom(Transform source) {
			localPos = source.localPos;
			localRot = source.localRot;
			localScl = source.localScl;
		}

		internal void TakeOver(Transform old) {
			GameObject g = old.go;
			g.components.RemoveAt(g.components.Count - 1);
			g.components[0] = this;
			g.t = this;
			CopyFrom(old);
			parentT = old.parentT;
			if (parentT is not null) parentT.children[parentT.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform child in children) child.parentT = this;
			old.children.Clear();
			old.parentT = null;
			old.destroyed = true;
		}

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation {
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localScale {
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 position {
			get { return parentT is null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT is null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get {
				Quaternion r = localRot;
				for (Transform p = parentT; p is not null; p = p.parentT) r = p.localRot * r;
				return r;
			}
			set { localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get {
				Vector3 s = localScl;
				for (Transform p = parentT; p is not null; p = p.parentT) s = Vector3.Scale(p.localScl, s);
				return s;
			}
		}

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
				for (Transform p = parentT; p is not null; p = p.parentT) m = Matrix4x4.TRS(p.localPos, p.localRot, p.localScl) * m;
				return m;
			}
		}

		public Matrix4x4 worldToLocalMatrix {
			get {
				Matrix4x4 m = InverseTRS(this);
				for (Transform p = parentT; p is not null; p = p.parentT) m = m * InverseTRS(p);
				return m;
			}
		}

		static Matrix4x4 InverseTRS(Transform t) {
			return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, t.Unscale(Vector3.one))
				* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(t.localRot), Vector3.one)
				* Matrix4x4.TRS(-t.localPos, Quaternion.identity, Vector3.one);
		}

		public Transform parent {
			get { return parentT; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			// An index out of range throws the list's ArgumentOutOfRangeException in this stub,
			// whereas Unity throws a UnityException for a child out of bounds.
			return children[index];
		}

		public Transform Find(string name) {
			Transform current = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.go.m_Name == part) {
						next = child;
						break;
					}
				}
				if (next is null) return null;
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays) {
			if (ReferenceEquals(parent, parentT)) return;
			for (Transform a = parent; a is not null; a = a.parentT) {
				if (ReferenceEquals(a, this)) {
					Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of one of its children.");
					return;
				}
			}
			bool was = go.LiveActive;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			if (parentT is not null) parentT.children.Remove(this);
			parentT = parent;
			if (parent is not null) parent.children.Add(this);
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				if (parent is null) {
					localScl = worldScale;
				} else {
					Vector3 ps = parent.lossyScale;
					localScl = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
				}
			}
			Lifecycle.HierarchyChanged(go, was);
		}

		public void LookAt(Transform target) {
			Vector3 direction = target.position - position;
			if (direction.sqrMagnitude == 0f) return;
			rotation = Quaternion.LookRotation(direction, Vector3.up);
		}

		public Vector3 TransformPoint(Vector3 position) {
			for (Transform t = this; t is not null; t = t.parentT) position = t.localPos + t.localRot * Vector3.Scale(t.localScl, position);
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			if (parentT is not null) position = parentT.InverseTransformPoint(position);
			return Unscale(Quaternion.Inverse(localRot) * (position - localPos));
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction) {
			return Quaternion.Inverse(rotation) * direction;
		}

		Vector3 Unscale(Vector3 v) {
			return new Vector3(Divide(v.x, localScl.x), Divide(v.y, localScl.y), Divide(v.z, localScl.z));
		}

		static float Divide(float a, float b) {
			return b == 0f ? 0f : a / b;
		}
	}
}
