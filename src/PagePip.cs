/*
 * Ties a page number to a pressable object. A press message with pressed true calls onPress with
 * that number. Get looks up the component from any component, handling null.
 */
using UnityEngine;

public class PagePip : MonoBehaviour
{
    public int page;
    public System.Action<int> onPress;

    // Static Methods
    //---------------

    public static bool Get(Component component, out PagePip pip)
    {
        if(component == null)
        {
            pip = null;
            return false;
        }
        else
        {
            pip = component.GetComponent<PagePip>();
            return pip != null;
        }
    }

    // Mono Behaviour Methods
    //-----------------------
    void OnPress(bool pressed)
    {
        // Releases are ignored, as is a press with no subscriber.
        if(pressed && onPress != null)
        {
            onPress(page);
        }
    }
}
