/*
 * Spins one flare blob at speed degrees per second, keeping its angle between 0 and 360.
 */
using UnityEngine;

public class FlareRotation : MonoBehaviour {
	public bbFlare flare;
	public int flareBlob;
	public float speed = 2;
	
	void Update(){
		if( flare.blobs.Count <= flareBlob ) return; 
		flare.blobs[ flareBlob ].angle = Mathf.Repeat( flare.blobs[ flareBlob ].angle + speed * Time.deltaTime, 360 );
	}
}
