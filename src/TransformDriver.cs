/*
 * On each physics step, copies the driver's rotation with its X angle multiplied by factor: with X
 * at 30 and the default factor, X becomes -30.
 */
using UnityEngine;

public class TransformDriver : MonoBehaviour
{
	#region Variables

	public Transform driver;
	public float factor = -1;

	#endregion

	#region Unity Methods

	private void FixedUpdate()
	{
		Vector3 rot = driver.rotation.eulerAngles;
		rot.x *= factor;

		transform.rotation = Quaternion.Euler(rot);
	}

	#endregion
}
