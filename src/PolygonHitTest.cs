using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Limits UI raycasts to a polygon whose points are fractions of the rect size, so (1,1) maps to
/// the rect's full width and height.
/// </summary>
public class PolygonHitTest : MonoBehaviour, ICanvasRaycastFilter
{
    public List<Vector2> points;

	Vector3? hit;

	RectTransform _rect;
	public RectTransform rect
	{
		get
		{
			return CacheRect();
		}
	}

	RectTransform CacheRect()
	{
		if ( _rect == null )
        	_rect = GetComponent<RectTransform>();
        return _rect;
	}

	public List<Vector2> ScaledPoints
	{
		get
		{
			return points.ConvertAll( delegate (Vector2 v) {
				return (Vector2)this.Scale( v );
			});
		}
	}

    /// <summary>
    /// Even-odd crossing test: each edge whose y range straddles the point and lies on the correct
    /// side toggles isInside, so an odd count means inside.
    /// </summary>
    public static bool PointInPolygon(List<Vector2> polygon, Vector2 point) 
    {
        // The test point's location is greater or quals to the vertex left of a segmentycrossing and in front of a vertex;
        // and smaller than the vertex right of a segment ycrossing and in front of a vertex
        
        var isInside = false;
        float xDistanceVertPoint;
        float yDistanceVertPoint;
        // Starting previous at the last vertex closes the polygon with the edge from the last
        // point back to the first.
        var previous = polygon.Count - 1;
        for (var vertex = 0; vertex < polygon.Count; vertex++) 
        {
			Vector3 polyvert = polygon[vertex];
			Vector3 previousPoints = polygon[previous];

            // The half-open y comparisons count a vertex lying exactly at the point's height for
            // only one of its two edges, so the count is not doubled.
            if (point.y < previousPoints.y) 
            {
                // This is Left of Segment
                if (polyvert.y <= point.y)
                {
                    yDistanceVertPoint = point.y - polyvert.y;
                    xDistanceVertPoint = point.x - polyvert.x;
                    // Is Within Bounds
                    var opsval = yDistanceVertPoint * (previousPoints.x - polyvert.x);
                    var vertval = xDistanceVertPoint * (previousPoints.y - polyvert.y);
                    if (opsval > vertval) 
                    {
                        isInside = !isInside;
                    }
                }
            } 
            else if (point.y < polyvert.y) 
            {
                // This is Right of Segment
                yDistanceVertPoint = (point.y - polyvert.y);
                xDistanceVertPoint = (point.x - polyvert.x);
                // Is Within Bounds
                var opsval = yDistanceVertPoint * (previousPoints.x - polyvert.x);
                var vertval = xDistanceVertPoint * (previousPoints.y - polyvert.y);
                if (opsval < vertval) 
                {
                    isInside = !isInside;
                }
            }
            previous = vertex;
        }
        return isInside;
    }

	public bool IsRaycastLocationValid( Vector2 testPoint, Camera eventCamera )
	{
		Vector2 point = transform.InverseTransformPoint( testPoint );
        // This overwrites the point computed above with the screen point mapped into the rect's
        // local space; a null event camera, as on a screen-space overlay canvas, maps it directly.
        RectTransformUtility.ScreenPointToLocalPointInRectangle( GetComponent<RectTransform>(), testPoint, eventCamera, out point );

		// Points are rescaled on every test, so the polygon follows rect resizes. For a 200x100
		// rect, (0.5,0.5) becomes (100,50).
		var result = PointInPolygon( this.ScaledPoints, point );
		if ( result )
		{
			hit = (Vector3)point;
		}
		else
		{
			hit = null;
		}

		return result;
	}

	public Vector3 Scale( Vector2 vector )
	{
		// A zero width or height collapses every point; InverseScale would divide by zero.
		return new Vector3( vector.x * rect.rect.width, vector.y * rect.rect.height );
	}

	public Vector3 InverseScale( Vector3 vector )
	{
		return new Vector3( vector.x / rect.rect.width, vector.y / rect.rect.height );
	}
}
