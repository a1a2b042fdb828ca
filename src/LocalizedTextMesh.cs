/*
 * Fills a TextMesh with the localized string for stringId each time the component is enabled.
 * UpdateTextLanugage refreshes every active instance, for use after a language change.
 */
using UnityEngine;

public class LocalizedTextMesh : MonoBehaviour
{
    public string text;
    public string stringId;

    // Properties
    //-----------
    public TextMesh textMesh { get { return GetComponent<TextMesh>(); } }
    public float fontSize { get { return textMesh.fontSize; } }

    // Static Methods
    //---------------

    public static void UpdateTextLanugage()
    {
        LocalizedTextMesh[] texts = (LocalizedTextMesh[])FindObjectsOfType(typeof(LocalizedTextMesh));
        foreach(LocalizedTextMesh text in texts)
        {
            text.UpdateText();
        }
    }

    // Mono Behaviour Methods
    //-----------------------
    void OnEnable()
    {
        UpdateText();
    }

    // Methods
    //--------
    public void UpdateText()
    {
        GameLocalization.GetString(textMesh, stringId);
    }
}
