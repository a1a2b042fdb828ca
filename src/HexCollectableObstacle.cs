using UnityEngine;

/// <summary>
/// A berry bush, which stays where it is: the girl collects its berries when a move leaves her
/// next to it; a hazard next to it (without the girl) loses them.
/// </summary>
public class HexCollectableObstacle : HexTile
{
	public const string Collected = "Collected";
	public const string Lost = "Lost";

	/// <summary>
	/// The berries; hidden once collected or lost.
	/// </summary>
	public GameObject collectable;

	private bool _lostShown;

	protected override void OnEnable()
	{
		base.OnEnable();
		_lostShown = false;
	}

	public override void ResolveTileAdjacencies()
	{
		collectable.SetActive(state == string.Empty);
		// An undo that gives the berries back clears the lost berry on the play screen.
		if (_lostShown && state != Lost)
		{
			_lostShown = false;
			MessageLostBerry.Send(false);
		}
	}

	public override bool TestTileAdjacencies()
	{
		bool ok = base.TestTileAdjacencies();
		if (state == string.Empty)
		{
			if (IsNextToGirl())
			{
				AddAction(Collect, true);
			}
			else if (IsNextToHazard())
			{
				AddAction(Lose, true);
			}
		}
		return ok;
	}

	void Collect()
	{
		state = Collected;
		Arena.Instance.Collect(tileType);
		GameController.Instance.statePlay.ShowCollectBerryAnimation(collectable.transform.position);
		collectable.SetActive(false);
	}

	void Lose()
	{
		state = Lost;
		_lostShown = true;
		MessageLostBerry.Send(true);
		collectable.SetActive(false);
	}
}
