/*
 * Keeps a kinematic Rigidbody at its parent's position. During physics steps it moves there with
 * MovePosition, and in the editor outside play mode the transform is snapped directly. A
 * serialized _parent overrides the transform parent.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Rigidbody))]
public class BindRigidbody : MonoBehaviour {
	
	[SerializeField]
	private Transform _parent;
	private Rigidbody _rigidbody;
	private Transform parent { get { return _parent == null ? transform.parent : _parent; } }
	
	void FixedUpdate () {
		if (_rigidbody == null) {
			_rigidbody = GetComponent<Rigidbody>();
			_rigidbody.isKinematic = true;
		}
		if (parent != null) {
			_rigidbody.MovePosition(parent.position);
		}
	}
	
	void Update () {
		if (Application.isEditor && !Application.isPlaying && parent != null) {
			transform.position = parent.position;

		}
	}
	
}
