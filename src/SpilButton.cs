/*
 * Requests more-apps content on each enable, and GotoSpil asks the same singleton to show it.
 */
using UnityEngine;

public class SpilButton : MonoBehaviour
{
	void OnEnable()
	{
		SpilGames.Unity.Spil.Instance.RequestMoreApps();
	}

    public void GotoSpil()
    {
        Debug.Log("Going to SPIL");
        SpilGames.Unity.Spil.Instance.PlayMoreApps();
    }
}
