/*
 * Hides the system cursor as soon as this object wakes.
 */
using UnityEngine;

public class DisableCursorOnMobile : MonoBehaviour {
	private bool _visible = false;
	
	private static Texture2D _cursorTex = null;
	
	void Awake() {
		Cursor.visible = false;
	}
}
