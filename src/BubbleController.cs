/*
 * The single active bubble host. It projects game-world points into its own local space through
 * the UI camera, reports whether a screen point hits a Selectable UI element, and spawns and shows
 * bubbles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class BubbleController : MonoBehaviour {

	private static BubbleController _instance;
	public static BubbleController Instance { get { return _instance; } }

	public Camera uiCamera;
	public Camera gameCamera;

	public float depth;
	public bool debug;

	private EventSystem _system;

	public bool RaycastUI (Vector3 screenPosition) {
		if (_system == null) _system = FindObjectOfType<EventSystem>();
		var data = new PointerEventData(_system);
		data.position = screenPosition;
		var results = new List<RaycastResult>();
		_system.RaycastAll(data, results);
		// Only hits on objects with a Selectable count, so non-interactive UI hits are ignored.
		results.RemoveAll(res => res.gameObject.GetComponent<Selectable>() == null);
		return results.Count > 0;
	}

	private void OnEnable() {
		// The first enabled controller becomes Instance, and only that one clears it when
		// disabled.
		if (_instance == null) _instance = this;
	}

	private void OnDisable() {
		if (_instance == this) _instance = null;
	}

	public void Clear() {
		Bubble.CloseAll();
	}

	public Vector3 GetCameraPosition(Vector3 position) {
		var pos = gameCamera.WorldToScreenPoint(position);
		// Example: a point 20 units in front of the game camera with depth 0.1 ends up 2 units in
		// front of the UI camera, at the same screen position.
		pos.z *= depth;
		pos = uiCamera.ScreenToWorldPoint(pos);
		return transform.InverseTransformPoint(pos);
	}

  public Vector3 GetViewportPosition(Vector3 position) {
    return gameCamera.WorldToViewportPoint(position);
  }

	public Bubble ShowBubble(string text, Vector3 position, Color color, int arrowSide, float justification, Action callback) {
		var go = ObjectFactory.Prefetch("Bubble").Parent(transform).Spawn();
		var bubble = Bubble.Get(go);
		bubble.Show(text, position, color, arrowSide, justification, callback);
		return bubble;
	}
}
