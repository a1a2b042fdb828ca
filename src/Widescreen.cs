/*
 * Stores a widescreen preference in PlayerPrefs and applies it to every enabled camera carrying
 * this component, which is registered in a static list while enabled. Changing Wide saves the
 * value and revalidates each registered camera right away.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Widescreen : MonoBehaviour {
    public static List<Widescreen> widescreens { get; protected set; }

    public static bool Wide {
        get { return PlayerPrefs.GetInt("widescreen", 0) > 0; }
        set {
            PlayerPrefs.SetInt("widescreen", value? 1:0);
            if (widescreens == null) {
                return;
            }
            foreach (Widescreen ws in widescreens) {
                ws.Validate();
            }
        }
    }

    void OnEnable() {
        if (widescreens == null) {
            widescreens = new List<Widescreen>();
        }
        if (!widescreens.Contains(this)) {
            widescreens.Add(this);
        }
        Validate();
    }

    void OnDisable() {
        if (widescreens != null) {
            widescreens.Remove(this);
        }
    }


    void Validate() {
        // A 16:9 aspect (1920 / 1080, about 1.78) is forced only in fullscreen; otherwise the
        // camera returns to the aspect of its screen.
        if (Wide && Screen.fullScreen) {
            GetComponent<Camera>().aspect = (1920f / 1080f);
        } else {
            GetComponent<Camera>().ResetAspect();
        }
    }
}
