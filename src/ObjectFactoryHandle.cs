using UnityEngine;

/// <summary>
/// A prefetched ObjectFactory instance waiting to be spawned: the placement set here is applied
/// by Spawn, parent first (none puts it at the scene's root), then position and rotation.
/// </summary>
public class ObjectFactoryHandle
{
	readonly GameObject _instance;
	Transform _parent;
	bool _identity;
	Vector3? _position;
	Vector3? _localPosition;
	Quaternion? _rotation;

	public ObjectFactoryHandle(GameObject instance)
	{
		_instance = instance;
	}

	public ObjectFactoryHandle Parent(Transform parent)
	{
		_parent = parent;
		return this;
	}

	public ObjectFactoryHandle Position(Vector3 position)
	{
		_position = position;
		return this;
	}

	public ObjectFactoryHandle LocalPosition(Vector3 localPosition)
	{
		_localPosition = localPosition;
		return this;
	}

	public ObjectFactoryHandle Rotation(Quaternion rotation)
	{
		_rotation = rotation;
		return this;
	}

	/// <summary>
	/// Spawns at the parent's origin, unrotated.
	/// </summary>
	public ObjectFactoryHandle Identity()
	{
		_identity = true;
		return this;
	}

	/// <summary>
	/// A component of the instance, which can be set up before it is spawned.
	/// </summary>
	public T GetComponent<T>()
	{
		return _instance.GetComponent<T>();
	}

	public GameObject Spawn()
	{
		Transform transform = _instance.transform;
		transform.SetParent(_parent);
		if (_identity)
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
		if (_position.HasValue)
		{
			transform.position = _position.Value;
		}
		if (_localPosition.HasValue)
		{
			transform.localPosition = _localPosition.Value;
		}
		if (_rotation.HasValue)
		{
			transform.rotation = _rotation.Value;
		}
		_instance.SetActive(true);
		foreach (ISpawnable spawnable in _instance.GetComponentsInChildren<ISpawnable>(true))
		{
			spawnable.OnSpawn();
		}
		return _instance;
	}
}
