using UnityEngine;

/// <summary>
/// Script to force a webplayer file to play at a particular URL.
/// </summary>
public class SiteLock : MonoBehaviour 
{
    private static string globalUrl;
    public string url;
    public string levelName;
    public static string GlobalUrl {get{return globalUrl;}}

	private bool valid;
    private void Start()
    {
        if (Application.isWebPlayer)
        {
			// Case is ignored on both sides, and any URL containing the configured text passes.
			if (!Application.absoluteURL.ToLower().Contains(url.ToLower()))
            {
                print(Application.absoluteURL);
                print(url);
                // Stored statically so the notice scene can still read it after the level load.
                globalUrl = url;
                Application.LoadLevel(levelName);
            }        
        }
        
        // Runs on every platform, so the check happens only once per scene start.
        Destroy(this);
    }
}
