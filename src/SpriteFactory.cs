using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites by name from Resources, loaded once and kept.
/// </summary>
public static class SpriteFactory
{
	static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

	public static Sprite Fetch(string spriteName)
	{
		Sprite sprite;
		if (!_sprites.TryGetValue(spriteName, out sprite) || sprite == null)
		{
			sprite = Resources.Load<Sprite>(spriteName);
			_sprites[spriteName] = sprite;
		}
		return sprite;
	}
}
