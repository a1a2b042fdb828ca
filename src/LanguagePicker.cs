/*
 * Builds one language button per supported locale by cloning a prototype, then hands the clones to
 * the grid layout to arrange.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguagePicker : MonoBehaviour
{
    [SerializeField]
    private GridLayout _layout;
    [SerializeField]
    private LanguageButton _prototype;

    private List<GameLocalization.Locale> _locales = new List<GameLocalization.Locale>();
    private List<LanguageButton> _buttons = new List<LanguageButton>();

    void Start()
    {
        GameLocalization.Instance.GetSupportedLocales(_locales);
        // The prototype stays hidden and each clone is activated on its own, so only buttons for
        // real locales appear.
        _prototype.gameObject.SetActive(false);
        LanguageButton button = null;
        for (var i = 0; i < _locales.Count; i++)
        {
            button = Instantiate(_prototype, _prototype.transform.parent);
            // Copying the local transform starts each clone where the prototype sits under the
            // same parent, and the layout then repositions it.
            button.transform.localPosition = _prototype.transform.localPosition;
            button.transform.localRotation = _prototype.transform.localRotation;
            button.transform.localScale = _prototype.transform.localScale;
            button.gameObject.SetActive(true);
            button.Setup(_locales[i]);
            _buttons.Add(button);
        }
        // With no supported locales, the layout receives an empty list.
        _layout.SetObjects(_buttons.ConvertAll<GameObject>(delegate(LanguageButton b)
        {
            return b.gameObject;
        }));
    }
}
