// Stand-in for the Unity engine's colliders, Rigidbody, Joint, Collision, RaycastHit and Physics (headless): ray and overlap tests against the shapes, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// World box around the shape.
		public abstract Bounds bounds { get; }

		// The first hit of the ray on this collider's shape within maxDistance; a ray that starts inside misses.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!m_Enabled || !Intersect(ray, out distance, out normal) || distance > maxDistance)
			{
				return false;
			}
			hitInfo.point = ray.GetPoint(distance);
			hitInfo.normal = normal;
			hitInfo.distance = distance;
			hitInfo.collider = this;
			return true;
		}

		internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);

		internal abstract bool Overlaps(Vector3 center, float radius);

		internal bool Live { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 half = m_Size * 0.5f;
				Bounds world = new Bounds(m.MultiplyPoint3x4(m_Center - half), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(m.MultiplyPoint3x4(m_Center + Vector3.Scale(half, new Vector3((i & 1) != 0 ? 1f : -1f, (i & 2) != 0 ? 1f : -1f, (i & 4) != 0 ? 1f : -1f))));
				}
				return world;
			}
		}

		// Slab test in the box's own space; the local parameter is the world distance, since the map is affine.
		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin) - m_Center;
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 half = m_Size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < -half[i] || o[i] > half[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
				}
				exit = Math.Min(exit, t2);
			}
			if (axis < 0 || enter > exit || enter < 0f)
			{
				return false;
			}
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			// Normals go through the inverse transpose of the local-to-world map.
			normal = toLocal.transpose.MultiplyVector(n).normalized;
			distance = enter;
			return true;
		}

		internal override bool Overlaps(Vector3 center, float radius)
		{
			Vector3 local = transform.worldToLocalMatrix.MultiplyPoint3x4(center) - m_Center;
			Vector3 half = m_Size * 0.5f;
			Vector3 closest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
			return (transform.localToWorldMatrix.MultiplyPoint3x4(closest + m_Center) - center).sqrMagnitude <= radius * radius;
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		Vector3 WorldCenter { get { return transform.localToWorldMatrix.MultiplyPoint3x4(m_Center); } }

		// The radius grows with the largest scale axis, as in the engine.
		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return m_Radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}

		public override Bounds bounds { get { float r = WorldRadius * 2f; return new Bounds(WorldCenter, new Vector3(r, r, r)); } }

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			if (q <= 0f || disc < 0f)
			{
				return false;
			}
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f)
			{
				return false;
			}
			distance = t;
			normal = (ray.GetPoint(t) - c).normalized;
			return true;
		}

		internal override bool Overlaps(Vector3 center, float radius)
		{
			float r = WorldRadius + radius;
			return (WorldCenter - center).sqrMagnitude <= r * r;
		}
	}

	public class Rigidbody : Component
	{
		[SerializeField] float m_Mass = 1f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		Vector3 m_Velocity;
		Vector3 m_AngularVelocity;
		bool m_Sleeping;

		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set
			{
				m_Velocity = value;
				m_Sleeping = false;
			}
		}

		public Vector3 angularVelocity
		{
			get { return m_AngularVelocity; }
			set
			{
				m_AngularVelocity = value;
				m_Sleeping = false;
			}
		}

		// No simulation step: the body is put there at once.
		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void Sleep()
		{
			m_Velocity = Vector3.zero;
			m_AngularVelocity = Vector3.zero;
			m_Sleeping = true;
		}

		public bool IsSleeping() { return m_Sleeping; }

		public void WakeUp()
		{
			m_Sleeping = false;
		}
	}

	public class Joint : Component
	{
		[SerializeField] Rigidbody m_ConnectedBody;

		public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
	}

	public class Collision
	{
	}

	public static class Physics
	{
		// Every enabled collider on an active object whose shape touches the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				if (c.Live && c.Overlaps(position, radius))
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}
	}
}
