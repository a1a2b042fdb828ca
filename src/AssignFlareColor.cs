/*
 * On spawn, gives every listed particle system the Wisp's flare colour with its alpha replaced. In
 * the editor, an empty list is filled from all children, inactive ones included.
 */
using UnityEngine;

public class AssignFlareColor : MonoBehaviour, ISpawnable {

	public ParticleSystem[] systems;
	public float alpha = 1f;

	public void OnSpawn() {
		Color color = Wisp.instance.flareColor;
		color.a = alpha;
		foreach (var s in systems) {
			s.startColor = color;
		}
	}

	public void OnRecycle() {}

	private void OnValidate() {
		if (systems == null || systems.Length == 0) {
			systems = GetComponentsInChildren<ParticleSystem>(true);
		}
	}
}
