/*
 * Pulses the object's scale between 0.75 and 1 along a sine wave.
 */
using UnityEngine;

public class PulseWidget : MonoBehaviour
{
	public float speed = 1f;
	
	void Update ()
	{
		transform.localScale = Vector3.one * (Mathf.Sin(Time.time*speed)*0.125f + 0.875f);
	}
}
