/*
 * Button for one locale: Setup stores the locale and shows its flag, and a click asks the
 * localization singleton to load that locale's language code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LanguageButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image _flag;

    private GameLocalization.Locale _locale;

    public void OnPointerClick(PointerEventData eventData)
    {
        GameLocalization.Instance.LoadLanguage(_locale.languageCode);
    }

    public void Setup(GameLocalization.Locale locale)
    {
        _locale = locale;
        _flag.sprite = locale.flag;
    }
}
