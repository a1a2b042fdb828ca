using UnityEngine;

/// <summary>
/// Shows a header and an optional note above a field in the editor's inspector; the game does not
/// read them.
/// </summary>
public class InspectorNoteAttribute : PropertyAttribute
{
	public InspectorNoteAttribute(string header, string message = "")
	{
	}
}
