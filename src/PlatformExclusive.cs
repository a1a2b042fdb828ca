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
        /// Validate does not read this list; the flags below choose the platforms.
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
            RuntimePlatform platform = Application.platform;

            if (showOnStandalone && (platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.OSXPlayer || platform == RuntimePlatform.LinuxPlayer))
            {
                shouldShow = true;
            }

            if (showOnIOS && platform == RuntimePlatform.IPhonePlayer)
            {
                shouldShow = true;
            }

            if (showOnAndroid && platform == RuntimePlatform.Android)
            {
                shouldShow = true;
            }

            if (showOnMobile && Application.isMobilePlatform)
            {
                shouldShow = true;
            }

            if (showInEditor && Application.isEditor)
            {
                shouldShow = true;
            }

            // The object is deactivated unless a flag of the running platform is set; a null
            // gameObject throws.
            gameObject.SetActive(shouldShow);
        }
    }

    void OnEnable()
    {
        // Each pair is re-checked whenever this component is enabled, and a null list throws.
        pairs.ForEach(p => p.Validate());
    }
}
