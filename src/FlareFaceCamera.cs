using UnityEngine;

public class FlareFaceCamera : MonoBehaviour {
	// Update is called once per frame
	void Update () {
        // Turns the object toward the main camera every frame; Camera.main must exist.
        transform.LookAt(Camera.main.transform);
	}
}
