/*
 * Lights a set of mesh renderers as glowing globes. Start sorts renderers by descending x and
 * lightly shuffles both lists. It then fades in each epic globe with shrinking delay steps and
 * each other globe in turn. Every finished fade adds a sine flicker for that globe to a shared
 * delegate that Update runs each frame. While input is held over this collider, nearby globes fade
 * in again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Globes : MonoBehaviour
{
    public Camera uiCamera;
    public float strobeSpeed = 10f;
    public float variance = 0.03f;
    public List<MeshRenderer> renderers;
    public List<MeshRenderer> epic;
    /// <summary>
    /// spread bounds how far apart a shuffle swap reaches; randomSteps is the number of swaps per
    /// list.
    /// </summary>
    public int spread = 80;
    public int randomSteps = 80;

    /// <summary>
    /// Grows by one flicker action each time any globe's fade-in completes.
    /// </summary>
    System.Action update;

    Collider _collider;
    public Collider collider
    {
        get
        {
            if( _collider == null )
            {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }
    public float touchRadius = 1f;

    void Reset()
    {
        renderers = new List<MeshRenderer>( GetComponentsInChildren<MeshRenderer>() );
    }

    void SwapRenderers( int x, int y )
    {
        var tempRenderer = renderers[x];
        renderers[x] = renderers[y];
        renderers[y] = tempRenderer;
    }

    void SwapEpics( int x, int y )
    {
        var tempRenderer = epic[x];
        epic[x] = epic[y];
        epic[y] = tempRenderer;
    }

    void Start()
    {
        // Sorts by descending x.
        renderers.Sort( ( x, y ) => y.transform.position.x.CompareTo( x.transform.position.x ) );
        // Each swap pairs an index with one from index-spread to index+spread-1, clamped to the
        // list, so the order stays roughly by descending x. Both lists need an element when
        // randomSteps is positive.
        for( int i = 0; i < randomSteps; i++ )
        {
            var index = UnityEngine.Random.Range( 0, renderers.Count );
            SwapRenderers( index, Mathf.Clamp( UnityEngine.Random.Range( index - spread, index + spread ), 0, renderers.Count - 1 ) );
        }
        for( int i = 0; i < randomSteps; i++ )
        {
            var index = UnityEngine.Random.Range( 0, epic.Count );
            SwapEpics( index, Mathf.Clamp( UnityEngine.Random.Range( index - spread, index + spread ), 0, epic.Count - 1 ) );
        }

        // Epic delays run 1, 2, 2.4, 2.56, each step 0.4 times the last and approaching about
        // 2.67. After three epics shimmer is 2.56, minus 0.5 gives 2.06, so the others start at
        // 2.06, 2.08, 2.10 and so on.
        var shimmer = 1f;
        var shimmerMultiplier = 1f;
        foreach( var r in epic )
        {
            StartGlobe( r, shimmer, 1.3f, "globe", Color.black );
            shimmer += shimmerMultiplier;
            shimmerMultiplier *= 0.4f;
        }
        shimmer -= 0.5f;
        foreach( var r in renderers )
        {
            StartGlobe( r, shimmer, 1f, "globesmooth", Color.black );
            shimmer += 0.02f;
        }
    }

    /// <summary>
    /// Tweens the color from startColor to white after the delay, then adds a flicker with a random
    /// phase and a speed factor of 0.8 to 1.2.
    /// </summary>
    void StartGlobe( MeshRenderer renderer, float delay, float time, string tween, Color startColor )
    {
        BBJuice.Juice( renderer.gameObject, t =>
        {
            renderer.material.color = bbMath.Lerp( startColor, Color.white, t );
        }, time, BBJuice.Options.TweenAnimationCurve( tween ).Delay( delay ).Single( "On" ).CallbackEnd( go =>
        {
            float variation = UnityEngine.Random.value;
            float newStrobeVariance = UnityEngine.Random.Range( 0.8f, 1.2f );
            // Brightness is sin times variance plus one minus variance, so with 0.03 it swings
            // between 0.94 and 1.0. Each retrigger adds another closure for the same renderer, all
            // writing its color every frame.
            update += () => { renderer.material.color = bbMath.Lerp( Color.black, Color.white, ( ( Mathf.Sin( ( Time.time + variation ) * strobeSpeed * newStrobeVariance ) * variance ) + ( 1f - variance ) ) ); };
        } ) );
    }

    void Update()
    {
        if( update != null )
            update();

        if( uiCamera != null )
        {
            // The ray from uiCamera must hit this object's collider within 1000 units; every
            // listed globe within touchRadius of the hit restarts with a random delay under 0.2
            // seconds.
            if( UserInput.Stay() )
            {
                Ray ray = uiCamera.ScreenPointToRay( UserInput.Position() );
                RaycastHit hit;

                if( collider.Raycast( ray, out hit, 1000f ) )
                {
                    var collisions = Physics.OverlapSphere( hit.point, touchRadius );
                    MeshRenderer r;
                    foreach( var c in collisions )
                    {
                        // A collider without a MeshRenderer gives null, which matches neither
                        // list.
                        r = c.GetComponent<Renderer>() as MeshRenderer;
                        if( renderers.Contains( r ) )
                        {
                            StartGlobe( r, 0.2f * UnityEngine.Random.value, 0.5f + UnityEngine.Random.value, "globebright", Color.black );
                        }
                        if( epic.Contains( r ) )
                        {
                            StartGlobe( r, 0.2f * UnityEngine.Random.value, 0.5f + UnityEngine.Random.value, "globebright", Color.black );
                        }
                    }
                }
            }
        }
    }
}
