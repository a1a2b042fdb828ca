/*
 * Fades a full-screen black overlay out after fadeDelay seconds and then removes this component.
 * The Start coroutine lowers the opacity, and OnGUI draws the texture at that opacity each GUI
 * pass.
 */
using System.Collections;
using UnityEngine;

public class FadeIn : MonoBehaviour
{
    public Texture2D fadeTex;
    private float fadeOpacity;
    public float fadeTime = 0.5f;
    public float fadeDelay = 0.5f;

    // Use this for initialization
    private IEnumerator Start()
    {
        fadeOpacity = 1.0f;
        yield return new WaitForSeconds(fadeDelay);
        while (true)
        {
            // Each step lowers the opacity by deltaTime/fadeTime, so it goes from 1 to 0 in
            // fadeTime seconds; with 0.5, it drops by 2 per second.
            fadeOpacity = Mathf.MoveTowards(fadeOpacity, 0f, Time.deltaTime / fadeTime);
            yield return null;
            if (Mathf.Approximately(fadeOpacity, 0.0f))
                break;
        }
        Destroy(this);
    }

    private void OnGUI()
    {
        GUI.color = Color.black * fadeOpacity;
        // The rectangle runs 10 pixels past every screen edge.
        GUI.DrawTexture(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), fadeTex);
    }
}
