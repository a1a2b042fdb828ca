/*
 * Writes each UI vertex's scaled position, plus an offset measured in rect sizes, into uv1. With
 * scale 1, offset.x 0.5 and width 200, a vertex at x 10 gets 110.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Position As UV1 - PLUS", 16)]
public class PositionToUV1Plus : BaseMeshEffect
{
	public Vector2 offset;
	public bool randomOffset;
	public Vector2 scale = Vector2.one;
	
	public override void ModifyMesh(VertexHelper vh)
	{
		// Seeding from this object's hash code gives the same random offset on every rebuild. The
		// saved global seed is restored at the end so other random calls are not disturbed.
		int seed = UnityEngine.Random.seed;
		RectTransform rectTransform = this.transform as RectTransform;
		if ( randomOffset )
		{
			UnityEngine.Random.seed = this.GetHashCode();
			offset = UnityEngine.Random.insideUnitCircle;
		}
		UIVertex vertex = default(UIVertex);
		for( int index = 0; index < vh.currentVertCount; index++ )
		{
			vh.PopulateUIVertex( ref vertex, index );
			vertex.uv1 = new Vector2( 
				scale.x * vertex.position.x + offset.x * rectTransform.rect.width, 
				scale.y * vertex.position.y + offset.y * rectTransform.rect.height );
			vh.SetUIVertex( vertex, index );
		}
		UnityEngine.Random.seed = seed;
	}
}
