/*
 * Shows a full-screen IMGUI demo screen with a feature list, a purchase button and an email
 * registration form. It appears only when GameController.Demo is set; otherwise the object
 * destroys itself in Start. The Start coroutine polls the shared Visible flag each frame. Visible
 * is cleared by the Buy Later button, by a key press after registration, or 8 seconds after a
 * successful registration. Once it is cleared, the app quits if doQuit is set and the object is
 * destroyed. SendData checks the server's reply against a locally computed hash and stores the
 * email and key on a match.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using UnityEngine.Serialization;

public class NagScreen : MonoBehaviour
{
    /// <summary>
    /// Read once the screen closes: when true, the app quits instead of only removing the screen.
    /// </summary>
    public static bool doQuit;

    public float backgroundOpacity = 0.5f;
    /// <summary>
    /// Static, so any code can close the screen through Visible.
    /// </summary>
    private static bool visible = false;
    public static bool Visible { get { return visible; } set { visible = value; } }

    public Texture2D logo;
    public Texture2D background;
    public Texture2D bullet;
    public GUISkin skin;
    public GameLocalization localization;
    /// <summary>
    /// While true, the email form is replaced by a pulsing bar.
    /// </summary>
    bool sendingData;
    /// <summary>
    /// Position of the pulsing bar's thumb, kept in 0..1.
    /// </summary>
    float dataPulse;
    bool registered = false;
    private string email = string.Empty;
    /// <summary>
    /// Cleared while a request runs, which disables both buy buttons.
    /// </summary>
    private bool useInput = true;
    
    private void Awake()
    {
        Visible = GameController.Demo;
        sendingData = false;
    }

    private IEnumerator Start()
    {
        Visible = GameController.Demo;
        if(!Visible)
        {
            Destroy(gameObject);
            yield break;
        }

        sendingData = false;
        while(true)
        {
            yield return null;

            if(!Visible)
            {
                break;
            }
        }

        if(doQuit)
        {
            Application.Quit();
        }

        Destroy(gameObject);
    }

    private void OnGUI()
    {
        GUI.skin = skin;
        // The layout is authored for a height of 768; on a 1080-high screen the scale is 1.40625.
        Vector3 scale = Vector3.one * (Screen.height / 768f);

        if(backgroundOpacity > 0)
        {
            GUI.color = Color.black * backgroundOpacity;
            GUI.Box(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), string.Empty, "background");
        }
        GUI.color = Color.white;

        if(PlayerPrefs.GetInt("widescreen", 0) > 0)
        {
            // Stretches x by how much wider than 16:9 the screen is. At 2560x1080, 2.370 / 1.778
            // is about 1.333, so scale.x becomes 1.875.
            scale.x *= ((float)Screen.width / (float)Screen.height) / (16f / 9f);
        }

        const int w = 1024;
        const int h = 768;

        // Centers the 1024-wide virtual page: at 1920x1080 without widescreen, 1024 × 1.40625 =
        // 1440, leaving 240 on each side.
        float hBuffer = (Screen.width - (w * scale.x)) / 2f;
        GUI.matrix = Matrix4x4.TRS(Vector3.right * hBuffer, Quaternion.identity, scale);

        GUI.DrawTexture(new Rect(w / 4, 10, w / 2, w / 4), logo);
        
        // The area below the logo is 1004 by 768 - 192 - 64 - 20 = 492 virtual pixels.
        GUILayout.BeginArea(new Rect(10, 10 + w / 4, w - 20, h - (h / 4) - (w / 16) - 20));

        if(registered)
        {
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical("box");
            GUILayout.Label(GameLocalization.GetString("REGISTERED"), skin.GetStyle("register"));
            GUILayout.Label(GameLocalization.GetString("THANK_YOU"), skin.GetStyle("thanks"));
            GUILayout.EndVertical();

            GUILayout.Space(20);
            GUILayout.BeginVertical("box");
            GUILayout.Label(GameLocalization.GetString("ANY_KEY_CONT"), skin.GetStyle("continue"));
            GUILayout.EndVertical();

            GUILayout.FlexibleSpace();
        }
        else
        {
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            GUILayout.BeginVertical("box");
            GUILayout.Label(new GUIContent(" " + GameLocalization.GetString("PLAY_ALL_LEVELS"), bullet), skin.GetStyle("items"));
            GUILayout.Label(new GUIContent(" " + GameLocalization.GetString("CHOOSE_THEMES"), bullet), skin.GetStyle("items"));
            GUILayout.Label(new GUIContent(" " + GameLocalization.GetString("CUSTOMIZE_YOUR_SPRITE"), bullet), skin.GetStyle("items"));
            GUILayout.Label(new GUIContent(" " + GameLocalization.GetString("BANKROLL_INDIES"), bullet), skin.GetStyle("items"));
            GUILayout.EndVertical();

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // GUI.enabled is restored after each button so later controls stay active.
            GUI.enabled = useInput;
            if(GUILayout.Button(GameLocalization.GetString("BUY_NOW"), skin.GetStyle("buyButton")))
            {
                Application.OpenURL("http://shop.example/a-day-in-the-woods/#buynow");
            }
            GUI.enabled = true;
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical("box");
            GUILayout.Label(GameLocalization.GetString("ALREADY_PURCHASED"));
            GUILayout.BeginHorizontal(GUILayout.Height(48));
            if(sendingData)
            {                    
                GUI.backgroundColor = Color.white;
                // A thumb of size 0.1 sweeps the bar. dataPulse grows by a quarter of deltaTime on
                // every OnGUI call, which can be several per frame, and wraps at 1.
                GUILayout.HorizontalScrollbar(dataPulse, 1.0f / 10, 0f, 1f);
                dataPulse = (dataPulse + (Time.deltaTime * 0.25f)) % 1;
            }
            else
            {                
                GUILayout.Label(GameLocalization.GetString("EMAIL_ADDRESS"), GUILayout.Width(200));
                email = GUILayout.TextField(email);
                if(GUILayout.Button(GameLocalization.GetString("SUBMIT"), GUILayout.Width(100)))
                {
                    // The form, and with it this button, is hidden once sendingData is set. That
                    // happens in the same call, before the coroutine's first yield.
                    StartCoroutine(SendData());
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUI.enabled = useInput;
            if(GUILayout.Button(GameLocalization.GetString("BUY_LATER"), skin.GetStyle("playButton")))
            {
                Visible = false;
            }
            GUI.enabled = true;
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }
        GUILayout.EndArea();
    }

    private IEnumerator SendData()
    {
        useInput = false;

        bool wasSent = false;
        dataPulse = 0f;

        // Lower-casing makes the key independent of the address's case. Only the MD5 digest of the
        // address plus fixed text goes into the request.
        string emailKey = GameController.MD5(email.ToLower() + " just want to find out if this email address is valid for a day in the woods");
        WWW www = new WWW(string.Format("http://shop.example/ipn/register.php?email={0}&id=ADITW", emailKey));
        sendingData = true;

        yield return www;

        // Registration succeeds only when the reply text equals GameController.HashUserInfo of the
        // typed address. Any other reply counts as failure.
        if(GameController.HashUserInfo(email) == www.text)
        {
            PlayerPrefs.SetString("emailAddress", email);
            PlayerPrefs.SetString("gameKey", www.text);
            PlayerPrefs.Save();

            wasSent = true;
        }

        if(wasSent)
        {
            registered = true;
            // The thanks view stays for 8 seconds unless a key closes it first in Update.
            yield return new WaitForSeconds(8);
            Visible = false;

            sendingData = false;
            useInput = true;
        }
        else
        {
            // On failure, the form returns after 5 seconds with no message.
            yield return new WaitForSeconds(5);

            sendingData = false;
            useInput = true;
        }
    }

    void Update()
    {
        if(registered)
        {
            if(Visible)
            {
                if (Input.anyKeyDown)
                {
                    Visible = false;
                }
            }
        }
    }
}
