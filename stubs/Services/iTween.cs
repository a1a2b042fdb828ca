// Stand-in for the iTween tweening library (headless): only Stop is called; it removes the tweens running on the target.
using UnityEngine;

public class iTween : MonoBehaviour
{
	// Each tween is an iTween component on its object; stopping one destroys it.
	public static void Stop(GameObject target, bool includechildren)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			Destroy(tween);
		if (includechildren)
		{
			foreach (Transform child in target.transform)
				Stop(child.gameObject, true);
		}
	}
}
