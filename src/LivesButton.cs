/*
 * Shows the current profile's life count plus a fixed extra. It refreshes on enable and whenever
 * the arena reports a used life while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivesButton : MonoBehaviour
{
    [SerializeField]
    protected Text _livesText;
    [SerializeField]
    protected int _inTheSpout = 1;

    void OnEnable()
    {
        Arena.onUsedLife.AddListener(HandleUsedLife);
        HandleUsedLife();
    }

    void OnDisable()
    {
        Arena.onUsedLife.RemoveListener(HandleUsedLife);
    }

    void HandleUsedLife()
    {
        if (ProfileController<Profiles, Profile>.HasCurrentProfile)
        {
            // With the default extra of 1, a profile holding 2 lives shows 3, and without a
            // current profile the text is left unchanged.
            _livesText.text = (ProfileController<Profiles, Profile>.CurrentProfile.GetPlayerLivesCount() + _inTheSpout).ToString();
        }
    }
}
