using UnityEngine;

/// <summary>
/// Sets the object's own material instance to black at start.
/// </summary>
public class TextShadow : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.GetComponent<Renderer>().material.color = Color.black;
	}
}
