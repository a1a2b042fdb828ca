using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a level's help objects as its children; Arena makes one from the level's data.
/// </summary>
public class HelpManager : MonoBehaviour
{
	private static List<HelpManager> _shown = new List<HelpManager>();

	void OnEnable()
	{
		_shown.Add(this);
	}

	void OnDisable()
	{
		_shown.Remove(this);
	}

	/// <summary>
	/// Hides the help of every level's manager.
	/// </summary>
	public static void HideAll()
	{
		foreach (HelpManager manager in _shown.ToArray())
		{
			manager.gameObject.SetActive(false);
		}
	}
}
