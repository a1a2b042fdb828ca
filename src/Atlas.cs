/*
 * Asset types: an atlas texture with rectangle regions, and a definition listing textures, padding
 * and the data asset.
 */
using UnityEngine;

public class AtlasData : ScriptableObject {

	public Texture2D atlas;
	public Rect[] regions;

	public void Clear() {
		regions = null;
	}
}

public class AtlasDefinition : ScriptableObject {

	public AtlasData data;
	public Texture2D[] textures;
	public int padding;
}
