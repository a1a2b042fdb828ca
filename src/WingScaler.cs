using UnityEngine;
using System.Collections.Generic;

public class WingScaler : MonoBehaviour {
	public Animator animator;
	public List<AnimationClipPair> overrideClips;
	public float animatorSpeed = 1.0f;
	protected float phase;
	private AnimatorOverrideController _override;
	private RuntimeAnimatorController _runtime;
	
	/// <summary>
	/// Wraps the current controller in an override controller so each listed clip pair replaces its
	/// original; overrideClips must be non-null.
	/// </summary>
	void Awake () {
		_runtime = animator.runtimeAnimatorController;
		_override = new AnimatorOverrideController ();
		_override.runtimeAnimatorController = _runtime;
		_override.clips = overrideClips.ToArray();
		animator.runtimeAnimatorController = _override;
		animator.speed = animatorSpeed;
	}
	
	/// <summary>
	/// The override controller was created in code, so it is destroyed along with this component.
	/// </summary>
	void OnDestroy() {
		Destroy (_override);
	}
	
	/// <summary>
	/// Reapplied every frame so later changes to animatorSpeed take effect.
	/// </summary>
	void Update () {
		animator.speed = animatorSpeed;
	}
	
	/// <summary>
	/// Fills in an Animator from this object or its children when none is assigned.
	/// </summary>
	void OnValidate() {
		if (animator == null) {
			animator = GetComponentInChildren<Animator>();
		}
	}
}
