/*
 * A ScriptableObject asset whose only content is a serialized array of textures.
 */
using UnityEngine;

public class TextureManager : ScriptableObject
{
	public Texture2D[] textures;
}
