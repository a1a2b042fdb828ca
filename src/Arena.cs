/*
 * Runs one hex-grid sliding puzzle level: it builds the board from level data, turns mouse, touch
 * and joystick input into a queue of grid cells, and moves queued tiles one at a time into the
 * empty sprite tile's slot. MoveTile tries each move on the real transforms, resolves and tests
 * tile adjacencies, and then either animates the move or rolls it back from an undo snapshot.
 * Completed moves are stored as grid indices in a per-level replay so progress can be resumed or
 * played back. When every flower is collected, GameOverStart scores stars, updates the profile and
 * runs the NextLevel coroutine. Many static fields on HexTile (spriteTile, cottageTile,
 * lastMovedTile, actions, conflicts) are shared state that this class sets and clears around each
 * build and move.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using bbToolkit;
using bbToolkit.Collections;
using Random = UnityEngine.Random;

[AddComponentMenu("A Day in the Woods/Arena")]
public class Arena : MonoBehaviour
{
	public enum Season
	{
		Spring,
		Summer,
		Autumn,
		Winter,
		Christmas,
		Halloween,
	}

	[Serializable]
	public class UndoState
	{
		[Serializable]
		public class TileState
		{
			public Vector3 position = Vector3.zero;
			public Quaternion rotation;
			public string state = string.Empty;
			public int lastMove;
		}
		public TileState[] tiles;

		public int collectedBerries;
		public int collectedFlowers;
		public int moves;

		public UndoState()
		{
			// The array is sized for the full grid, but only the first _tiles.Count slots are
			// filled when a snapshot is taken.
			tiles = new TileState[LevelData.GridSize * LevelData.GridSize];
		}
	}

	public const int demoLevels = 16;
	public const string demoPurchaseUrl = "http://studio.example/a-day-in-the-woods/#buynow";
	/// <summary>
	/// Cap on stored snapshots; once 500 exist, UndoPush records no more.
	/// </summary>
	private const int undoSteps = 500;
	/// <summary>
	/// Undo limit per level attempt unless the player has infinite lives; see CanUndo.
	/// </summary>
	public const int MaxUndos = 6;

	/// <summary>
	/// Set by the first Arena to be enabled; later instances never replace it.
	/// </summary>
	private static Arena _instance;
	[SerializeField]
	LevelSet _levelSet;
	[SerializeField]
	int _currentLevel;

	public LevelSet levels {
		get {
			return _levelSet;
		}
	}

	public Camera gameCamera;
	public Texture2D[] matTextures;
	public Texture2D[] backTextures;
	public MeshRenderer mat;
	public MeshRenderer back;
	
	private float _midX;
	private float _midZ;

	private UndoState[] _undo;
	private HelpManager _manager;

	private int _collectedBerries;
	private int _collectedFlowers;
	private int _berries;
	private int _flowers;
	private int _moves;

	private Random.State _randomState;
	private float _fadeOpacity;
	public Texture2D fadeTex;

	private HexTile _girl;
	private HexTile _overTile;
	private List<HexTile> _tiles;
	private bool _gameOver = true;
	private bool _isDebrief;

	/// <summary>
	/// World positions of every grid cell, precomputed in Awake; queue entries and replay entries
	/// are indices into this array.
	/// </summary>
	private Vector3[] _hexGrid;

	/// <summary>
	/// Counter, not a flag: each successful move adds one, and Update only runs MoveTile while it
	/// is zero again.
	/// </summary>
	private int _queueLock = 0;
	private bool _queueEnabled = true;

	/// <summary>
	/// Pending moves as grid-cell indices, in input order; null means no queue.
	/// </summary>
	private List<int> _queue;

	private bool _replaying = false;

	private CameraLookAt _look;

	public static UnityEvent onUndo = new UnityEvent();
	public static UnityEvent onUsedLife = new UnityEvent();
	public static UnityEvent onBuildLevel = new UnityEvent();

	public static int CurrentUndoCount { get; private set; }

	public static bool CanUndo { get { return GameController.HasInfiniteLives || CurrentUndoCount < MaxUndos; } }

	public List<HexTile> Tiles { get { return _tiles;} }

	public static Arena Instance { get { return _instance; } }

	public static string Runtime { get { return Mathf.RoundToInt(Time.realtimeSinceStartup).ToString();} }

    public static int TotalStars
    {
        get {
            int t = 0;
            if ((Instance != null) && (Instance.levels != null)) {
                // Star metrics are keyed by a two-digit level number, so level 7 is read as "07";
                // a level with no entry counts 0.
                for (int i = 0; i < Instance.levels.Count; i++) {
                    t += ProfileController<Profiles, Profile>.CurrentProfile.stars.MetricGet(i.ToString("00"), 0);
                }
            }
            return t;
        }
    }

	/// <summary>
	/// Highest entry in the profile's unlocked list; Mathf.Max over an array needs at least one
	/// entry.
	/// </summary>
	public static int MaxUnlockedLevel { get { return Mathf.Max(ProfileController<Profiles, Profile>.CurrentProfile.unlockedLevels.ToArray()); } }

	public int BerriesLevelCount { get { return _berries; } }

	public int BerriesCollectedCount { get { return _collectedBerries; } }

	static int lastClosest = -1;

	public CameraLookAt CameraLook { 
		get
		{ 
			if (_look == null)
			{
				_look = gameCamera.GetComponent<CameraLookAt>();
			}
			return _look;
		}
	}
	public int Columns { get { return CurrentLevelData == null ? 0 : CurrentLevelData.columns; } }
	public int CurrentLevel {
		get {
			if (GameController.Demo)
			{
				// In the demo, reads and writes are clamped to 0..15, so setting 20 stores 15.
				return Mathf.Clamp(_currentLevel, 0, demoLevels-1);
			}
			return _currentLevel;
		}
		set	{
			if (GameController.Demo)
			{
				_currentLevel = Mathf.Clamp(value, 0, demoLevels-1);
			}
			else
			{
				_currentLevel = value;
			}
		}
	}
	public int Flowers { get { return _flowers; } }
	public int FlowersCollectedCount { get { return _collectedFlowers; } }

	public LevelData CurrentLevelData
	{
		get
		{
			// Returns null for a missing level set or an out-of-range index; Columns and Rows then
			// report 0.
			if (levels != null && CurrentLevel < levels.Count && CurrentLevel >= 0)
			{
				return levels[CurrentLevel];
			}
			print("Not found");
			return null;
		}
	}

	public string CurrentLevelDefinition { get { return string.Format("{0} - {1} ({2})", CurrentLevel, levels[CurrentLevel].levelName, levels[CurrentLevel].name); } }
	public static Season CurrentSeason
	{
		get
		{
			// If the saved theme is not unlocked, falls back to the highest unlocked theme and
			// writes that back to the profile, so the getter can change saved data.
			int t = ProfileController<Profiles, Profile>.CurrentProfile.theme;
			if(!UnlockManager.Instance.IsUnlocked(Unlockable.Theme, t))
			{
				t = UnlockManager.Instance.GetHighestUnlock(Unlockable.Theme);
				CurrentSeason = (Season)t;
			}
			return (Season)t;
		}
		set
		{
			ProfileController<Profiles, Profile>.CurrentProfile.SetTheme(value);
		}
	}

	public bool GameOver
	{
		get
		{
			return _gameOver;
		}
		set
		{
			// Ending the game clears every tile trim except the hovered tile.
			_gameOver = value;
			if (_gameOver && _tiles != null)
			{
				DeselectTiles(null);
			}
		}
	}

	public bool IsDebrief { 
		get {
			return _isDebrief;
		}
		set
		{
			// Entering the debrief discards undo history so no move can be undone afterwards.
			_isDebrief = value;
			if (_isDebrief)
			{
				UndoClear();
			}
		}
	}
	public bool IsGirlSafe
	{
		get
		{
			// Unsafe when there is no girl tile or any neighbour within one step is a hazard.
			bool safe = _girl != null;
			if (_girl != null)
			{
				var adjacent = ListPool<HexTile>.Get();
				GetAdjacentTiles(_girl, 1, adjacent);
				foreach(HexTile adj in adjacent)
				{
					if(adj.isHazard)
					{
						safe = false;
						break;
					}
				}
				ListPool<HexTile>.Release(adjacent);
			}
			return safe;
		}
	}
	public int Moves { get { return _moves; } }
	public bool QueueIsLocked { get { return _queueLock != 0; } }
	public int QueueLength { get { return _queue == null ? 0 : _queue.Count; } }

    public bool Retry { get { return retry; } set { retry = value; }}

	public bool ReplaySpeedup { get; private set; }
	public bool Replaying
	{
		get {
			return _replaying;
		}
		// Each change resets the speed-up and posts a start or end signal.
		private set {
			_replaying = value;
			ReplaySpeedup = false;
			Messenger.Post(_replaying ? GameSignals.ReplayStart : GameSignals.ReplayEnd);
		}
	}
	public int Rows { get { return CurrentLevelData == null ? 0 : CurrentLevelData.rows; } }

	void Awake()
	{
		CameraLookAt look = gameCamera.GetComponent<CameraLookAt>();
		// Caches the orbit camera; Update and RecenterCamera use it before ResetCamera has run.
		orbit = look.orbit;

		Replaying = false;
		_fadeOpacity = 0.0f;

		_hexGrid = new Vector3[LevelData.GridSize * LevelData.GridSize];
		for(int i = 0; i < _hexGrid.Length; ++i)
		{
			_hexGrid[i] = LevelData.GetTilePosition(i);
		}
	}
	
	// returns the index of the tile that is closest to these coordinates.
	public int ClosestTile(Vector3 argPoint)
	{
		int closest = -1;
		float sqrDistance = 1.0f;

		int index = 0;
		foreach (HexTile t in _tiles)
		{
			if(t.allowHighlight) {
				Transform tt = t.transform;
				float d = bbGeometryUtility.SqrDistanceXZ(tt.position, argPoint);
				if (d < sqrDistance)
				{
					closest = index;
					sqrDistance = d;
				}
			}
			index++;
		}
		return closest;
	}

	/// <summary>
	/// Same search over the fixed grid cells, but the default is 0, so a point far from every cell
	/// still maps to cell 0.
	/// </summary>
	public int ClosestGrid(Vector3 argPoint)
	{
		int closest = 0;
		float sqrDistance = 1.0f;
		int index = 0;
		foreach(Vector3 g in _hexGrid)
		{
			float d = bbGeometryUtility.SqrDistanceXZ(g, argPoint);
			if (d < sqrDistance)
			{
				closest = index;
				sqrDistance = d;
			}
			index++;
		}
		return closest;
	}

	public void LostBerry()
	{
	}

	/// <summary>
	/// Counts a collectable by its tile type string; any other string changes nothing.
	/// </summary>
	public void Collect(string argCollectable)
	{
		if (argCollectable == "Flowers")
		{
			_collectedFlowers++;
		}

		if (argCollectable == "BerryBush")
		{
		   _collectedBerries++;
		}
	}

	public void ConstrainWebDemo()
	{
		if(GameController.isWebPlayer && Screen.fullScreen)
		{
			Screen.fullScreen = false;
			Application.OpenURL(demoPurchaseUrl);
		}
	}

	// interface
	public void StartCreateLevel(string levelStartType)
	{
		Debug.LogFormat("Start level: {0}", levelStartType);
		StartCoroutine(CreateLevel());
	}

	public void ClearArena()
	{
		StartCoroutine( StartClearArena( false ) );
	}

	public void ClearArenaAsync()
	{
		StartCoroutine( StartClearArena( true ) );
	}

	/// <summary>
	/// Shared by the sync and async clears. With asynchronous false it never yields, so
	/// StartCoroutine finishes all of it at once; CreateLevel relies on this before building new
	/// tiles.
	/// </summary>
	private IEnumerator StartClearArena( bool asynchronous )
	{
		BubbleController.Instance.Clear();
		
		QueueClear();
		GameOver = true;
		IsDebrief = false;
		// Restores the random state saved in Start so each level build draws the same random
		// sequence.
		Random.state = _randomState;
		HexTile.lastMovedTile = null;
		_girl = null;
		HexTile.spriteTile = null;
		_collectedBerries = 0;
		_collectedFlowers = 0;
		_moves = 0;
		_flowers = 0;
		_berries = 0;
		_queueLock = 0;

		// Old tiles are copied aside before _tiles is nulled, so the rest of the class sees an
		// empty arena while removal animations are still running.
		List<HexTile> tiles = null;
		if(_tiles != null)
		{
			tiles = new List<HexTile>(_tiles);
		}

		_tiles = null;
		_overTile = null;
		HexTile.spriteTile = null;

		if(_manager != null) {
			GameObject.Destroy(_manager.gameObject);
			if(asynchronous) {
				yield return null;
			}
		}

		if(tiles != null)
		{
			foreach(HexTile t in tiles)
			{
				if(asynchronous) {
					// Each tile is delayed by up to 0.01 s, which staggers the fly-away
					// animations.
					yield return new WaitForSeconds(Random.value * 0.01f);
					RemoveTileAsync(t);
				}
				else {
					ObjectFactory.Recycle(t.gameObject);
				}
			}
		}
	}

	private void RemoveTileAsync(HexTile t)
	{
		// Slides the tile 20 units back and 1 up while tipping it 90 degrees over 1.5 s, then
		// returns it to the pool.
		BBJuice.MoveBy(t.gameObject, new Vector3(0, 1, -20), 1.5f, BBJuice.Options.TweenCubicOut().CallbackEnd(delegate
		{
			ObjectFactory.Recycle(t.gameObject);
		}));
		BBJuice.RotateBy(t.gameObject, Quaternion.Euler(-90, 0, 0), 1.5f, BBJuice.Options.TweenCubicOut());
	}
	
	public static int createLevelLicense { get; private set; }

	/// <summary>
	/// Builds the current level. The steps run in a fixed order: clear the old board, spawn tiles,
	/// compute adjacency, resolve, reset the camera, enable play and offer any saved replay.
	/// </summary>
	public IEnumerator CreateLevel()
	{
		// Each call takes a new ticket; after the short wait an older call sees a newer ticket and
		// stops, so only the latest request builds.
		int license = ++createLevelLicense;
		_replay = new List<int>();
		UnityEngine.Debug.Log("Create Level");

		ProfileController<Profiles, Profile>.CurrentProfile.lastLevel = CurrentLevel;
		
		Input.ResetInputAxes();
		yield return new WaitForSeconds(0.1f);		

		if(license != createLevelLicense)
		{
			yield break;
		}
		
		if (GameController.Instance.watchingAd || GameController.Instance.showingOutOfLives)
		{
			Debug.Log("User is watching an ad or out of lives");
			bool cancel = false;
			// The cancel callback only sets a flag; it is removed once the ad or out-of-lives
			// screen closes, and a cancelled build clears the arena instead.
			UnityAction onCancel = () => { cancel = true; };
			GameController.onCancelShowAd.AddListener(onCancel);
			while (GameController.Instance.watchingAd || GameController.Instance.showingOutOfLives)
			{
				yield return null;
			}
			GameController.onCancelShowAd.RemoveListener(onCancel);
			if (cancel)
			{
				Debug.Log("User is ditching");
				QueueClear();
				ClearArena();
				yield break;
			}			
		}

		SpilGames.Unity.Spil.Instance.SendlevelStartEvent(string.Format("World{0}:Level{1}", CurrentLevelData.world, CurrentLevelData.index - CurrentLevelData.world * 15));
		
		QueueClear();
		// Synchronous clear, so the old board is gone before new tiles are spawned.
		ClearArena();

		if (CurrentLevelData.helpManager != null)
		{
			_manager = Instantiate(CurrentLevelData.helpManager);
		}
		_tiles = new List<HexTile>(Columns * Rows);

		GameController.Instance.statePlay.SetMoves(_moves);
		GameController.Instance.statePlay.SetPar(CurrentLevelData.par);
		GameController.Instance.statePlay.SetLevel((CurrentLevel + 1) + " - " + CurrentLevelData.levelName);

		Vector3 pos = Vector3.zero;

		SetSeason((int)CurrentSeason);
		
		for (int i = 0; i < CurrentLevelData.tiles.Length; i++)
		{
			// Tile data index i is placed at grid cell i.
			pos = LevelData.GetTilePosition(i);

			HexTile tile = CreateTile(CurrentLevelData.tiles[i].tileType, CurrentLevelData.tiles[i].variant, pos, CurrentLevelData.tiles[i].rotation);
			if (tile.tileType == "Girl")
			{
				_girl = tile;
			}
			else if(tile.tileType == "Sprite")
			{
				HexTile.spriteTile = (HexEmpty)tile;
			}
			else if(tile.tileType == "Cottage")
			{
				HexTile.cottageTile = (HexCottage)tile;
			}
			else if (tile.tileType == "BerryBush")
			{
				_berries++;
			}
			else if (tile.tileType == "Flowers")
			{
				_flowers++;
			}
			_tiles.Add(tile);
		}

		if (MusicManager.Instance)
		{
			MusicManager.Instance.ReevaluateTracks();
		}

		GameController.Instance.statePlay.ShowGinjahTile();

		GameController.Instance.statePlay.ShowBerry(_berries > 0);
		GameController.Instance.statePlay.SetBerryCollected(false);
		GameController.Instance.statePlay.SetBerryLost(false);
		GameController.Instance.statePlay.ShowFlowers(_flowers);
		GameController.Instance.statePlay.SetFlowersCollected(0);

		GameController.Instance.statePlay.ResetGui();

		// Adjacency lists must exist before ResolveAllTiles, which reads them.
		RecomputeAdjacentTiles();
		ResolveAllTiles();
		HexTile.RotateTrims();
		ResetCamera();
		
		GameOver = false;
		// Play is enabled first, then the undo history and counter are reset for the new attempt.
		UndoClear();
		
		SoundFactory.Prefetch("sfxLevelStart").Play();

		ShowValidMoves();
		
		if(onBuildLevel != null) {
			onBuildLevel.Invoke();
		}

		if (ProfileController<Profiles, Profile>.HasCurrentProfile)
		{
			// Every build, including a retry or reset, costs a life when a profile exists.
			ProfileController<Profiles, Profile>.CurrentProfile.UsePlayerLife();
			if(onUsedLife != null) {
				onUsedLife.Invoke();
			}
		}

		if (ProfileController<Profiles, Profile>.CurrentProfile.HasReplayLevel(CurrentLevel))
		{
			Debug.Log("Load level progress");
			int doReplay = 0;
			// The coroutine waits until one of the two buttons sets doReplay to 1 or -1.
			GameController.Instance.ShowConfirmation("LEVEL_PROGRESS", "YES", "NO", () => { doReplay = 1; }, () => { doReplay = -1; }, null);
			while (doReplay == 0)
			{
				yield return null;
			}

			if (doReplay == 1)
			{
				_replay = ProfileController<Profiles, Profile>.CurrentProfile.GetReplay(CurrentLevel);
				// _replay is replaced by the saved list, so new moves made after the replay are
				// appended to it.
				StartCoroutine(Replay(false));
			}
			else
			{
				ProfileController<Profiles, Profile>.CurrentProfile.ClearReplayLevel(CurrentLevel);
			}
		}
		else
		{
			PingCollectables(true, true, true);
		}
	}

    public static void PingCollectables(bool flower, bool berry, bool delay)
    {
        // Finds tiles to nudge: stateless HexCollectable tiles when flower is set, and
        // HexCollectableObstacle tiles when berry is set.
        List<HexTile> collectables = Instance.Tiles.FindAll(t =>
            t.state == string.Empty && flower && t is HexCollectable ||
            berry && t is HexCollectableObstacle
        );
        if (delay) {
            for (int i = 0; i < collectables.Count; ++i) {
				// Delays are staggered: the first at 1.1 s, the third (i = 2) at 1.5 s.
				collectables[i].AttentionNudge(1.1f + i * 0.2f);
            }
        }
        else {
            for (int i = 0; i < collectables.Count; ++i) {
                collectables[i].AttentionNudge(0);
            }
        }
    }

    /// <summary>
    /// Spawns a pooled tile under the arena. Rotation steps are 60 degrees about Y, so 2 gives 120.
    /// Returns null when the registry has no prefab for the type and variant.
    /// </summary>
    public HexTile CreateTile(string argType, int argVariant, Vector3 argPosition, int argRotation)
	{
		GameObject prefab = ObjectRegistry.GetPrefab(argType, argVariant);
		if (prefab)
		{
			var spawn = ObjectFactory.Prefetch(prefab.name).Parent(transform).Position(argPosition).Rotation(Quaternion.Euler(0, argRotation * 60, 0));
			HexTile t = spawn.GetComponent<HexTile>();
			// The seasonal texture is applied before Spawn.
			t.SetBaseTexture(Arena.Instance, Arena.CurrentSeason);
			spawn.Spawn();
			return t;
		}
		return null;
	}
	
	/// <summary>
	/// Clears trims on all tiles except the excluded ones and the hovered tile.
	/// </summary>
	private void DeselectTiles(List<HexTile> excludeTiles)
	{
		if (_tiles != null)
		{
			foreach (HexTile t in _tiles)
			{
				if (excludeTiles != null && excludeTiles.Contains(t))
				{
					continue;
				}
				if (t == _overTile)
				{
					continue;
				}				
				t.trim = HexTile.Trim.None;
			}
		}
	}

	private void GameLock()
	{
		GameController.InputLock();
		_overTile = null;
		DeselectTiles(null);
	}

	private void GameUnlock()
	{
		GameController.InputUnlock();
		ShowValidMoves();
	}
	
	/// <summary>
	/// Returns true if the level was finished by this call or already over, and false while flowers
	/// remain. Stars: 1 for all flowers, +1 for all berries, +1 for also being at or under par.
	/// With par 10: 9 moves and all berries gives 3; 9 moves with a berry missing gives 1.
	/// </summary>
	public bool GameOverStart()
	{
		// game is already over, multiple calls are ok.
		if (_gameOver)
		{
			return true;
		}
		
		// The level is ending, so saved mid-level progress is dropped.
		ProfileController<Profiles, Profile>.CurrentProfile.ClearReplayLevel(CurrentLevel);

		if (_flowers == _collectedFlowers)
		{
			int stars = 1;
			if (BerriesLevelCount == BerriesCollectedCount)
			{
                Analytics.CustomEvent("LevelMetric", new Dictionary<string, object>
                {
                    { "Level", Arena.Instance.CurrentLevel },
                    { "Berries", BerriesLevelCount }
                });
                ++stars;
			}
			if (_moves <= CurrentLevelData.par && BerriesLevelCount == BerriesCollectedCount)
			{
                Analytics.CustomEvent("LevelMetric", new Dictionary<string, object>
                {
                    { "Level", Arena.Instance.CurrentLevel },
                    { "Moves", _moves }
                });
                ++stars;
			}
            Analytics.CustomEvent("LevelMetric", new Dictionary<string, object>
            {
                { "Level", Arena.Instance.CurrentLevel },
                { "Stars", stars }
            });
			
			SpilGames.Unity.Spil.Instance.SendlevelCompleteEvent(string.Format("World{0}:Level{1}", CurrentLevelData.world, CurrentLevelData.index - CurrentLevelData.world * 15));
			// Stored before the records change so later code can compare against the old total.
			lastTotalStars = TotalStars;

			// Update records
			int levelStars = ProfileController<Profiles, Profile>.CurrentProfile.stars.MetricGet(CurrentLevel.ToString("00"), 0);
			if(levelStars <= stars)
			{
				int levelMoves = ProfileController<Profiles, Profile>.CurrentProfile.moves.MetricGet(CurrentLevel.ToString("00"), -1);
				// Saves when the stars are not fewer and either the moves are no worse, nothing
				// was stored before (default -1), or the star count rose.
				if(levelMoves >= _moves || levelMoves <= 0 || levelStars < stars)
				{
					ProfileController<Profiles, Profile>.CurrentProfile.LevelCompleted(CurrentLevel);

					ProfileController<Profiles, Profile>.CurrentProfile.moves.MetricSet(CurrentLevel.ToString("00"), _moves);
					ProfileController<Profiles, Profile>.CurrentProfile.stars.MetricSet(CurrentLevel.ToString("00"), stars);
					ProfileController<Profiles, Profile>.CurrentProfile.berry.MetricSet(CurrentLevel.ToString("00"), _collectedBerries);
				}
			}
			ProfileController<Profiles, Profile>.CurrentProfile.lastLevel = Mathf.Min(CurrentLevel + 1, MaxUnlockedLevel);
			// Started by name so NextLevelCancel can stop it with StopCoroutine(string).
			StartCoroutine("NextLevel");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fills the caller's list with every other tile whose squared XZ distance is below
	/// 3*argDistance + 0.01. For distance 1 the limit is 3.01, so a tile about 1.732 away (squared
	/// 3.0) is included. The list is cleared first, so pooled lists can be reused.
	/// </summary>
	void GetAdjacentTiles(HexTile argTile, int argDistance, List<HexTile> tiles)
	{
		tiles.Clear();
		
		foreach(HexTile t in _tiles)
		{
			if(t == argTile)
			{
				continue;
			}
			var dist = Vector3.ProjectOnPlane(t.transform.position - argTile.transform.position, Vector3.up).sqrMagnitude;
			if(dist < (3*argDistance + 0.01f))
			{
				tiles.Add(t);
			}
		}
	}

	private IEnumerator CompletedGame(string argTargetLevel)
	{
		yield return CameraFade.FadeCameraOut(Camera.main, Color.black, 0, cameraFadeTime, null, null);
		SceneManager.LoadScene(argTargetLevel);
	}

    public enum NextLevelResult {
        GameOver, NextLevel, NotEnoughStars
    }

	/// <summary>
	/// Past the last level (16 in the demo) it logs completion and fades to an end scene. If the
	/// next level's world is locked it returns NotEnoughStars and does not change the level.
	/// </summary>
	public NextLevelResult LevelNext()
	{
		int nextLevel = CurrentLevel + 1;
		int maxLevels = GameController.Demo ? demoLevels : levels.Count;
		if (nextLevel >= maxLevels)
		{
			if(GameController.Demo)
            {
                Analytics.CustomEvent("DemoComplete");
            }
            else
            {
                Analytics.CustomEvent("GameComplete");
			}
            StartCoroutine(CompletedGame(GameController.Demo ? "demoEnd" : "endGameCredits"));
            return NextLevelResult.GameOver;
		}
        if (!levels.worlds[levels[nextLevel].world].IsUnlocked()) {
            return NextLevelResult.NotEnoughStars;
        }
		CurrentLevel = nextLevel;
		StartCreateLevel("Next Level");
        return NextLevelResult.NextLevel;
    }

	public void LevelPrevious()
	{
		// Wraps around: from level 0 in a 40-level set it goes to 39.
		CurrentLevel = (CurrentLevel - 1 + levels.Count) % levels.Count;
		StartCreateLevel("Previous Level");
	}
	
	public void LevelRetry()
	{
		StartCreateLevel("Retry Level");
	}
	
	/// <summary>
	/// A tile can move only if it is not the empty sprite tile, has no Static flag, is marked
	/// movable and currently neighbours the sprite tile.
	/// </summary>
	private bool Movable(HexTile argTile)
	{
		if (argTile == HexTile.spriteTile || (argTile.flags & (uint)Flags.Static) > 0)
		{
			return false;
		}
		if (argTile.isMovable)
		{
			var adjacent = ListPool<HexTile>.Get();
			GetAdjacentTiles(argTile, 1, adjacent);
			if(adjacent != null)
			{
				foreach (HexTile adj in adjacent)
				{
					if (adj == HexTile.spriteTile)
					{
						ListPool<HexTile>.Release(adjacent);
						return true;
					}
				}
			}
			ListPool<HexTile>.Release(adjacent);
		}
		return false;
	}

	public void RefreshBoard()
	{
		DeselectTiles(ShowValidMoves());
	}
	
	/// <summary>
	/// Runs one queued move per call. The swap is applied to the real transforms, resolved and
	/// tested; on success it is turned into an animation, and on failure the undo snapshot taken
	/// just before is restored.
	/// </summary>
	private void MoveTile()
	{
		if (!_queueEnabled)
		{
			return;
		}
		GameController.Instance.statePlay.ShowMustCollectFlowers(false);

		HexTile t = QueueTileNext();
		// A blocked next cell or an ended game discards the whole queue, not just that entry.
		if (!Movable(QueueTileNext()) || GameOver)
		{
			QueueClear();
			_queue = null;
			return;
		}
		
		RefreshBoard();

		// The snapshot is taken before any change so the failure branch can restore it with
		// UndoPop.
		UndoPush();

		HexTile.lastMovedTile = null;
		
		Vector3 here = t.transform.position;
		Vector3 there = HexTile.spriteTile.transform.position;
		
		// Tentative swap with the empty tile so adjacency can be tested in the new layout.
		t.transform.position = there;
		HexTile.spriteTile.transform.position = here;
		
		_moves++;

		RecomputeAdjacentTiles();
		ResolveAllTiles();
		// Resolving is done twice on the new layout before the test.
		ResolveAllTiles();
		HexTile.lastMovedTile = t;

		// Every tile is tested; failures fill HexTile.conflicts.
		bool ok = TestAllTiles();
		if (ok)
		{
			RefreshBoard();
			
			// Positions are put back so JumpTo can animate the tile from its old place; the sprite
			// tile jumps straight to the vacated cell.
			t.transform.position = here;
			HexTile.spriteTile.transform.position = there;
			
			t.JumpTo(HexTile.spriteTile);
			HexTile.spriteTile.transform.position = here;
			
			RecomputeAdjacentTiles();
			ResolveAllTiles();
			HexTile.RotateTrims();
			
			if (!_replaying && !_gameOver)
			{
				// Recorded as the grid index from the queue; replay and game-over moves are not
				// saved.
				_replay.Add(_queue[0]);
				ProfileController<Profiles, Profile>.CurrentProfile.SetReplay(CurrentLevel, _replay);
			}
			
			_queue.RemoveAt(0);
			
			if (HexTile.actions != null)
			{
				foreach (HexTile.TileActionFunc action in HexTile.actions)
				{
					// Actions collected while resolving run once, after the move is committed, and
					// are then cleared.
					action();
				}
				HexTile.actions = null;
			}
			// Further queued moves wait until QueueUnlock brings the counter back to zero.
			QueueLock();
		}
		else
		{
			// Restores the board and counters and removes the snapshot just pushed, so a rejected
			// move leaves no undo step.
			UndoPop(false);
			QueueClear();
			RecomputeAdjacentTiles();
			ResolveAllTiles();
			
			if (HexTile.conflicts != null)
			{
				foreach (HexTile c in HexTile.conflicts)
				{
					c.Nudge();
				}
			}
			HexTile.actions = null;
		}
		GameController.Instance.statePlay.SetMoves(_moves);
	}

	private void NextLevelCancel()
	{
		StopCoroutine("NextLevel");
	}

	/// <summary>
	/// Runs the end-of-level sequence. GameOver is set first so repeated GameOverStart calls return
	/// early; the steps then wait on animations, state transitions and sounds in turn.
	/// </summary>
	private IEnumerator NextLevel()
	{
		if (GameOver)
		{
			yield break;
		}

		int nextLevel = CurrentLevel + 1;
		int maxLevels = GameController.Demo ? demoLevels : levels.Count;

		retry = false;
		GameOver = true;
		
		yield return new WaitForSeconds(0.3f);
		
		//wait for berry animation to finish
		while (BBJuice.Instance.juices.Find(j => j.identifier == "collect") != null)
		{
			yield return new WaitForSeconds(0.3f);
		}
		
		GameController.Instance.BlankState();
		yield return new WaitForSeconds(0.5f);

		GameController.Instance.GameEnd();
		yield return new WaitForSeconds(0.3f);
		
		Instance.ResetCamera();
		
		//wait for state to transition to something else, if necessary
		while (GameController.Instance.statePlay.InTransition)
		{
			yield return null;
		}

		// After the final level, a player who has not seen the crowning message goes to a cottage
		// zoom lasting as long as the end sound, and LevelNext then loads the end scene.
		if (nextLevel >= maxLevels && !ProfileController<Profiles, Profile>.CurrentProfile.seenCrowningMessage)
		{
			IsDebrief = true;
			GameController.Instance.BlankState();

			cameraFadeTime = SoundFactory.Prefetch("sfxLevelEnd").Play().LengthFromPitch;
			GameController.Instance.stateDebrief.ZoomToCottage(false, cameraFadeTime);
			LevelNext();
			yield break;
		}

		SoundFactoryHandle source = SoundFactory.Prefetch("sfxDebriefDoor").Play();
		// The debrief starts about three quarters of the way through the door sound.
		yield return new WaitForSeconds(source.instance.length * 0.75f);

		Messenger.Post(GameSignals.TapToContinue);
		
		if(Instance.CurrentLevelData.completeSound != string.Empty)
		{
			SoundFactory.Prefetch(Instance.CurrentLevelData.completeSound).Play();
		}
		
		if (Instance.CurrentLevelData.completeString != string.Empty)
		{
			HexTile.cottageTile.ShowMessage();
			GameController.Instance.statePlay.PressAnyKey = true;
			// When the level has a completion message, play waits until the cottage bubble closes.
			while(HexTile.cottageTile.BubbleShowing)
			{
				yield return null;
			}
			GameController.Instance.statePlay.PressAnyKey = false;
		}

		yield return new WaitForSeconds(0.05f);
		IsDebrief = true;
			
		SoundFactory.Prefetch("sfxLevelEnd").Play();
		GameController.Instance.Debrief();
	}
	
	void OnEnable()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		Messenger.AddListener<MessageLostBerry>(HandleLostBerry);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<MessageLostBerry>(HandleLostBerry);
	}

	void HandleLostBerry(MessageLostBerry message)
	{
		GameController.Instance.statePlay.SetBerryLost(message.lost);
		if (message.lost)
		{
			SoundFactory.Prefetch("sfxBerriesLost").Play();
		}
	}

	void OnGUI()
	{
		if (_fadeOpacity > 0.0f)
		{
			GUI.color = Color.black * _fadeOpacity;
			// The rectangle extends past the screen on every side so the fade covers the edges.
			GUI.DrawTexture(new Rect(-10, -10, Screen.width + 50, Screen.height + 50), fadeTex, ScaleMode.StretchToFill);
		}
    }
	
	/// <summary>
	/// Queues a grid cell. Returns false only when the nearest highlightable tile has type "Null".
	/// A repeat of the last queued cell, or a cell with no tile within 1 unit, is ignored but still
	/// returns true.
	/// </summary>
	bool QueueAdd(int index)
	{
		if(_queue == null)
		{
			_queue = new List<int>();
		}

		// lastClosest is static and reset on button release, so dragging across one cell queues it
		// once.
		if (index == lastClosest)
		{
			return true;
		}
		lastClosest = index;
		
		int t = ClosestTile(_hexGrid[index]);
		if (t < 0)
		{
			return true;
		}
		
		HexTile tile = _tiles[t];
		
		if (tile.type != "Null")
		{
			_queue.Add(index);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Clears each tile's queue marker, the lock counter and the queue itself.
	/// </summary>
	void QueueClear()
	{
		if (_tiles != null)
		{
			foreach (HexTile t in _tiles)
			{
				if (t != null)
				{
					t.QueueRemove();
				}
			}
		}
		_queueLock = 0;
		_queue = null;
	}
	
	public void QueueLock()
	{
		_queueLock++;
	}

	/// <summary>
	/// Peeks at the first queued cell without removing it and looks up whichever tile now sits
	/// there, since tiles move between cells.
	/// </summary>
	public HexTile QueueTileNext()
	{
		if (_queue == null || _queue.Count == 0)
		{
			return null;
		}
		
		int t = ClosestTile(_hexGrid[_queue[0]]);
		if (t < 0)
		{
			return null;
		}

		return _tiles[t];
	}
	
	public void QueueUnlock()
	{
		// Never goes below zero, so extra unlocks are harmless.
		if (_queueLock == 0)
		{
			return;
		}
		_queueLock--;
	}
	
	/// <summary>
	/// Rebuilds every tile's neighbour list in place, allocating a list only the first time.
	/// </summary>
	void RecomputeAdjacentTiles()
	{
		for(int i = 0; i < _tiles.Count; ++i)
		{
			if (_tiles[i].adjacent == null)
			{
				_tiles[i].adjacent = new List<HexTile>(6);
			}
			GetAdjacentTiles(_tiles[i], 1, _tiles[i].adjacent);
		}
	}

    public void ResetCamera()
    {
		CameraLookAt look = gameCamera.GetComponent<CameraLookAt>();
		orbit = look.orbit;

		orbit.orbitDistance = levels[CurrentLevel].cameraDistance;
		orbit.orbitDistanceDefault = levels[CurrentLevel].cameraDistance;
		orbit.orbitPosition = levels[CurrentLevel].cameraFocus;
		orbit.Recenter();
		GameController.Instance.lookAtTarget.position = levels[CurrentLevel].cameraFocus;
		// In edit mode nothing updates the camera each frame, so it is snapped to the orbit pose
		// here.
		if (Application.isEditor && !Application.isPlaying)
		{
			look.transform.position = orbit.transform.position;
			look.transform.rotation = orbit.transform.rotation;
		}
    }
    public void RecenterCamera(HexTile argTile)
    {
		orbit.orbitPosition = argTile.transform.position;
		GameController.Instance.lookAtTarget.position = argTile.transform.position;
    }

	List<int> _replay = new List<int>();

	/// <summary>
	/// Feeds the stored moves back through the queue so Update replays them with MoveTile.
	/// </summary>
	private IEnumerator Replay(bool doReset)
	{
		if(doReset)
		{
			// ResetLevel rebuilds the level, and CreateLevel replaces _replay with an empty list,
			// so the list is kept and put back.
			var replay = _replay;
			yield return ResetLevel(0);
			_replay = replay;
			HexTile.spriteTile.Snap();
			yield return new WaitForSeconds(1.0f);
		}
		else {
			yield return new WaitForSeconds(0.125f);
			yield return new WaitForSeconds(1.0f);
		}
		_queue = new List<int>(_replay.ToArray());
		Replaying = true;

		// Input stays locked for the whole playback; holding a touch sets ReplaySpeedup.
		GameController.InputLock();
		ReplaySpeedup = false;
		while(_queue != null && _queue.Count > 0)
		{
			ReplaySpeedup = UserInput.Touches() > 0;
			yield return null;
		}
		ReplaySpeedup = false;
		
		// If the replayed moves finished the level, the level is reset again.
		if (GameOver)
		{
			yield return ResetLevel(0);
		}

		if(!doReset)
		{
			yield return new WaitForSeconds(1.5f);
		}
		GameController.InputUnlock();
		Replaying = false;
	}

	public Coroutine ResetLevel(float resetTime)
	{
		return StartCoroutine(ResetLevelCoroutine(resetTime));
	}

	/// <summary>
	/// Does nothing outside a session or once the game is over; otherwise drops saved progress,
	/// ends play and rebuilds. Any positive resetTime waits a fixed 0.3 s.
	/// </summary>
	private IEnumerator ResetLevelCoroutine(float resetTime)
	{
		if (!GameController.GameInSession || GameOver)
		{
			yield break;
		}

		ProfileController<Profiles, Profile>.CurrentProfile.ClearReplayLevel(CurrentLevel);
		
		HelpManager.HideAll();
		
		GameOver = true;
		
		if (resetTime > 0)
		{
			yield return new WaitForSeconds(0.3f);
		}
		StartCreateLevel("Reset Level Coroutine");
	}
	
	void ResolveAllTiles()
	{
		for (int i = 0; i < _tiles.Count; ++i)
		{
			_tiles[i].ResolveTileAdjacencies();
		}
	}

	public void SetSeason(int argSeason)
	{
		// Unknown season values fall back to the first one, so 9 becomes Spring (0). The value
		// then indexes both texture arrays, which need one entry per season.
		var season = Enum.GetValues(typeof(Season)) as int[];
		bool match = false;
		for(int i = 0; i < season.Length; ++i)
		{
			if(argSeason == season[i])
			{
				match = true;
				break;
			}
		}
		if(!match)
		{
			argSeason = season[0];
		}

		CurrentSeason = (Season) argSeason;
		mat.material.mainTexture = matTextures[argSeason];
		back.material.mainTexture = backTextures[argSeason];
		
		MessageSetSeason.Send((Season)argSeason);
		
		if(Tiles != null)
		{
			foreach(HexTile t in Tiles)
			{
				if(t != null)
				{
					t.SetBaseTexture(Arena.Instance, Arena.CurrentSeason);
				}
			}
		}
	}
	
	void ClearValidMoves()
	{
		foreach (HexTile tile in Tiles)
		{
			tile.trim = HexTile.Trim.None;
		}
		
	}
	/// <summary>
	/// Marks the sprite tile's neighbours: the hovered one and movable ones get Edit, the rest
	/// EditBlock. It returns them so RefreshBoard can clear trims on every other tile.
	/// </summary>
	List<HexTile> ShowValidMoves()
	{
		List<HexTile> moveTiles = new List<HexTile>();
		if (HexTile.spriteTile != null)
		{
			var adjacent = ListPool<HexTile>.Get();
			GetAdjacentTiles(HexTile.spriteTile, 1, adjacent);
			if(adjacent != null)
			{
				foreach (HexTile t in adjacent)
				{
					if (t == _overTile)
					{
						t.trim = HexTile.Trim.Edit;
					}
					else
					{
						t.trim = (t.isMovable ? HexTile.Trim.Edit : HexTile.Trim.EditBlock);
					}
					moveTiles.Add(t);
				}
			}
			ListPool<HexTile>.Release(adjacent);
		}
		return moveTiles;
	}

	void Start()
	{
		// Saved once; StartClearArena restores it before each build.
		_randomState = Random.state;
	}
	
	public void GameSessionRestart()
	{
		StartCreateLevel("Session Restart");
	}
	
	bool TestAllTiles()
	{
		bool ok = true;
		HexTile.conflicts = null;
		for (int i = 0; i < _tiles.Count; i++)
		{
			// &= is used instead of && so every tile is tested and all conflicts are collected,
			// not just the first.
			ok &= _tiles[i].TestTileAdjacencies();
		}
		return ok;
	}
	
	public void UndoClear()
	{
		_undo = null;
		CurrentUndoCount = 0;
	}

	/// <summary>
	/// Succeeds only under the limit and with a snapshot to pop; the counter rises only on success.
	/// Hitting the limit plays an error sound and shows the limited-undo notice once per profile.
	/// </summary>
	public void UndoMove()
	{
		if(CanUndo && UndoPop(true))
		{
			CurrentUndoCount++;
			if(onUndo != null) {
				onUndo.Invoke();
			}
			GameController.Instance.statePlay.ShowFlash();
			SoundFactory.Prefetch("sfxUndo").Play();
		}
		else if(!CanUndo)
		{
			SoundFactory.Prefetch("sfxMoveIllegal").Play();
			if(ProfileController<Profiles, Profile>.HasCurrentProfile && !ProfileController<Profiles, Profile>.CurrentProfile.seenLimitedUndoMessage)
			{
				GameController.Notify("LIMITEDUNDOS");
				ProfileController<Profiles, Profile>.CurrentProfile.seenLimitedUndoMessage = true;
			}
		}
	}

	/// <summary>
	/// Restores and removes the newest snapshot. stopAnimations is false when MoveTile rolls back a
	/// rejected move and true for a player undo. Returns false with no history or after game over.
	/// </summary>
	bool UndoPop(bool stopAnimations)
	{
		if (_undo == null || _undo.Length == 0 || GameOver)
		{
			return false;
		}

		QueueClear();
		iTween.Stop(gameObject, true);
		HexTile.lastMovedTile = null;
		
		int index = _undo.Length - 1;
		UndoState state = _undo[index];
		
		_collectedBerries = state.collectedBerries;
		_collectedFlowers = state.collectedFlowers;
		_moves = state.moves;
		
		for (int i = 0; i < _tiles.Count; i++)
		{
			_tiles[i].transform.position = state.tiles[i].position;
			_tiles[i].graphic.transform.rotation = state.tiles[i].rotation;
			_tiles[i].state = state.tiles[i].state;
			_tiles[i].MovedTurn = state.tiles[i].lastMove;
			BBJuice.StopAll(_tiles[i].graphic);
			// The sprite tile's graphic is raised half a unit; all others sit at zero.
			_tiles[i].graphic.transform.localPosition = _tiles[i] == HexTile.spriteTile ? Vector3.up * 0.5f : Vector3.zero;
		}
		if (stopAnimations)
			GameController.Instance.statePlay.StopCollectableAnimations();
		GameController.Instance.statePlay.SetBerryCollected(_collectedBerries > 0);
		GameController.Instance.statePlay.SetFlowersCollected(_collectedFlowers);
		GameController.Instance.statePlay.SetMoves(_moves);

		_undo = bbArrayUtility<UndoState>.Deleted(_undo, index, 1);
		
		_overTile = null;
		
		RecomputeAdjacentTiles();
		ResolveAllTiles();
		HexTile.RotateTrims();
		ClearValidMoves();
		ShowValidMoves();

		// Each committed move pushed one snapshot and added one replay entry, so trimming to the
		// snapshot count drops the undone moves: 5 moves then an undo leaves 4 of each.
		while(_replay.Count > _undo.Length)
		{
			_replay.RemoveAt(_replay.Count - 1);
		}
		return true;
	}
	
	UndoState GetBoardState()
	{
		UndoState state = new UndoState();
		state.collectedBerries = _collectedBerries;
		state.collectedFlowers = _collectedFlowers;
		state.moves = _moves;
		
		for (int i = 0; i < _tiles.Count; i++)
		{
			state.tiles[i] = new UndoState.TileState();
			state.tiles[i].position = _tiles[i].transform.position;
			state.tiles[i].rotation = _tiles[i].graphic.transform.rotation;
			state.tiles[i].state = _tiles[i].state;
			state.tiles[i].lastMove = _tiles[i].MovedTurn;
		}
		return state;
	}

	void UndoPush()
	{
		if(_undo != null && _undo.Length >= undoSteps)
		{
			return;
		}

		UndoState state = new UndoState();
		state.collectedBerries = _collectedBerries;
		state.collectedFlowers = _collectedFlowers;
		state.moves = _moves;
		
		for (int i = 0; i < _tiles.Count; i++)
		{
			state.tiles[i] = new UndoState.TileState();
			state.tiles[i].position = _tiles[i].transform.position;
			state.tiles[i].rotation = _tiles[i].graphic.transform.rotation;
			state.tiles[i].state = _tiles[i].state;
			state.tiles[i].lastMove = _tiles[i].MovedTurn;
		}
		
		_undo = bbArrayUtility<UndoState>.Appended(_undo, state);
	}

	/// <summary>
	/// Ignored outside a session, while input is locked or during the undo flash.
	/// </summary>
	public void UndoLastMove()
	{
		if (!GameController.GameInSession || GameController.InputLocked)
		{
			return;
		}
		
		if (!GameController.Instance.statePlay.Flashing)
		{
			UndoMove();
		}
	}

    bool retry = false;

	bool fullStarRating = false;
	public static int lastTotalStars;
	public string analyticsUrl = string.Empty;
	private float cameraFadeTime;

	public GUISkin skin;
	OrbitCamera orbit;
	HexTile clickTile;
	Vector3 downPosition;
	/// <summary>
	/// Per frame: cheat keys, reset, undo and camera keys, one queued move if unlocked,
	/// click-to-recenter, and press-and-drag queueing of cells.
	/// </summary>
	void Update()
	{
		if (DevConsole.cheats)
		{
			if (Input.GetKeyUp(KeyCode.KeypadMinus))
			{
				LevelPrevious();
			}
			
			if (Input.GetKeyUp(KeyCode.KeypadPlus))
			{
				LevelNext();
			}
			
			if (Input.GetKeyUp(KeyCode.KeypadMultiply))
			{
				fullStarRating = true;
				GameOverStart();
			}
			
			if (Input.GetKeyUp(KeyCode.P))
			{
				StartCoroutine(Replay(true));				
			}
			if (Input.GetKeyUp(KeyCode.R))
			{
				_replay = null;
			}
		}

		if (Input.GetKeyUp(KeyCode.R))
		{
		   ResetLevel(0.3f);
		}

		// GetKey is true on every frame the key is held, not only once per press.
		if (Input.GetKey(KeyCode.U))
		{
			UndoLastMove();
		}


		if (Input.GetButtonUp("Reset Camera"))
		{
			ResetCamera();
		}
		
		// Only one queued move starts per frame, and only while the lock counter is zero.
		if (_queue != null && _queue.Count > 0 && !QueueIsLocked)
		{
			MoveTile();
		}
		else if (_queue == null || _queue.Count==0) {
			if(_replaying) Replaying = false;	
		}
		
		Vector3 mouse;
		if (!_gameOver && _tiles != null && bbCameraUtility.MouseOnPlane(out mouse, Vector3.up))
		{
			int t = ClosestTile(mouse);
			HexTile tile = null;
			if (t >= 0)
			{
				tile = _tiles[t];
			}
			else
			{
				// With no highlightable tile under the pointer, the rest of Update is skipped for
				// this frame.
				return;
			}
			if( (tile.tileType != "Null" && UserInput.Down(UserInput.Action.ButtonRight)) 
			    || (UserInput.Down(UserInput.Action.ButtonLeft) && orbit.enabled && orbit.activeInputRectangle.Contains(UserInput.Position())))
			{
				clickTile = tile;
				downPosition = UserInput.Position();
			}
			if( (UserInput.Up(UserInput.Action.ButtonRight)) 
			   || (UserInput.Up(UserInput.Action.ButtonLeft) && orbit.enabled && orbit.activeInputRectangle.Contains(UserInput.Position())))
			{
				// A press and release under 10 pixels apart (squared below 100) on the same tile
				// counts as a click and recenters the camera on it.
				if(Vector3.SqrMagnitude(downPosition - UserInput.Position()) < 10*10)
				{
					if(clickTile == tile)
					{
						RecenterCamera(clickTile);
					}
				}
				clickTile = null;
			}
		}
		
		// Releasing the left button clears hover and the last queued cell so the same cell can be
		// queued again.
		if (!_gameOver && !GameController.InputLocked && UserInput.Up(UserInput.Action.ButtonLeft))
		{
            HexTile.lastMovedTile = null;
			_overTile = null;
			lastClosest = -1;
			RefreshBoard();
		}
		
		if (!_gameOver && !GameController.InputLocked && UserInput.Down(UserInput.Action.ButtonLeft))
		{
			ControllerInput();
			RefreshBoard();
			
			Vector3 point;
			if (bbCameraUtility.MouseOnPlane(out point, Vector3.up))
			{
				int t = ClosestTile(point);
				HexTile tile = null;
				if (t >= 0)
				{
					tile = _tiles[t];
				}
				else
				{
					return;
				}
				if( (tile.tileType != "Null" && UserInput.Down(UserInput.Action.ButtonRight)) 
				    || (UserInput.Down(UserInput.Action.ButtonLeft) && orbit.enabled ))
				{
					clickTile = tile;
					downPosition = UserInput.Position();
				}
				if( (UserInput.Up(UserInput.Action.ButtonRight)) 
				  ||(UserInput.Up(UserInput.Action.ButtonLeft) && orbit.enabled))
				{
					if(Vector3.SqrMagnitude(downPosition - UserInput.Position()) < 10*10)
					{
						if(clickTile == tile)
						{
							RecenterCamera(clickTile);
						}
					}
					clickTile = null;
				}
				if (UserInput.Up(UserInput.Action.ButtonLeft) && UserInput.Touches() == 1)
				{
					lastClosest = -1;
				}


				if (_overTile != tile)
				{
					_overTile = tile;

					if (_overTile != null && _overTile != HexTile.spriteTile)
					{
						if (Movable(_overTile))
						{
							_overTile.trim = HexTile.Trim.Edit;
						}
						else if (_overTile.isMovable)
						{
							_overTile.trim = HexTile.Trim.ValidOver;
						}
						else
						{
							_overTile.trim = HexTile.Trim.ConflictOver;
						}
					}
				}
				
				if (UserInput.Stay(UserInput.Action.ButtonLeft) || UserInput.Down(UserInput.Action.ButtonLeft))
				{
					if (UserInput.Touches() == 1 && !Bubble.Raycast(UserInput.Position()))
					{
						int grid = ClosestGrid(point);
						if (!QueueAdd(grid))
						{
							SoundFactory.Prefetch("sfxMoveIllegal").Play();
						}
						else if(UserInput.Down(UserInput.Action.ButtonLeft) && !tile.adjacent.Contains(HexTile.spriteTile) && (tile != HexTile.spriteTile) && _queue.Count < 2)
						{
							SoundFactory.Prefetch("sfxNoMove").SetPosition(point).Play();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Joystick play: the stick aims a cursor 1.3 units from the empty tile. The first frame over a
	/// tile only hovers it; Fire1 on an already hovered tile queues the nearest cell.
	/// </summary>
	void ControllerInput()
	{
		string[] names = Input.GetJoystickNames();
		if (names == null || names.Length == 0)
		{
			return;
		}
		
		Vector3 control = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")).normalized;
		Vector3 mouse = control * 1.3f + HexTile.spriteTile.transform.position;
		ShowCursor(mouse, control);

		{
			int t = ClosestTile(mouse);
			HexTile tile = null;
			if (t >= 0)
			{
				tile = _tiles[t];
			}
			else
			{
				return;
			}
			if( (tile.tileType != "Null" && UserInput.Down(UserInput.Action.ButtonRight)))
			{
				clickTile = tile;
				downPosition = Input.mousePosition;
			}
			
			if (_overTile != tile)
			{
				_overTile = tile;
				
				if (_overTile != null && _overTile != HexTile.spriteTile)
				{
					if (Movable(_overTile))
					{
						_overTile.trim = HexTile.Trim.Edit;
					}
					else if (_overTile.isMovable)
					{
						_overTile.trim = HexTile.Trim.ValidOver;
					}
					else
					{
						_overTile.trim = HexTile.Trim.ConflictOver;
					}
				}
			}
			else
			{
				if (Input.GetButtonDown("Fire1"))
				{
					if (!QueueAdd(ClosestGrid(mouse)))
					{
						SoundFactory.Prefetch("sfxMoveIllegal").Play();
					}
				}
			}
		}
	}
	
	GameObject cursor;
	/// <summary>
	/// The direction is normalised, so the scale is 1 while the stick is pushed and 0 when it is
	/// centred, which hides the cursor.
	/// </summary>
	void ShowCursor(Vector3 position, Vector3 direction)
	{
		if (cursor == null)
		{
			cursor = ObjectFactory.Prefetch("Cursor").Spawn();
		}

		var mag = direction.magnitude;
		
		cursor.transform.position = position + Vector3.up * 0.2f;
		if (mag > 0.0f)
		{
			cursor.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
		cursor.transform.localScale = Vector3.one * mag;
	}
}
