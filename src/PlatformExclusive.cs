using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Scene object only visible on certain platforms (Android/iOS)
/// </summary>
public class PlatformExclusive : MonoBehaviour
{
    public List<Pair> pairs;

    [Serializable]
    public class Pair
    {
        public GameObject gameObject;

        /// <summary>
        /// Validate reads only showOnAndroid and showOnMobile, and neither is checked against the
        /// running platform.
        /// </summary>
        public List<RuntimePlatform> visiblePlatforms;

        public bool showOnStandalone;
        public bool showOnIOS;
        public bool showOnAndroid;
        public bool showOnMobile;
        public bool showInEditor;

        /// <summary>
        /// Validate state
        /// </summary>
        public void Validate()
        {
            bool shouldShow = false;

            if (showOnAndroid)
            {
                shouldShow = true;
            }

            if (showOnMobile)
            {
                shouldShow = true;
            }

            // The object is deactivated unless one of those two flags is set; a null gameObject
            // throws.
            gameObject.SetActive(shouldShow);
        }
    }

    void OnEnable()
    {
        // Each pair is re-checked whenever this component is enabled, and a null list throws.
        pairs.ForEach(p => p.Validate());
    }
}
