/*
 * Drives a bbFlare from the phase, a value that grows with time and speed. The phase is passed
 * through curves that blend size, color and blob position between their min and max values.
 * Validate rebuilds the delegate chain on enable and on inspector edits, and Update calls that
 * chain every frame.
 */
using UnityEngine;

public class FlarePulse : MonoBehaviour {
	public bbFlare flare;
	public float speed;
	
	public float minSize;
	public float maxSize;
	public int flareBlob = -1;
	
	[InspectorNote( "Size", "" )]
	public bool useSize = true;
	public AnimationCurve curveSize;
	
	[InspectorNote( "Position", "" )]
	public bool usePosition = true;
	public float minPosition = 0;
	public float maxPosition;
	public AnimationCurve curvePosition;
	
	[InspectorNote( "Color", "" )]
	public bool useColor = true;
	public Color minColor = Color.clear;
	public Color maxColor = Color.white;
	public AnimationCurve curveColor;
	
	public delegate void UpdateAspect();
	private UpdateAspect update;
	private float phase = 0;
	
	void OnEnable(){ Validate(); }
	
	void Validate(){
		// Cleared first so that repeated validation doesn't stack duplicate handlers.
		update = null;
		// Any index outside the blob list, including the default -1, targets the whole flare;
		// usePosition has no effect in that case.
		if( flareBlob < 0 || flareBlob >= flare.blobs.Count ){
			if( useSize ) 	update += UpdateFlareSize;
			if( useColor ) 	update += UpdateFlareColor;
		} else {
			if( useSize )		update += UpdateBlobSize;
			if( useColor )		update += UpdateBlobColor;
			if( usePosition )	update += UpdateBlobPosition;
		}
	}
	
	void Update(){
		// Phase never wraps: with speed 0.5 it reaches 1 after two seconds, and later values
		// follow the curve's wrap mode.
		phase += Time.deltaTime * speed;
		if( update != null ) update();
	}
	
	void UpdateFlareSize(){
		flare.size = bbMath.Lerp( minSize, maxSize, curveSize.Evaluate( phase ) );
	}
	
	void UpdateFlareColor(){
		flare.FlareColor = bbMath.Lerp( minColor, maxColor, curveColor.Evaluate( phase ) );
	}
	
	void UpdateBlobSize(){
		flare.blobs[ flareBlob ].screenSize = bbMath.Lerp( minSize, maxSize, curveSize.Evaluate( phase ) );
	}
	
	void UpdateBlobColor(){
		flare.blobs[ flareBlob ].color = bbMath.Lerp( minColor, maxColor, curveColor.Evaluate( phase ) );
	}
	
	void UpdateBlobPosition(){
		flare.blobs[ flareBlob ].screenPosition = bbMath.Lerp( minPosition, maxPosition, curvePosition.Evaluate( phase ) );
	}
	
	void OnValidate(){
		Validate();
	}
}
