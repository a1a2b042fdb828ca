/*
 * Places the two controls at -size and +size on local x, both on enable and on inspector edits.
 */
using UnityEngine;

public class ButtonSize : MonoBehaviour {

	public Transform leftControl;
	public Transform rightControl;
	public float size = 0.5f;

	void OnEnable () {
		Layout ();
	}

	void Layout () {
		leftControl.localPosition = Vector3.left*size;
		rightControl.localPosition = Vector3.right*size;
	}

	void OnValidate () {
		Layout ();
	}
	
	
}
