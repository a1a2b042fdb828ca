using UnityEngine;

/// <summary>
/// Show the Site lock message mesh
/// </summary>
public class SiteLockMessage : MonoBehaviour 
{
    public string productName;
    public TextMesh siteText;
    public TextMesh siteMessageText;

    private void Start()
    {
        // Null when SiteLock never redirected, such as outside the web player.
        siteText.text = SiteLock.GlobalUrl;
        siteMessageText.text = productName + "\nis only playable at"; 
    }

}
