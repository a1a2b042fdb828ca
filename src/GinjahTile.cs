/*
 * A tile that listens to the scene's BBGesture while enabled and starts face up with a small
 * random turn. A touch-down whose ray hits its collider sets the animator's "flip" flag, and when
 * actionable opens a query whose callback shares a localized text. Flip, FlipBack and Laugh play
 * sounds at the tile, and Laugh clears "flip" once its sound ends.
 */
using UnityEngine;

public class GinjahTile : MonoBehaviour
{
    public Animator animator;
    public Collider tileCollider;
    public Camera gameCamera;
    BBGesture gesture;

    [SerializeField]
    bool _actionable = true;

    void OnEnable()
    {
        // Expects a BBGesture in the scene; the callback goes to the first one found and is
        // removed on disable.
        if( gesture == null )
        {
            gesture = FindObjectOfType<BBGesture>();
        }
        gesture.AddCallback( OnClick );
        animator.CrossFade( "Base Layer.hold face up", 0 );
        // Random turn of -10 to 10 degrees around the up axis on each enable.
        transform.rotation = Quaternion.AngleAxis( UnityEngine.Random.Range( -10f, 10f ), Vector3.up );
    }

    void OnDisable()
    {
        if( gesture == null )
        {
            gesture = FindObjectOfType<BBGesture>();
        }
        if( gesture != null )
        {
            gesture.RemoveCallback( OnClick );
        }
    }

    void OnClick( BBGestureType type, BBGesture.BBGestureTouch touch )
    {
        if( type == BBGestureType.Down )
        {
            Ray r = gameCamera.ScreenPointToRay( touch.downPosition );
            RaycastHit hit;
            // The ray must meet this tile's own collider within 50 units, and "flip" is set even
            // when the tile is not actionable.
            if( tileCollider.Raycast( r, out hit, 50f ) )
            {
                animator.SetBool( "flip", true );
                if( _actionable )
                {
                    // TweetGinjah is the only callback passed; the other two are null.
                    GameController.Query( "FOUND_GINJAH", "TWEET_GINJAH", "CANCEL_GINJAH", TweetGinjah, null, null );
                }
            }
        }
    }

    void TweetGinjah()
    {
        // The localized GINJAH_TWEET text is URL-escaped and wrapped in quotes as the shared text.
        Application.OpenURL( string.Format( "https://twitter.com/share?text=\"{0}\"", WWW.EscapeURL( GameLocalization.GetString( "GINJAH_TWEET" ) ) ) );
    }

    public void Flip()
    {
        SoundFactory.Prefetch( "flip" ).SetPosition( transform.position ).Play();
    }

    public void FlipBack()
    {
        SoundFactory.Prefetch( "flipBack" ).SetPosition( transform.position ).Play();
    }

    public void Laugh()
    {
        SoundFactory.Prefetch( "laugh" ).SetPosition( transform.position ).Play().OnComplete( ( SoundFactoryInstance o ) =>
        {
            animator.SetBool( "flip", false );
        } );
    }
}
