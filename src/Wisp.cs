using UnityEngine;

/// <summary>
/// The sprite the player customizes. Its wings, flare and trail are the variants of the object
/// registry's "WispWing", "WispFlare" and "WispTrail" types chosen in the profile's spriteParts,
/// spawned as children; flareColor is the controller's colour chosen for WispPart.Flare in the
/// profile's spriteColors, set before the parts spawn so the flare's AssignFlareColor takes it.
/// It redraws on start and on every MessageCustomizeSprite.
/// The wisp glides to the place of its state (menu, customize, or above the sprite's empty tile
/// in the game) and wanders about it by up to the divergences on each axis. An inert wisp ignores
/// its state and stays where it was put, still wandering.
/// </summary>
public class Wisp : MonoBehaviour
{
	public static Wisp instance;

	const string WingType = "WispWing";
	const string FlareType = "WispFlare";
	const string TrailType = "WispTrail";

	public Transform menuAnchor;
	public Transform customizeAnchor;
	/// <summary>Height above the sprite's tile in the game.</summary>
	const float hoverHeight = 1f;
	/// <summary>Share of the way to its place covered per second.</summary>
	const float followSpeed = 3f;

	public Color flareColor = Color.white;
	public bool inert;
	public float xDivergance = 0.1f;
	public float yDivergance = 0.1f;
	public float zDivergance = 0.1f;

	/// <summary>
	/// 0 until SetState: no signal has that number.
	/// </summary>
	int _signal;
	Vector3 _home;
	float _phase;
	GameObject _wing;
	GameObject _flare;
	GameObject _trail;

	public int WingIndex { get { return PartIndex(WingType); } }
	public int FlareIndex { get { return PartIndex(FlareType); } }
	public int TrailIndex { get { return PartIndex(TrailType); } }

	void Awake()
	{
		instance = this;
		_home = transform.position;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void OnEnable()
	{
		Messenger.AddListener<MessageCustomizeSprite>(HandleCustomizeSprite);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<MessageCustomizeSprite>(HandleCustomizeSprite);
	}

	void Start()
	{
		Redraw();
	}

	public void SetState(int signal)
	{
		_signal = signal;
	}

	void Update()
	{
		Vector3 place;
		if (!inert && TryGetPlace(out place))
		{
			_home = Vector3.Lerp(_home, place, Mathf.Min(1f, followSpeed * Time.deltaTime));
		}

		// Three sines of unrelated periods, so the wander does not visibly repeat.
		_phase += Time.deltaTime;
		Vector3 wander = new Vector3(
			xDivergance * Mathf.Sin(_phase * 1.3f),
			yDivergance * Mathf.Sin(_phase * 1.7f + 1f),
			zDivergance * Mathf.Sin(_phase * 0.9f + 2f));
		transform.position = _home + wander;
	}

	bool TryGetPlace(out Vector3 place)
	{
		place = _home;
		if (_signal == WispSignals.menuSignal)
		{
			place = menuAnchor.position;
		}
		else if (_signal == WispSignals.customizeSignal)
		{
			place = customizeAnchor.position;
		}
		else if (_signal == WispSignals.gameSignal && HexTile.spriteTile != null)
		{
			place = HexTile.spriteTile.transform.position + Vector3.up * hoverHeight;
		}
		else
		{
			return false;
		}
		return true;
	}

	void HandleCustomizeSprite(MessageCustomizeSprite message)
	{
		Redraw();
	}

	void Redraw()
	{
		if (GameController.Instance != null)
		{
			flareColor = GameController.Instance.colors[ColorIndex(WispPart.Flare)];
		}

		_wing = Respawn(_wing, WingType, WingIndex);
		_flare = Respawn(_flare, FlareType, FlareIndex);
		_trail = Respawn(_trail, TrailType, TrailIndex);
	}

	GameObject Respawn(GameObject current, string type, int index)
	{
		if (current != null)
		{
			ObjectFactory.Recycle(current);
		}

		if (!ObjectRegistry.GetPrefab(type, index))
		{
			return null;
		}
		return ObjectFactory.Prefetch(type, index).Parent(transform).LocalPosition(Vector3.zero).Spawn();
	}

	static int PartIndex(string type)
	{
		if (!ProfileController<Profiles, Profile>.HasCurrentProfile)
		{
			return 0;
		}
		return ProfileController<Profiles, Profile>.CurrentProfile.spriteParts.MetricGet(type, 0);
	}

	static int ColorIndex(WispPart part)
	{
		if (!ProfileController<Profiles, Profile>.HasCurrentProfile)
		{
			return 0;
		}
		return ProfileController<Profiles, Profile>.CurrentProfile.spriteColors.MetricGet(part.ToString(), 0);
	}
}
