/*
 * Draws an on-screen IMGUI panel listing keyboard toggles for Behaviour components. Releasing a
 * key flips the matching behaviour's enabled flag, and so does clicking its entry when clickable
 * is set. A separate key hides or shows the panel, and another quits the application.
 */
using System;
using UnityEngine;

[AddComponentMenu("Lab Assistants/Toggle Behaviour")]
public class ToggleBehaviour : MonoBehaviour
{
	#region Variables

	public KeyCode selfToggle = KeyCode.F1;
	public Vector2 position;
	public Vector2 size;
	public bool showInstructions = true;
	public bool clickable = true;
	public KeyCode appQuitKey = KeyCode.Escape;
	public string preInstruction = string.Empty;
	public string postInstruction = string.Empty;
	public bool relativePosition = true;
	public GUISkin skin;

	[Serializable]
	public class BehaviourToggle
	{
		public KeyCode keyboardToggle;
		public Behaviour behaviour;
		public string instruction;
	}

	public BehaviourToggle[] behaviours;

	#endregion

	#region Unity Lifecycle

	private void OnGUI()
	{
		if (!showInstructions || behaviours.Length == 0) {
			return;
		}

		float posX = position.x;
		float posY = position.y;

		if ( relativePosition ) {
			posX = Mathf.Clamp01 ( posX );
			posY = Mathf.Clamp01 ( posY );
			// A relative position is clamped to the 0 to 1 range, then scaled by the free space so
			// the panel stays on screen: x 1 with a 1920 wide screen and size.x 300 gives posX
			// 1620.
			posX *= Screen.width - size.x;
			posY *= Screen.height - size.y;
		}

		GUILayout.BeginArea ( new Rect ( posX, posY, size.x, size.y ), skin.GetStyle ( "instruction" ) );
		if (preInstruction != string.Empty) {
			GUILayout.Label (preInstruction);
		}
		foreach (BehaviourToggle behaviourToggle in behaviours) {
			// Disabled behaviours are drawn grey; the tint is reset after the loop so later GUI
			// drawing is not tinted.
			GUI.color = behaviourToggle.behaviour.enabled ? Color.white : Color.grey;
			if ( clickable ) {
				if ( GUILayout.Button ( string.Format ( "{0} {1}", behaviourToggle.keyboardToggle, behaviourToggle.instruction ), skin.GetStyle ( "instructionLine" ) ) ) {
					behaviourToggle.behaviour.enabled = !behaviourToggle.behaviour.enabled;
				}
			}
			else {
				GUILayout.Label ( string.Format ( "{0} {1}", behaviourToggle.keyboardToggle, behaviourToggle.instruction ), skin.GetStyle ( "instructionLine" ) );
			}
		}
		GUI.color = Color.white;
		if (postInstruction != string.Empty) {
			GUILayout.Label (postInstruction);
		}
		GUILayout.EndArea ();
	}

	private void Update()
	{
		if (selfToggle != KeyCode.None && Input.GetKeyUp(selfToggle))
		{
			showInstructions = !showInstructions;
		}

		foreach (BehaviourToggle behaviourToggle in behaviours)
		{
			// Entries with KeyCode.None get no key binding and can only be toggled by click.
			// Key-up flips a behaviour once per press, even when the key is held down.
			if (behaviourToggle.keyboardToggle > KeyCode.None && Input.GetKeyUp(behaviourToggle.keyboardToggle))
			{
				behaviourToggle.behaviour.enabled = !behaviourToggle.behaviour.enabled;
			}
		}

		if (appQuitKey != KeyCode.None && Input.GetKeyUp(appQuitKey))
		{
			Application.Quit();
		}
	}

	#endregion
}
