using UnityEngine;

/// <summary>
/// The sprite's empty slot: a movable neighbour swaps places with it.
/// </summary>
public class HexEmpty : HexTile
{
	/// <summary>
	/// Ends any glide of the sprite's graphic and puts it at rest above its cell.
	/// </summary>
	public void Snap()
	{
		BBJuice.StopAll(graphic);
		RestGraphic();
	}
}
