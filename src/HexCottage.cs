using UnityEngine;

/// <summary>
/// The girl's destination: a move that leaves her next to the cottage ends the level, won only
/// once every flower is collected; otherwise the play screen points at the flowers left.
/// </summary>
public class HexCottage : HexTile
{
	/// <summary>
	/// Where the camera goes, and what it looks at, when the level ends.
	/// </summary>
	public Transform endCamera;
	public Transform endCameraTarget;

	public bool BubbleShowing { get; private set; }

	public override bool TestTileAdjacencies()
	{
		bool ok = base.TestTileAdjacencies();
		if (IsNextToGirl())
		{
			AddAction(Arrive, false);
		}
		return ok;
	}

	void Arrive()
	{
		if (!Arena.Instance.GameOverStart())
		{
			GameController.Instance.statePlay.ShowMustCollectFlowers(true);
		}
	}

	/// <summary>
	/// The level's complete string in a speech bubble at the cottage; showing until it is closed.
	/// </summary>
	public void ShowMessage()
	{
		BubbleShowing = true;
		BubbleController.Instance.ShowBubble(Arena.Instance.CurrentLevelData.completeString, endCameraTarget.position, Color.white, 1, 0f, () =>
		{
			BubbleShowing = false;
		});
	}

	/// <summary>
	/// The knock at the door is over: the cottage answers with a hop.
	/// </summary>
	public void EndKnock()
	{
		AttentionNudge(0f);
	}
}
