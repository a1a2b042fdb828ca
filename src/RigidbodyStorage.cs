/*
 * On Awake, records the local pose and kinematic flag of every Rigidbody under this object, plus
 * every child Joint. It moves the bodies back to those poses on enable, on spawn and on
 * MessageSetSeason. A reset detaches every joint's connected body, restores poses, reattaches the
 * joints, then zeros velocities at once and again in two BBJuice.NextThinkFixed callbacks. Valid()
 * rebuilds the snapshot and destroys this component at once if no bodies were found; otherwise it
 * empties both lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RigidbodyStorage : MonoBehaviour, ISpawnable
{
	[Serializable]
	public class Store
	{
		public Transform transform;

		public Rigidbody rigidbody;

		public Vector3 localPosition;

		public Quaternion localRotation;

		public bool isKinematic;

		public Store(Rigidbody rigidbody)
		{
			transform = rigidbody.transform;
			this.rigidbody = rigidbody;
			localPosition = transform.localPosition;
			localRotation = transform.localRotation;
			isKinematic = rigidbody.isKinematic;
		}

		public void Reset(RigidbodyStorage storage)
		{
			// The pose is restored unless the body is kinematic now and the storage is set to
			// ignore kinematic bodies.
			if (!rigidbody.isKinematic || !storage.ignoreKinematic)
			{
				transform.localPosition = localPosition;
				transform.localRotation = localRotation;
				// Velocities are zeroed and the body put to sleep only when it is not kinematic.
				if (!rigidbody.isKinematic)
				{
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
					rigidbody.Sleep();
				}
			}
		}

		public void SetKinematic(bool isKinematic)
		{
			// Only bodies that were non-kinematic at snapshot time can be switched; those stored
			// as kinematic keep their current flag.
			if (!this.isKinematic)
			{
				rigidbody.isKinematic = isKinematic;
			}
		}

		public void ClearVelocities()
		{
			if (!rigidbody.isKinematic)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.Sleep();
			}
		}
	}

	public List<Joint> joints;

	public List<Store> stores;

	public bool ignoreKinematic = true;

	public bool Valid()
	{
		StoreRigidBodies();
		if (stores == null || stores.Count == 0)
		{
			// DestroyImmediate removes the component straight away rather than at the end of the
			// frame.
			UnityEngine.Object.DestroyImmediate(this);
			return false;
		}
		stores = null;
		joints = null;
		return true;
	}

	private void Awake()
	{
		StoreRigidBodies();
	}

	private void OnEnable()
	{
		ResetRigidBodies();
		Messenger.AddListener<MessageSetSeason>(HandleSetSeason, 0);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<MessageSetSeason>(HandleSetSeason);
	}

	public void OnRecycle()
	{
	}

	public void OnSpawn()
	{
		ResetRigidBodies();
	}

	private void HandleSetSeason(MessageSetSeason message)
	{
		ResetRigidBodies();
	}

	private void ResetRigidBodies()
	{
		Dictionary<Joint, Rigidbody> connectedBodies = new Dictionary<Joint, Rigidbody>();
		// Joints are unhooked before poses are restored, and their saved connected bodies are put
		// back afterwards. Each joint appears once in the list, so Add meets no duplicate key.
		joints.ForEach(delegate(Joint j)
		{
			connectedBodies.Add(j, j.connectedBody);
			j.connectedBody = null;
		});
		stores.ForEach(delegate(Store s)
		{
			s.Reset(this);
		});
		joints.ForEach(delegate(Joint j)
		{
			j.connectedBody = connectedBodies[j];
		});
		stores.ForEach(delegate(Store s)
		{
			s.ClearVelocities();
		});
		// Velocities are cleared again in two NextThinkFixed callbacks, passed 1 and 2, after the
		// immediate clear.
		BBJuice.NextThinkFixed(1, delegate
		{
			stores.ForEach(delegate(Store s)
			{
				s.ClearVelocities();
			});
		});
		BBJuice.NextThinkFixed(2, delegate
		{
			stores.ForEach(delegate(Store s)
			{
				s.ClearVelocities();
			});
		});
	}

	private void StoreRigidBodies()
	{
		// The true argument includes inactive children, so disabled bodies and joints are recorded
		// too.
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>(true);
		stores = new List<Store>();
		joints = new List<Joint>(GetComponentsInChildren<Joint>(true));
		foreach (Rigidbody rigidbody in rigidbodies)
		{
			stores.Add(new Store(rigidbody));
		}
	}
}
