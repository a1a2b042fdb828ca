/*
 * Shows one of two texts on a UI Text when the component is enabled, chosen by
 * GameController.isMobile, and can also set its alignment.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformLabel : MonoBehaviour
{
    public Text label;

    [Multiline(5)]
    public string desktopText;

    public bool overrideDesktopPivot;
    public TextAnchor desktopPivot;

    [Multiline(5)]
    public string mobileText;

    public bool overrideMobilePivot;
    public TextAnchor mobilePivot;

    void Reset()
    {
        OnValidate();
    }

    void OnEnable()
    {
        if (label != null)
        {
            label.text = GameController.isMobile ? mobileText : desktopText;

            if (!GameController.isMobile && overrideDesktopPivot)
            {
                label.alignment = desktopPivot;
            }
            else if (GameController.isMobile && overrideMobilePivot)
            {
                label.alignment = mobilePivot;
            }
        }
    }

    void OnValidate()
    {
        // This runs only while no label is assigned. It takes the Text on this object and copies
        // its current text into both fields, so the label keeps its text until one is edited.
        if (label == null)
        {
            label = GetComponent<Text>();

            if (label != null)
            {
                desktopText = label.text;
                mobileText  = label.text;
            }
        }
    }
}
