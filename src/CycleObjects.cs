/*
 * Shows one object of a set at a time and steps to the next one each time Space is released,
 * wrapping at the end.
 */
using UnityEngine;

public class CycleObjects : MonoBehaviour {
	
	public GameObject[] objects;
	
	// Use this for initialization
	void Start () {
		// Every object is made kinematic, sent StartTile and hidden before the first one is shown.
		foreach (GameObject go in objects) {
			Rigidbody[] rbs = go.GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody rb in rbs) {
				rb.isKinematic = true;
			}
			go.SendMessage("StartTile", SendMessageOptions.DontRequireReceiver);
			go.SetActive(false);
		}
		objects[0].SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.Space)) {
			int selected = 0;
			for (int i=0; i < objects.Length; ++i) {
				if (objects[i].activeInHierarchy) {
					selected = i;
				}
				objects[i].SetActive(false);
			}
			
			// With three objects and the last active, selected wraps from 2 to 0; if none was
			// active it stays 0, so the second is shown.
			selected = (selected + 1) % objects.Length;
			
			objects[selected].SetActive(true);
			objects[selected].SendMessage("IdleAnimations", SendMessageOptions.DontRequireReceiver);
			
		}
	}
}
