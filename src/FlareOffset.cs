using UnityEngine;

public class FlareOffset : MonoBehaviour {
	public float offset = 1;
	// Update is called once per frame
	void Update () {
		// Viewport 0..1 is mapped to -1..1, with Y flipped, so the flare moves away from the
		// screen centre opposite the parent, scaled by offset.
		Vector3 sp = Camera.main.WorldToViewportPoint(transform.parent.position);
		sp.x = sp.x*2 - 1;
		sp.y = -(sp.y*2 - 1);
		sp.z = 0;

		transform.localPosition = sp * offset;
	}
}
