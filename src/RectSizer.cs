/*
 * Start and Update are empty, so this component changes nothing at runtime.
 */
using UnityEngine;

public class RectSizer : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
