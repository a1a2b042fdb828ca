using UnityEngine;
public class GameStateInit : MonoBehaviour 
{
	public GameObject gameStatePrefab;
	public string postEvent;

	void Awake()
	{
			// Instance always returns null, so this branch runs every time.
			if(GameState.Instance == null)
			{
				Instantiate(gameStatePrefab);
				// With Instance null, this line throws after the prefab is created.
				GameState.Instance.name = "GameState";
			}
	}

	void LateUpdate()
	{
		// Removes this initializer after its first frame; Awake has already run.
		Destroy(gameObject);
	}
}
