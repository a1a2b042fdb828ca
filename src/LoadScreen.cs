/*
 * Runs a loading screen: it shuffles the localized loading lines, plays the splash screens, then
 * moves the wisp along an anchor path while the main scene loads in the background. The scene is
 * activated only after a fade to black. Awake sets the cursor and places the wisp at its start
 * point. The Start coroutine runs the whole sequence in order. UpdateProgress maps one progress
 * value in 0..1 to both the anchor position and the line shown. Activation is held back until the
 * displayed progress reaches 1, so the load can finish well before the bar does.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LoadScreen : MonoBehaviour
{
    [FormerlySerializedAs("titleTime")]
    [SerializeField]
    protected float _titleTime = 1.67f;

    [FormerlySerializedAs("wisp")]
    [SerializeField]
    protected Wisp _wisp;

    [FormerlySerializedAs("anchor")]
    [SerializeField]
    protected RectTransform _anchor;

    [FormerlySerializedAs("title")]
    [SerializeField]
    protected Text _title;

    [FormerlySerializedAs("startPosition")]
    [SerializeField]
    protected Vector3 _startPosition;

    [FormerlySerializedAs("endPosition")]
    [SerializeField]
    protected Vector3 _endPosition;

    [FormerlySerializedAs("showTitles")]
    [SerializeField]
    protected float _showTitles = 5.0f;

    [FormerlySerializedAs("wispCamera")]
    [SerializeField]
    protected Camera _wispCamera;

    [FormerlySerializedAs("loadTime")]
    [SerializeField]
    protected float _loadTime;

    [FormerlySerializedAs("cursor")]
    [SerializeField]
    protected Texture2D _cursor;

    [FormerlySerializedAs("holdLoad")]
    [SerializeField]
    protected bool _holdLoad = false;

    [SerializeField]
    protected bool _fadeIn = false;

    [SerializeField]
    protected Animator _splashScreens = null;

    List<string> titles;
    private float _target;

    // Messages
    //---------

    private void Awake()
    {
        if(!Application.isMobilePlatform)
        {
            // The hotspot is given in pixels of the cursor texture.
            Cursor.SetCursor(_cursor, new Vector2(16, 4), CursorMode.Auto);            
            _fadeIn = true;
        }

        // Puts the anchor at the start position before the first frame. Lines are not shown yet
        // because the list is only built in Start.
        UpdateProgress(0, false);
    }

    private IEnumerator Start()
    {
        _title.text = string.Empty;

        // Carriage returns are stripped before splitting on newlines, so both LF and CRLF text
        // give one entry per line.
        titles = new List<string>( GameLocalization.GetString("LOADING_STRINGS").Replace("\r", string.Empty).Split('\n') );

        //Trim white space
        for(int i = 0; i < titles.Count; i++)
        {
            titles[i] = titles[i].Trim();
        }

        titles.RemoveAll(t => string.IsNullOrEmpty(t));
        // Ordering by a random key shuffles the list. OrderBy evaluates the key once per element.
        titles = titles.OrderBy(t => Random.value).ToList();

        if(_fadeIn)
        {
            // Keeps the wisp camera black so nothing shows before the fade-in.
            CameraFade.BlockCamera(_wispCamera, Color.black);
        }

        _wisp.xDivergance = 0.5f;
        _wisp.yDivergance = 0.5f;
        _wisp.zDivergance = 0.5f;
        _wisp.inert = true;
        yield return null;

        _target = 0f;
        UpdateProgress(_target, false);

        // While allowSceneActivation is false, Unity stops the load at progress 0.9 and does not
        // switch scenes. The first progress loop below relies on this. "mainLevel" must be in the
        // build settings.
        AsyncOperation load = SceneManager.LoadSceneAsync("mainLevel");
        load.allowSceneActivation = false;

        _splashScreens.gameObject.SetActive(true);

        _splashScreens.Play("Base Layer.SplashBlank");

        if(_fadeIn)
        {
            yield return CameraFade.FadeCameraIn(_wispCamera, Color.white, 0f, 0.25f);
        }

        _splashScreens.Play("Base Layer.SplashScreen");
        _wisp.gameObject.SetActive(false);

        //wait while splash screens show
        float splashTimer = 4.2f;
        while(splashTimer > 0)
        {
            splashTimer -= Time.deltaTime;
            if(GameController.HasAnyPurchase && UserInput.Down ()) //skip splash here
            {
                _splashScreens.SetTrigger("Skip");
                yield return new WaitForSeconds(0.5f);
                break;
            }
            yield return null;
        }

        CanvasGroup group = _splashScreens.GetComponent<CanvasGroup>();
        // Fades the splash canvas group's alpha from 1 to 0 over 0.5 seconds. The coroutine does
        // not yield on this call before showing the wisp again.
        BBJuice.Juice(
            group,
            delegate(float t)
            {
                group.alpha = bbMath.Lerp(1, 0, t);
            },
            0.5f
            );
        _wisp.gameObject.SetActive(true);

        // Follows load.progress, which tops out at 0.9 while activation is held. This phase
        // therefore ends when the background load reaches that point.
        while(_target < 0.9f)
        {
            if(!_holdLoad)
                _target = Mathf.MoveTowards(_target, load.progress, Time.deltaTime / _loadTime);

            UpdateProgress(_target, true);

            yield return null;
        }

        // Eases the last tenth to 1 whatever the load state. This is where the title index reaches
        // RoundToInt(_showTitles).
        while(_target < 1f)
        {
            if(!_holdLoad)
                _target = Mathf.MoveTowards(_target, 1, Time.deltaTime / _loadTime);

            UpdateProgress(_target, true);

            yield return null;
        }



        yield return CameraFade.FadeCameraOut(_wispCamera, Color.black, 0f, 0.5f);
        

        // Only now may the loaded scene replace this one, after the screen is already black.
        load.allowSceneActivation = true;
    }

    // Methods
    //--------

    private void UpdateProgress(float target, bool updateTitles)
    {
        // SmoothStep eases the path: progress 0.25 becomes 3(0.0625) - 2(0.015625) = 0.15625 of
        // the way, and 0.5 lands at the midpoint. Min and max are set to one point, so the rect
        // does not stretch.
        _anchor.anchorMin = _anchor.anchorMax = bbMath.Lerp(_startPosition, _endPosition, Mathf.SmoothStep(0,1,target));

        if(updateTitles)
        {
            _title.text = titles[Mathf.RoundToInt(target * _showTitles)];
        }
    }
}
