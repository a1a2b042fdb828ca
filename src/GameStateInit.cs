/*
 * Creates the GameState prefab when no instance exists, then destroys its own object.
 */
using UnityEngine;
public class GameStateInit : MonoBehaviour 
{
	public GameObject gameStatePrefab;
	public string postEvent;

	void Awake()
	{
			if(GameState.Instance == null)
			{
				Instantiate(gameStatePrefab);
				// Instantiate runs the new object's Awake at once, so Instance is already set
				// here.
				GameState.Instance.name = "GameState";
			}
	}

	void LateUpdate()
	{
		Destroy(gameObject);
	}
}
