/*
 * Swaps a TextMesh's font to the current locale's font, loaded from the Resources "fonts/" folder.
 * "Ashcan BB" is used when the locale names no font. Unless locked, the character size is scaled
 * by the locale's font size. UpdateAllFonts reapplies this to every active switcher after a
 * language change, and each switcher also applies it once in Start.
 */
using UnityEngine;

public class LocalizedFontSwitcher : MonoBehaviour
{
    public bool lockCharacterSize = false;
    float characterSize;

    // Properties
    //-----------
    public TextMesh textMesh { get { return GetComponent<TextMesh>(); } }

    public static void UpdateAllFonts()
    {
        LocalizedFontSwitcher[] switchers = (LocalizedFontSwitcher[])FindObjectsOfType(typeof(LocalizedFontSwitcher));
        foreach(LocalizedFontSwitcher switcher in switchers)
        {
            switcher.UpdateFont();
        }
    }

    void Awake()
    {
        // Keeps the authored size so repeated updates scale from it instead of compounding: base
        // 0.1 with a locale size of 1.5 gives 0.15 every time.
        characterSize = textMesh.characterSize;
    }

    void Start()
    {
        UpdateFont();
    }

    void UpdateFont()
    {
        Font font;
        string fontName = GameLocalization.Instance.currentLocale.fontName;
        if(fontName == null || fontName == string.Empty)
        {
            font = (Font)Resources.Load("fonts/Ashcan BB");
        }
        else
        {
            font = (Font)Resources.Load("fonts/" + fontName);
        }

        // A font that fails to load leaves the text as it was.
        if(font == null || textMesh == null)
        {
            return;
        }

        textMesh.font = font;

        if(!lockCharacterSize)
            textMesh.characterSize = characterSize * GameLocalization.Instance.currentLocale.fontSize;

        // The renderer's material must use the new font's atlas texture, or the glyphs would
        // sample the old font's texture.
        GetComponent<Renderer>().material.mainTexture = font.material.mainTexture;
    }
}
