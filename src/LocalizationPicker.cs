/*
 * Lets the player pick a language by clicking left and right arrow colliders. Each step applies
 * the new language at once. Return saves the shown language code to PlayerPrefs under "Language"
 * and loads the scene named by level. Start fills the locale list from localizationData and
 * selects the saved code, or the first entry. The Current setter is where the language, fonts,
 * strings and flag texture are reloaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationPicker : MonoBehaviour
{
    public GameLocalization localizationData;
    public Renderer flag;
    public TextMesh languageLabel;
    public Collider left;
    public Collider right;
    public string level;
    public Color colDefault = Color.white;
    public Color colHighlight = Color.grey;
    bool mouseDownL = false;
    bool mouseDownR = false;
    List<GameLocalization.Locale> _locales = new List<GameLocalization.Locale>();
    private int _current;

    /// <summary>
    /// Unchanged values are ignored, and negative values change the index without loading anything.
    /// Start sets -1 first because _current begins at 0; without that reset, a saved choice at
    /// index 0 would never be applied.
    /// </summary>
    public int Current
    {
        get { return _current; }
        set
        {
            if(_current != value)
            {
                _current = value;
                if(value >= 0)
                {
                    GameLocalization.Instance.LoadLanguage(this.Locale.languageCode);
                    LocalizedFontSwitcher.UpdateAllFonts();
                    GameLocalization.UpdateStrings();
                    flag.material.mainTexture = Locale.flag.texture;
                }
            }
        }
    }

    public GameLocalization.Locale Locale
    {
        get
        {
            // Reads the list at _current, so _current must be a valid index when this is used.
            if (_locales != null)
            {
                return _locales[_current];
            }
            else
                return null;
        }
    }

    void Accept()
    {
        PlayerPrefs.SetString("Language", this.Locale.languageCode);
        PlayerPrefs.Save();
        UnityEngine.SceneManagement.SceneManager.LoadScene(this.level);
    }

    void Start()
    {
        localizationData.GetSupportedLocales(_locales);
        Current = -1;
        // Falls back to "en-GB" when nothing has been saved.
        string currentLocale = PlayerPrefs.GetString("Language", "en-GB");
        for(int i = 0; i < _locales.Count; i++)
        {
            if(currentLocale == _locales[i].languageCode)
            {
                Current = i;
                break;
            }
        }
        // A saved language that is not listed starts the picker on the first one listed.
        if(_current < 0)
            Current = 0;

        UpdateLabel();
    }

    /// <summary>
    /// A press and release on an arrow steps to the previous or next language, the pressed arrow
    /// lit meanwhile; Return accepts the language shown.
    /// </summary>
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // A press records which arrow was under the pointer. A release steps only if that same
        // arrow is still hit, so dragging off an arrow cancels the step.
        if(Input.GetMouseButtonDown(0))
        {
            mouseDownL = left.Raycast(ray, out hit, float.MaxValue);
            mouseDownR = right.Raycast(ray, out hit, float.MaxValue);
        }
        left.GetComponent<Renderer>().material.color = mouseDownL ? colHighlight : colDefault;
        right.GetComponent<Renderer>().material.color = mouseDownR ? colHighlight : colDefault;
        if(Input.GetMouseButtonUp(0))
        {
            if(mouseDownL && left.Raycast(ray, out hit, float.MaxValue))
                Current = (_current + _locales.Count - 1) % _locales.Count;
            if(mouseDownR && right.Raycast(ray, out hit, float.MaxValue))
                Current = (_current + 1) % _locales.Count;
            mouseDownL = mouseDownR = false;
            // The label is refreshed on every release, whether or not the language changed.
            UpdateLabel();
        }
        if(Input.GetKeyUp(KeyCode.Return))
            Accept();
    }

    void UpdateLabel()
    {
        languageLabel.text = string.Format("{0}", this.Locale.fullname);
    }
}
