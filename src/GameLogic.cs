/*
 * Component requiring a Camera that holds a bearing angle of 270 and a declination of 60; its
 * Start and Update are empty.
 */
using UnityEngine;

[AddComponentMenu( "A Day in the Woods/GameLogic" )]
[RequireComponent( typeof( Camera ) )]
public class GameLogic : MonoBehaviour
{
	public float bearingAngle = 270f;
	public float declinationAngle = 60f;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
