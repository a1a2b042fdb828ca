using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cell of the hex board. Arena builds one per cell of the level from the prefab of its
/// tileType and variant, swaps a movable tile with the sprite's empty tile, then asks every tile
/// to resolve and test its adjacent tiles. The rules:
/// - a hazard may not end a move next to the girl: both are conflicts and the move is refused;
/// - after a move is accepted, the girl collects the flowers and berries next to her, a berry
///   bush next to a hazard (and not next to the girl) is lost, and the girl next to the cottage
///   ends the level (won only once every flower is collected).
/// Collection, loss and the level's end are actions: they run only when the move is accepted.
/// </summary>
public class HexTile : MonoBehaviour
{
	public enum Trim
	{
		None,
		Valid,
		ValidOver,
		Conflict,
		ConflictOver,
		Edit,
		EditBlock,
	}

	public delegate void TileActionFunc();

	public const string GirlType = "Girl";

	/// <summary>
	/// Every tile type a level can name (MusicManager makes a track slot for each).
	/// </summary>
	public static string[] tileTypes = new string[]
	{
		GirlType, "Sprite", "Cottage", "Flowers", "BerryBush", "Bear", "Wolf", "Rabbit", "WoodCutter", "Help", "Null",
	};

	public static HexEmpty spriteTile;
	public static HexCottage cottageTile;
	public static HexHelp helpTile;
	public static HexTile lastMovedTile;
	/// <summary>
	/// Tiles that refused the move under test (Arena nudges them).
	/// </summary>
	public static List<HexTile> conflicts;
	/// <summary>
	/// What the move under test does once it is accepted (Arena runs them in order).
	/// </summary>
	public static List<TileActionFunc> actions;

	/// <summary>
	/// The type this tile was built for, as named in the level data and the object registry.
	/// </summary>
	public string tileType;
	/// <summary>
	/// The cell's kind: "Null" for a cell that is not on the board, otherwise the tileType.
	/// </summary>
	public string type;
	/// <summary>
	/// Empty for a tile as built; collectables note "Collected" or "Lost" here (kept by undo).
	/// </summary>
	public string state = string.Empty;
	/// <summary>
	/// Bits of Flags; Flags.Static keeps a tile in place.
	/// </summary>
	public uint flags;
	public bool isMovable;
	public bool isHazard;
	public bool allowHighlight = true;
	/// <summary>
	/// The child that is seen; moves, hops and nudges animate it.
	/// </summary>
	public GameObject graphic;
	public TileTrim tileTrim;
	/// <summary>
	/// The graphic's texture for each Arena.Season, by its index; none keeps the material's own.
	/// </summary>
	public Texture2D[] seasonTextures = new Texture2D[0];

	const float jumpTime = 0.35f;
	const float jumpHeight = 0.6f;

	[System.NonSerialized]
	public List<HexTile> adjacent;

	private Trim _trim;
	private Vector3 _graphicRest;
	private bool _holdsQueue;

	public Trim trim
	{
		get
		{
			return _trim;
		}
		set
		{
			_trim = value;
			// A blocked neighbour of the empty slot shows no trim.
			tileTrim.trim = value == Trim.EditBlock ? Trim.None : value;
		}
	}

	/// <summary>
	/// The move count at which this tile last moved.
	/// </summary>
	public int MovedTurn { get; set; }

	protected virtual void Awake()
	{
		_graphicRest = graphic.transform.localPosition;
	}

	protected virtual void OnEnable()
	{
		// Tiles are pooled: a tile spawned again starts as built.
		state = string.Empty;
		MovedTurn = 0;
		_holdsQueue = false;
		BBJuice.StopAll(graphic);
		RestGraphic();
	}

	protected void RestGraphic()
	{
		graphic.transform.localPosition = _graphicRest;
	}

	/// <summary>
	/// Keeps every trim in the board's orientation, whatever the tile's own rotation.
	/// </summary>
	public static void RotateTrims()
	{
		Quaternion board = Arena.Instance.transform.rotation;
		foreach (HexTile t in Arena.Instance.Tiles)
		{
			t.tileTrim.rotation = board;
		}
	}

	public void SetBaseTexture(Arena arena, Arena.Season season)
	{
		int s = (int)season;
		if (s < seasonTextures.Length)
		{
			graphic.GetComponent<Renderer>().material.mainTexture = seasonTextures[s];
		}
	}

	/// <summary>
	/// Brings the tile's look in line with its state and neighbours.
	/// </summary>
	public virtual void ResolveTileAdjacencies()
	{
	}

