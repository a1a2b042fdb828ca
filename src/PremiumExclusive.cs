/*
 * Activates scene objects by account tier each time the component is enabled. Every listed object
 * is first deactivated, then only the groups whose condition holds are turned back on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controller inside scene that hides certain objects depending on whether the player is Ad or Pay-Free
/// </summary>
public class PremiumExclusive : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _freeOnly;

    [SerializeField]
    private List<GameObject> _premiumOnly;

    [SerializeField]
    private List<GameObject> _adFreeOnly;

    void OnEnable()
    {
        Hide(_freeOnly);
        Hide(_premiumOnly);
        Hide(_adFreeOnly);

        Test(_freeOnly, !GameController.IsPremium && !GameController.IsAdFree);
        Test(_premiumOnly, GameController.IsPremium);
        // A player who is both premium and ad-free sees only the premium group, because the
        // ad-free group excludes premium players.
        Test(_adFreeOnly, GameController.IsAdFree && !GameController.IsPremium);
    }

    void Hide(List<GameObject> gameObjects)
    {
        gameObjects.ForEach(go => go.SetActive(false));
    }

    void Test(List<GameObject> gameObjects, bool condition)
    {
        if (condition)
        {
            gameObjects.ForEach(go => go.SetActive(true));
        }
    }
}
