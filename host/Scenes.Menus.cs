// The host's part of mainLevel's scene file: the widgets inside the menus.
using UnityEngine;

public static partial class Scenes
{
	static void Menus(GameController gc)
	{
	}
}
