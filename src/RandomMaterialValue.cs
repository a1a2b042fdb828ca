/*
 * Sets one shader float on this renderer's own material to a random value in [minValue, maxValue]
 * at Start, then removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomMaterialValue : MonoBehaviour
{
	public string property;

	public float minValue;

	public float maxValue = 1f;

	private void Start()
	{
		GetComponent<Renderer>().material.SetFloat(property, Random.Range(minValue, maxValue));
		Object.Destroy(this);
	}
}
