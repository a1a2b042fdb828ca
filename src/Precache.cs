using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Precaches materials that are applied at runtime (due to Unity limited shader-info caching at compile time)
/// </summary>
public class Precache : MonoBehaviour
{
    public List<Material> materials;

    /// <summary>
    /// Assigns each material in turn and waits three frames, so every material is rendered before
    /// the next is applied.
    /// </summary>
    IEnumerator Start()
    {
        foreach (Material mat in materials)
        {
            // The renderer's material property gives an instanced copy per assignment, and the
            // last material stays applied.
            GetComponent<Renderer>().material = mat;

            yield return null;
            yield return null;
            yield return null;
        }
    }
}
