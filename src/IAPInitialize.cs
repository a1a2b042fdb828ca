/*
 * Shows an in-app product's price and dims its purchase group once the product has a receipt. It
 * refreshes on each enable. With no controller, it shows a localized no-price string and disables
 * the group.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class IAPInitialize : MonoBehaviour
{
    [FormerlySerializedAs("iap")]
    [SerializeField]
    private IAPItem _iapItem;
    [FormerlySerializedAs("text")]
    [SerializeField]
    private Text _priceText;
    [SerializeField]
    private CanvasGroup _group;

    void OnEnable()
    {
        if (IAPController.Instance != null)
        {
            // If the controller exists but returns no product, the text and group keep whatever
            // state they had before.
            var p = IAPController.Instance.GetProduct(_iapItem);
            if (p != null)
            {
                _priceText.text = p.Price;
                GroupEnabled(!p.hasReceipt);
            }
        }
        else
        {
            _priceText.text = GameLocalization.GetString("NO_PRICE");
            GroupEnabled(false);
        }
    }

    private void GroupEnabled(bool enabled)
    {
        if (_group != null)
        {
            _group.interactable = enabled;
            // Half alpha marks the group as unavailable, and a missing group is ignored.
            _group.alpha = enabled ? 1f : .5f;
        }
    }
}
