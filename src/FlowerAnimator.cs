/*
 * Holds inspector references to flower, stem, effect parent and loot particle objects.
 */
using UnityEngine;

public class FlowerAnimator : MonoBehaviour {
	public Transform flower;
	public Transform stem;
	public Transform effectParent;
	public GameObject lootParticles;
}
