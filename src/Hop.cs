using UnityEngine;
using System.Collections;

/// <summary>
/// Hops a figure from where it stands to targetPosition: it waits a random delay, then makes one
/// hop of at most hopDistance along the ground in a random time, rising hopHeight at mid-hop, and
/// repeats until it lands on the target. Then it asks the demo end for the next figure and goes.
/// </summary>
public class Hop : MonoBehaviour
{
	public DemoEnd end;
	public Vector3 targetPosition;
	public float hopDelayMin;
	public float hopDelayMax;
	public float hopTimeMin;
	public float hopTimeMax;
	public float hopHeight;
	/// <summary>Ground covered by one hop: one tile.</summary>
	const float hopDistance = 1f;

	IEnumerator Start()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(hopDelayMin, hopDelayMax));

			Vector3 from = transform.position;
			Vector3 toTarget = targetPosition - from;
			Vector3 to = toTarget.magnitude <= hopDistance ? targetPosition : from + toTarget.normalized * hopDistance;
			float duration = Random.Range(hopTimeMin, hopTimeMax);

			for (float time = 0; time < duration; time += Time.deltaTime)
			{
				float t = time / duration;
				// A parabola through 0 at both ends and hopHeight at t = 0.5.
				transform.position = Vector3.Lerp(from, to, t) + Vector3.up * (hopHeight * 4f * t * (1f - t));
				yield return null;
			}
			transform.position = to;

			if ((targetPosition - to).sqrMagnitude == 0)
			{
				break;
			}
		}

		end.gameObject.SendMessage("StartAnimation", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
