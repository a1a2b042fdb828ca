// Stand-in for the Unity engine's colliders, Rigidbody, Joint, Collision, RaycastHit and Physics (headless): ray and overlap tests against the shapes, no simulation.
using System;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	public abstract class Collider : Component
	{
		// The first hit of the ray on this collider's shape within maxDistance; a ray that starts inside misses.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			if (!Intersect(ray, out distance) || distance > maxDistance)
			{
				return false;
			}
			hitInfo.point = ray.GetPoint(distance);
			return true;
		}

		internal abstract bool Intersect(Ray ray, out float distance);

		internal abstract bool Overlaps(Vector3 center, float radius);
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		// Slab test in the box's own space; the local parameter is the world distance, since the map is affine.
		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin) - m_Center;
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 half = m_Size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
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
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (float.IsNegativeInfinity(enter) || enter > exit || enter < 0f)
			{
				return false;
			}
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

	// The engine's default sphere: radius 0.5 about the object's origin, growing with its largest scale axis.
	public class SphereCollider : Collider
	{
		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return 0.5f * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}

		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			float r = WorldRadius;
			Vector3 oc = ray.origin - transform.position;
			float b = Vector3.Dot(oc, ray.direction);
			float q = oc.sqrMagnitude - r * r;
			float disc = b * b - q;
			if (q <= 0f || disc < 0f)
			{
				return false;
			}
			distance = -b - Mathf.Sqrt(disc);
			return distance >= 0f;
		}

		internal override bool Overlaps(Vector3 center, float radius)
		{
			float r = WorldRadius + radius;
			return (transform.position - center).sqrMagnitude <= r * r;
		}
	}

	public class Rigidbody : Component
	{
		[SerializeField] bool m_IsKinematic;

		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }

		// No simulation step: the body is put there at once.
		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		public void Sleep()
		{
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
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
		// Every collider on an active object whose shape touches the sphere.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Array.FindAll((Collider[])Object.FindObjectsOfType(typeof(Collider)), c => c.Overlaps(position, radius));
		}
	}
}
