using UnityEngine;

/// <summary>
/// Marks a string field that holds the name of a SoundFactory prototype.
/// </summary>
public class SoundPrototypeAttribute : PropertyAttribute
{
}
