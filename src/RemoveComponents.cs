/*
 * On Awake, destroys every listed Behaviour if removalActive is set and the list exists, then
 * destroys itself if destroySelf is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RemoveComponents : MonoBehaviour
{
	public bool destroySelf = true;

	public bool removalActive = true;

	public List<Behaviour> behaviours;

	private void Awake()
	{
		if (removalActive && behaviours != null)
		{
			behaviours.ForEach(delegate(Behaviour b)
			{
				UnityEngine.Object.Destroy(b);
			});
		}
		if (destroySelf)
		{
			UnityEngine.Object.Destroy(this);
		}
	}
}
