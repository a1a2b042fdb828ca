/*
 * Locked-world panel: Show makes it visible only for worlds not unlocked by stars, and SetWorld
 * fills in the title, star counts and purchase buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedWorld : MonoBehaviour
{
    [SerializeField]
    private Text label;
    [SerializeField]
    private Button _premiumButton;
    [SerializeField]
    private Button _worldButton;
    [SerializeField]
    private Text starsAmount;
    [SerializeField]
    private Text starsRequired;

    public bool Show(int world)
    {
        Debug.Log(Arena.Instance.levels.WorldIsStarUnlocked(world));
        gameObject.SetActive(!Arena.Instance.levels.WorldIsStarUnlocked(world));
        SetWorld(world);
        return gameObject.activeSelf;
    }

    public void SetWorld(int world)
    {
        // World indices are zero-based, so world 1 is labelled 2.
        label.text = string.Format(GameLocalization.GetString("WORLD_LOCKED"), world + 1);

        // The purchased-world count picks the required-star entry: 0 bought gives -1, clamped to
        // the first entry, and 5 bought against three entries clamps to the last.
        int idx = Mathf.Clamp(((int)GameController.NumPurchasedWorlds) - 1, 0, Arena.Instance.levels.worlds[world].requiredStars.Count - 1);

        starsAmount.text = ProfileController<Profiles, Profile>.CurrentProfile.TotalStars.ToString();
        starsRequired.text = Arena.Instance.levels.worlds[world].requiredStars[idx].ToString();

        // Clearing listeners first stops repeated SetWorld calls from stacking purchase handlers.
        _premiumButton.onClick.RemoveAllListeners();
        _premiumButton.onClick.AddListener(IAPController.BuyPremium);

        _worldButton.onClick.RemoveAllListeners();
        // Only worlds 1 to 3 get a purchase action, and any other index leaves the world button
        // without a listener.
        switch (world)
        {
            case 1:
                _worldButton.onClick.AddListener(IAPController.BuyWorld02);
                break;
            case 2:
                _worldButton.onClick.AddListener(IAPController.BuyWorld03);
                break;
            case 3:
                _worldButton.onClick.AddListener(IAPController.BuyWorld04);
                break;
        }
    }
}