	/// <summary>
	/// False when the board as it stands breaks a rule at this tile; the offending tiles are
	/// added to conflicts and what an accepted move does here is added to actions.
	/// </summary>
	public virtual bool TestTileAdjacencies()
	{
		bool ok = true;
		if (isHazard)
		{
			foreach (HexTile t in adjacent)
			{
				if (t.tileType == GirlType)
				{
					AddConflict(this);
					AddConflict(t);
					ok = false;
				}
			}
		}
		return ok;
	}

	/// <summary>
	/// Moves this tile into the target's cell at once and hops its graphic there from where it
	/// was; the target's graphic glides the other way, into the cell this tile left. The move
	/// queue stays locked until the hop lands.
	/// </summary>
	public void JumpTo(HexTile target)
	{
		Transform g = graphic.transform;
		Transform tg = target.graphic.transform;
		BBJuice.StopAll(graphic);
		BBJuice.StopAll(target.graphic);

		Vector3 here = transform.position;
		Vector3 from = g.position;
		Vector3 targetFrom = tg.position;
		Vector3 targetOffset = target.transform.TransformPoint(target._graphicRest) - target.transform.position;

		transform.position = target.transform.position;
		g.position = from;
		Vector3 to = transform.TransformPoint(_graphicRest);
		Vector3 targetTo = here + targetOffset;

		MovedTurn = Arena.Instance.Moves;
		_holdsQueue = true;
		float time = Arena.Instance.ReplaySpeedup ? jumpTime * 0.25f : jumpTime;

		BBJuice.Juice(graphic, t =>
		{
			// A parabola over the straight path, jumpHeight above it halfway.
			g.position = Vector3.Lerp(from, to, t) + Vector3.up * (jumpHeight * 4f * t * (1f - t));
		}, time, BBJuice.Options.Single("jump").CallbackEnd(o => EndJump()));

		BBJuice.Juice(target.graphic, t =>
		{
			tg.position = Vector3.Lerp(targetFrom, targetTo, t);
		}, time, BBJuice.Options.TweenCubicOut().Single("jump"));
	}

	void EndJump()
	{
		if (_holdsQueue)
		{
			_holdsQueue = false;
			Arena.Instance.QueueUnlock();
		}
	}

	/// <summary>
	/// The queue was cleared: a hop still in flight no longer unlocks it when it lands.
	/// </summary>
	public void QueueRemove()
	{
		_holdsQueue = false;
	}

	/// <summary>
	/// Feedback for a conflict: a shake with the conflict trim and the illegal-move sound.
	/// </summary>
	public void Nudge()
	{
		Transform g = graphic.transform;
		Vector3 rest = _graphicRest;
		trim = Trim.Conflict;
		SoundFactory.Prefetch("sfxMoveIllegal").SetPosition(transform.position).Play();
		BBJuice.Juice(graphic, t =>
		{
			g.localPosition = rest + Vector3.right * (Mathf.Sin(t * Mathf.PI * 6f) * 0.1f * (1f - t));
		}, 0.4f, BBJuice.Options.Single("nudge"));
	}

	/// <summary>
	/// A small hop after delay seconds, to draw the eye to this tile.
	/// </summary>
	public void AttentionNudge(float delay)
	{
		Transform g = graphic.transform;
		Vector3 rest = _graphicRest;
		BBJuice.Juice(graphic, t =>
		{
			g.localPosition = rest + Vector3.up * (Mathf.Sin(t * Mathf.PI) * 0.3f);
		}, 0.4f, BBJuice.Options.Delay(delay).Single("nudge"));
	}

	protected bool IsNextToGirl()
	{
		return adjacent.Exists(t => t.tileType == GirlType);
	}

	protected bool IsNextToHazard()
	{
		return adjacent.Exists(t => t.isHazard);
	}

	protected static void AddConflict(HexTile tile)
	{
		if (conflicts == null)
		{
			conflicts = new List<HexTile>();
		}
		if (!conflicts.Contains(tile))
		{
			conflicts.Add(tile);
		}
	}

	/// <summary>
	/// Collection and loss go first, so the level's end sees the flowers this move collects.
	/// </summary>
	protected static void AddAction(TileActionFunc action, bool first)
	{
		if (actions == null)
		{
			actions = new List<TileActionFunc>();
		}
		if (first)
		{
			actions.Insert(0, action);
		}
		else
		{
			actions.Add(action);
		}
	}
}
