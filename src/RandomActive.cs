using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomActive : MonoBehaviour
{
	public List<GameObject> gameObjects;
	public int minActive;
	public int maxActive;

	private void Reset()
	{
		gameObjects = new List<GameObject>();
		foreach (Transform item in base.transform)
		{
			gameObjects.Add(item.gameObject);
		}
		maxActive = gameObjects.Count;
	}

	private void OnEnable()
	{
		Messenger.AddListener<MessageSetSeason>(HandleSeason, 0);
		ApplyRandomActive();
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<MessageSetSeason>(HandleSeason);
	}

	private void HandleSeason(MessageSetSeason message)
	{
		ApplyRandomActive();
	}

	private void ApplyRandomActive()
	{
		foreach (GameObject gameObject in gameObjects)
		{
			gameObject.SetActive(false);
		}
		List<GameObject> list = new List<GameObject>(gameObjects.ToArray());
		// Shuffles a copy by a random key for each entry, so the first count entries of the copy are a
		// random subset, each entry as likely as another.
		list = list.OrderBy((GameObject x) => Random.value).ToList();
		// Picks a count in the inclusive range minActive..maxActive; Random.Range on ints excludes
		// its upper bound, hence the +1. A count above the list size throws.
		int count = Random.Range(minActive, maxActive + 1);
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			list[i].SetActive(true);
		}
	}
}
