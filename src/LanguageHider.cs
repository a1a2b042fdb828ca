/*
 * On enable, shows the listed objects only when the supported locales are read and number at least
 * two, so a single locale hides them.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageHider : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _hideObjects;

    void OnEnable()
    {
        var locales = new List<GameLocalization.Locale>();
        var enabled = GameLocalization.Instance.GetSupportedLocales(locales) && locales.Count > 1;
        foreach (var obj in _hideObjects)
        {
            obj.SetActive(enabled);
        }
    }
}
