/*
 * On start, destroys every active object tagged EditorOnly.
 */
using UnityEngine;

public class DeleteEditorOnly : MonoBehaviour {
	
	void Start () {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("EditorOnly");
		for (int i = 0; i < objs.Length; i++) {
			Object.Destroy(objs[i]);
		}
	}
}
