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
				for (Transform p = parentT; p is not null; p = p.parentT) r = Mul(p.localRot, r);
				return r;
			}
			set { localRot = parentT is null ? value : Mul(Inverse(parentT.rotation), value); }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get {
				Vector3 s = localScl;
				for (Transform p = parentT; p is not null; p = p.parentT) s = Vector3.Scale(p.localScl, s);
				return s;
			}
		}

		public Vector3 right {
			get { return Rotate(rotation, new Vector3(1f, 0f, 0f)); }
		}

		public Vector3 up {
			get { return Rotate(rotation, new Vector3(0f, 1f, 0f)); }
		}

		public Vector3 forward {
			get { return Rotate(rotation, new Vector3(0f, 0f, 1f)); }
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
			Vector3 s = new Vector3(Reciprocal(t.localScl.x), Reciprocal(t.localScl.y), Reciprocal(t.localScl.z));
			return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, s)
				* Matrix4x4.TRS(Vector3.zero, Inverse(t.localRot), Vector3.one)
				* Matrix4x4.TRS(-t.localPos, Quaternion.identity, Vector3.one);
		}

		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public Transform root {
			get {
				Transform r = this;
				while (r.parentT is not null) r = r.parentT;
				return r;
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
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
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp) {
			LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition) {
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude == 0f) return;
			rotation = Quaternion.LookRotation(direction, worldUp);
		}

		public Vector3 TransformPoint(Vector3 position) {
			for (Transform t = this; t is not null; t = t.parentT) position = t.localPos + Rotate(t.localRot, Vector3.Scale(t.localScl, position));
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			foreach (Transform t in Chain()) position = t.Unscale(Rotate(Inverse(t.localRot), position - t.localPos));
			return position;
		}

		public Vector3 TransformVector(Vector3 vector) {
			for (Transform t = this; t is not null; t = t.parentT) vector = Rotate(t.localRot, Vector3.Scale(t.localScl, vector));
			return vector;
		}

		public Vector3 InverseTransformVector(Vector3 vector) {
			foreach (Transform t in Chain()) vector = t.Unscale(Rotate(Inverse(t.localRot), vector));
			return vector;
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return Rotate(rotation, direction);
		}

		public Vector3 InverseTransformDirection(Vector3 direction) {
			return Rotate(Inverse(rotation), direction);
		}

		List<Transform> Chain() {
			var chain = new List<Transform>();
			for (Transform t = this; t is not null; t = t.parentT) chain.Insert(0, t);
			return chain;
		}

		Vector3 Unscale(Vector3 v) {
			return new Vector3(Divide(v.x, localScl.x), Divide(v.y, localScl.y), Divide(v.z, localScl.z));
		}

		static float Divide(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		static float Reciprocal(float s) {
			return Divide(1f, s);
		}

		static Quaternion Mul(Quaternion a, Quaternion b) {
			Quaternion r = default;
			r.w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z;
			r.x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y;
			r.y = a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z;
			r.z = a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x;
			return r;
		}

		static Quaternion Inverse(Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			Quaternion r = default;
			if (n == 0f) return r;
			r.x = -q.x / n;
			r.y = -q.y / n;
			r.z = -q.z / n;
			r.w = q.w / n;
			return r;
		}

		static Vector3 Rotate(Quaternion q, Vector3 v) {
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}
	}
}
