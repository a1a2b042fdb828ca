using UnityEngine;

/// <summary>
/// Flowers: collected by the girl when a move leaves her next to them. Every flower must be
/// collected before the cottage ends the level.
/// </summary>
public class HexCollectable : HexTile
{
	public const string Collected = "Collected";

	/// <summary>
	/// Which flower this prefab shows (the play screen shows the same one when it is collected).
	/// </summary>
	public int variant;
	/// <summary>
	/// The part of the graphic that is picked; hidden once collected.
	/// </summary>
	public GameObject collectable;

	public override void ResolveTileAdjacencies()
	{
		collectable.SetActive(state != Collected);
	}

	public override bool TestTileAdjacencies()
	{
		bool ok = base.TestTileAdjacencies();
		if (state == string.Empty && IsNextToGirl())
		{
			AddAction(Collect, true);
		}
		return ok;
	}

	void Collect()
	{
		state = Collected;
		Arena.Instance.Collect(tileType);
		GameController.Instance.statePlay.ShowCollectFlowerAnimation(collectable.transform.position, variant);
		collectable.SetActive(false);
	}
}
