using UnityEngine;

/// <summary>
/// Holds a level's help objects as its children; Arena makes one from the level's data.
/// </summary>
public class HelpManager : MonoBehaviour
{
	/// <summary>
	/// Hides the help of every level's manager.
	/// </summary>
	public static void HideAll()
	{
		foreach (HelpManager manager in FindObjectsOfType(typeof(HelpManager)))
		{
			manager.gameObject.SetActive(false);
		}
	}
}
