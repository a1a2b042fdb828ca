// The host's part of mainLevel's scene file: the seasonal and per-frame behaviours of the world.
using UnityEngine;

public static partial class Scenes
{
	static void Decor(GameController gc)
	{
	}
}
