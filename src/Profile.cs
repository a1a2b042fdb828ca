/*
 * Holds one player's saved progress: per-level metrics, unlocked and newly unlocked themes,
 * sprites and levels, recorded replays, UI position and message flags, and timed life slots.
 * Initialize sets the defaults, FromJsonObject rebuilds state from a JSON object, and ToJsonObject
 * writes the same keys back, so key names must stay in step across the two. Many changes are saved
 * through ProfileController as soon as they happen, including property setters, Unlock and ShowNew
 * methods and SetReplay. Unlocking adds an index to a sorted unlocked list and then to a matching
 * "new" list, which the UI queries and clears. Each life slot stores a time that is compared
 * against CurrentTime.
 */
#pragma warning disable 1591

using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Profile : ProfileData
{
	/// <summary>
	/// Backing fields for the properties below. Initialize and FromJsonObject assign them directly,
	/// so building or loading a profile does not trigger saves.
	/// </summary>
	protected int  _lastLevel;
	/// <summary>
	/// Current theme index, persisted under the key "season". At runtime it changes through
	/// SetTheme or the date-unlock pass in FromJsonObject.
	/// </summary>
	protected int _theme;
	protected int _currentLevelPage;
	protected int _currentCustomization;

	protected bool _firstTimeRun;
	protected bool _seenCrowningMessage;
	protected bool _seenLimitedUndoMessage;

	public Metric metrics;
	public Metric achievements;
	/// <summary>
	/// Keyed integer metrics. IsCrowned reads stars, berry and moves with two-digit level keys such
	/// as "07", and SetSpritePart keys spriteParts by part name.
	/// </summary>
	public MetricInt spriteParts;
	public MetricInt spriteColors;
	public MetricInt moves;
	public MetricInt berry;
	public MetricInt stars;
	public MetricInt seenHelpSigns;

	/// <summary>
	/// The Unlock methods keep these lists sorted ascending. Index 0 is inserted when absent during
	/// Initialize and loading.
	/// </summary>
	public List<int> unlockedThemes;
	public List<int> unlockedSprites;
	public List<int> unlockedLevels;

	/// <summary>
	/// Indices flagged as new for the UI. ShowNew methods add them without duplicates, Clear
	/// methods remove them, and the Has and IsNew methods query them.
	/// </summary>
	public List<int> newThemes;
	public List<int> newSpriteWings;
	public List<int> newSpriteFlares;
	public List<int> newSpriteTrails;
	public List<int> newLevels;
	
	/// <summary>
	/// One entry per life slot, holding the CurrentTime value at which that slot is available
	/// again. An entry at or before now counts as a usable life, so 0 means available.
	/// </summary>
	public List<int> playerLives;

	/// <summary>
	/// Number of slots used to seed playerLives on Initialize and when a loaded list is empty.
	/// </summary>
	public static readonly int InitialLives = 5;

	public Profile()
	{
		// Applies the same defaults as an explicit Initialize call, passing -1 as the index.
		Initialize(-1);
	}

	/// <summary>
	/// Moves recorded for one level, packed into a single int list for storage: the level first,
	/// then the moves in order.
	/// </summary>
	public class Replay
	{
		public List<int> moves;
		public int level;

		/// <summary>
		/// Leaves level at 0 with no moves.
		/// </summary>
		public Replay() { moves = new List<int>(); }

		public Replay(string dataString)
		{
			FromString(dataString);
		}

		public string ToDataString()
		{
			List<int> dataList;
			// Example: level 3 with moves [1, 2] packs as [3, 1, 2] before encoding. A replay with
			// no moves packs as just [3], so it loads back with level -1.
			dataList = new List<int>() { level };
			dataList.AddRange(moves);
			return ToBase64String(dataList);
		}

		public void FromString(string dataString)
		{
			List<int> dataList = new List<int>(LoadIntData(dataString));

			// A list with fewer than two entries sets level to -1 and leaves moves empty.
			if(dataList.Count > 1)
			{
				level = dataList[0];
				// Dropping the head leaves only the moves, and the loaded list itself becomes
				// moves.
				dataList.RemoveAt(0);
				moves = dataList;
			}
			else
			{
				moves = new List<int>();
				level = -1;
			}
		}
	}

	/// <summary>
	/// Saved replays. Find returns the first entry for a level, and the accessors below purge
	/// entries that have a negative level but still hold moves.
	/// </summary>
	public List<Replay> replays;

	//-----------------------------------------

	public int lastLevel
	{
		get
		{
			return _lastLevel;
		}
		set
		{
			// Each setter below stores the value and saves the current profile immediately, so a
			// run of assignments triggers one save apiece.
			_lastLevel = value;
			ProfileController<Profiles, Profile>.SaveCurrentProfile();
		}
	}

	public int theme
	{
		// Read-only; SetTheme changes the theme and saves.
		get
		{
			return _theme;
		}
	}

	public int currentLevelPage
	{
		get
		{
			return _currentLevelPage;
		}
		set
		{
			_currentLevelPage = value;
			ProfileController<Profiles, Profile>.SaveCurrentProfile();
		}
	}

	public int currentCustomization
	{
		get
		{
			return _currentCustomization;
		}
		set
		{
			_currentCustomization = value;
			ProfileController<Profiles, Profile>.SaveCurrentProfile();
		}
	}

	public bool firstTimeRun
	{
		get
		{
			return _firstTimeRun;
		}
		set
		{
			_firstTimeRun = value;
			ProfileController<Profiles, Profile>.SaveCurrentProfile();
		}
	}

	public bool seenCrowningMessage
	{
		get
		{
			return _seenCrowningMessage;
		}
		set
		{
			_seenCrowningMessage = value;
			ProfileController<Profiles, Profile>.SaveCurrentProfile();
		}
	}

	public bool seenLimitedUndoMessage
	{
		get
		{
			return _seenLimitedUndoMessage;
		}
		set
		{
			_seenLimitedUndoMessage = value;
			ProfileController<Profiles, Profile>.SaveCurrentProfile();
		}
	}

	public override void Initialize(int index)
	{
		// Resets everything to defaults: empty metrics and lists, index 0 unlocked in each
		// unlocked list, the first-run flag set, and every life slot available.
		base.Initialize(index);
		metrics = new Metric();
		achievements = new Metric();
		moves = new MetricInt();
		stars = new MetricInt();
		berry = new MetricInt();
		seenHelpSigns = new MetricInt();
		spriteParts = new MetricInt();
		spriteColors = new MetricInt();
		unlockedThemes = new List<int>();
		unlockedSprites = new List<int>();
		unlockedLevels = new List<int>();

		// The lists were just created, so these checks always insert 0.
		if(!unlockedThemes.Contains(0))
			unlockedThemes.Insert(0,0);
		if(!unlockedSprites.Contains(0))
			unlockedSprites.Insert(0,0);
		if(!unlockedLevels.Contains(0))
			unlockedLevels.Insert(0,0);
			
		newThemes = new List<int>();
		newSpriteWings = new List<int>();
		newSpriteFlares = new List<int>();
		newSpriteTrails = new List<int>();
		newLevels = new List<int>();

		_lastLevel = 0;
		replays = new List<Replay>();
		_theme = 0;
		_currentLevelPage = 0;
		
		_firstTimeRun = true;
		_seenCrowningMessage = false;

		// Capacity is set to InitialLives, and Fill is given 0 and InitialLives to seed the slots.
		// A slot holding 0 counts as an available life.
		playerLives = new List<int>(InitialLives);
		playerLives.Fill(0, InitialLives);

		_seenLimitedUndoMessage = false;
	}

	public override void FromJsonObject(PelviVio.JsonObject obj)
	{
		PelviVio.JsonElement element;

		// Each metric falls back to an empty one when its key is missing, so saves without that
		// key still load.
		if(obj.TryGetValue("metrics", out element))
			metrics = new Metric(element);
		else
			metrics = new Metric();

		if(obj.TryGetValue("achievements", out element))
			achievements = new Metric(element);
		else
			achievements = new Metric();

		if(obj.TryGetValue("moves", out element))
			moves = new MetricInt(element);
		else
			moves = new MetricInt();

		if(obj.TryGetValue("stars", out element))
			stars = new MetricInt(element);
		else
			stars = new MetricInt();

		if(obj.TryGetValue("berry", out element))
			berry = new MetricInt(element);
		else
			berry = new MetricInt();

		if(obj.TryGetValue("spriteParts", out element))
			spriteParts = new MetricInt(element);
		else
			spriteParts = new MetricInt();

		if(obj.TryGetValue("spriteColors", out element))
			spriteColors = new MetricInt(element);
		else
			spriteColors = new MetricInt();

		if(obj.TryGetValue("seenHelpSigns", out element))
			seenHelpSigns = new MetricInt(element);
		else
			seenHelpSigns = new MetricInt();

		// Index 0 is re-added to each unlocked list after loading, matching Initialize.
		unlockedThemes = LoadIntData(obj, "unlockedThemes");
		if(!unlockedThemes.Contains(0))
			unlockedThemes.Insert(0,0);

		unlockedSprites = LoadIntData(obj, "unlockedSprites");
		if(!unlockedSprites.Contains(0))
			unlockedSprites.Insert(0,0);

		unlockedLevels = LoadIntData(obj, "unlockedLevels");
		if(!unlockedLevels.Contains(0))
			unlockedLevels.Insert(0,0);

		newThemes = LoadIntData(obj, "newThemes");
		newSpriteWings = LoadIntData(obj, "newSpriteWings");
		newSpriteFlares = LoadIntData(obj, "newSpriteFlares");
		newSpriteTrails = LoadIntData(obj, "newSpriteTrails");
		newLevels = LoadIntData(obj, "newLevels");
		_lastLevel = LoadInt(obj, "lastLevel");

		// Each stored string becomes one Replay through FromString, which reverses ConvertReplays
		// in ToJsonObject.
		List<string> replayStrings = LoadStringData(obj, "replay");
		replays = replayStrings.ConvertAll(r => new Replay(r));

		_currentLevelPage = LoadInt(obj, "currentLevelPage");
		_currentCustomization = LoadInt(obj, "currentCustomization");

		// The theme is read from the key "season", the same key ToJsonObject writes.
		_theme = LoadInt(obj, "season");

		_firstTimeRun = LoadBool(obj, "firstTimeRun");
		_seenCrowningMessage = LoadBool(obj, "seenCrowningMessage");

		playerLives = LoadIntData(obj, "playerLives");
		// An empty loaded list is refilled with InitialLives available slots; a non-empty list
		// keeps its saved length.
		if(playerLives.Count == 0)
			playerLives.Fill(0, InitialLives);

		_seenLimitedUndoMessage = LoadBool(obj, "seenLimitedUndoMessage");

		Debug.LogFormat("{0} completed levels", CompletedLevelCount);
		// Date-based theme unlocks are reconciled on every load after the saved list is read.
		// Changes made here are not saved in this method.
		List<UnlockManager.Unlock> unlocks = UnlockManager.Instance.dateUnlocks.FindAll(u => u.unlockable == Unlockable.Theme);
		foreach(UnlockManager.Unlock unlock in unlocks)
		{
			if( unlock.DateUnlocked() && !unlockedThemes.Contains(unlock.index))
			{
				// unlock themes when the current date has reached its threshold
				unlockedThemes.Add(unlock.index);
				// A theme newly unlocked by date also becomes the current theme.
				_theme = unlock.index;
			}
			else if( !unlock.DateUnlocked() && unlockedThemes.Contains(unlock.index)) 
			{
				// lock themes when the current date has backtracked
				unlockedThemes.RemoveAll(t => t == unlock.index);
				// Falls back to the first entry left in the list.
				_theme = unlockedThemes[0];
			}
		}
	}

	public override PelviVio.JsonObject ToJsonObject()
	{
		// Keys must match those read in FromJsonObject. Int lists go through SaveData, and replays
		// are first turned into strings by ConvertReplays.
		PelviVio.JsonObject obj = base.ToJsonObject();
		obj.Add("metrics", metrics.ToJson());
		obj.Add("achievements", achievements.ToJson());
		obj.Add("moves", moves.ToJson());
		obj.Add("stars", stars.ToJson());
		obj.Add("berry", berry.ToJson());
		obj.Add("seenHelpSigns", seenHelpSigns.ToJson());
		obj.Add("spriteParts", spriteParts.ToJson());
		obj.Add("spriteColors", spriteColors.ToJson());
		obj.Add("unlockedThemes", SaveData(unlockedThemes));
		obj.Add("unlockedSprites", SaveData(unlockedSprites));
		obj.Add("unlockedLevels", SaveData(unlockedLevels));
		obj.Add("newThemes", SaveData(newThemes));
		obj.Add("newSpriteWings", SaveData(newSpriteWings));
		obj.Add("newSpriteFlares", SaveData(newSpriteFlares));
		obj.Add("newSpriteTrails", SaveData(newSpriteTrails));
		obj.Add("newLevels", SaveData(newLevels));
		// Values are read through the property getters, which do not save.
		obj.Add("lastLevel", lastLevel);
		obj.Add("replay", SaveData(ConvertReplays(replays)));
		obj.Add("currentLevelPage", currentLevelPage);
		obj.Add("season",theme);
		obj.Add("firstTimeRun", firstTimeRun);
		obj.Add("seenCrowningMessage", _seenCrowningMessage);
		obj.Add("currentCustomization", currentCustomization);
		obj.Add("seenLimitedUndoMessage", _seenLimitedUndoMessage);
		obj.Add("playerLives", SaveData(playerLives));
		return obj;
	}

	public int TotalStars
	{
		get {
			int total = 0;
			// Sums every star value across all level keys. Example: stars {"00":3, "01":0, "02":2}
			// gives 5.
			foreach(KeyValuePair<string,int> score in stars.metrics)
			{
				total += score.Value;
			}

			return total;
		}
	}

	public int CompletedLevelCount
	{
		get {
			int total = 0;
			// Counts keys with at least one star; the same example gives 2, since "01" has 0.
			foreach(KeyValuePair<string,int> score in stars.metrics)
			{
				if(score.Value > 0)
					total++;
			}

			return total;
		}
	}

	public bool AllLevelsComplete
	{
		// True once the number of levels with stars reaches the level count of the Profiles
		// LevelSet.
		get { return GlobalObject<Profiles>.Instance.levels.Count <= CompletedLevelCount; }
	}

	public List<string> ConvertReplays(List<Replay> replays)
	{
		// One data string per replay, in list order.
		List<string> r = new List<string>();
		foreach(Replay replay in replays)
			r.Add(replay.ToDataString());
		return r;
	}
	
	public void UnlockSprite(int spriteIndex)
	{
		// A null list is recreated before use.
		if(unlockedSprites == null)
		{
			unlockedSprites = new List<int>();
		}

		Debug.Log(string.Format("Sprite {0}",spriteIndex));
		// An already unlocked sprite returns early, with no analytics event, save or new flag.
		if (IsSpriteUnlocked(spriteIndex))
		{
			Debug.Log("Unlocked");
			return;
		}

		UnityEngine.Analytics.Analytics.CustomEvent ("Unlock", new Dictionary<string, object> 
		{
			{ "Sprite", spriteIndex}
		});
		unlockedSprites.Add(spriteIndex);
		// Keeps the list ascending after each add.
		unlockedSprites.Sort((x,y) => x - y);
		ProfileController<Profiles, Profile>.SaveCurrentProfile();
		// Flags the sprite as new for all three parts, which saves again.
		ShowNewSprite(spriteIndex);
	}

	public bool IsSpriteUnlocked(int spriteIndex)
	{
		return unlockedSprites != null && unlockedSprites.Contains(spriteIndex);
	}

	public bool HasNewSprite(string part)
	{
		// Part names are matched exactly as "WispWing", "WispFlare" and "WispTrail". Any other
		// value logs and returns false.
		if(part == "WispWing")
		{
			if(newSpriteWings == null)
				return false;
			return newSpriteWings.Count > 0;
		}
		else if(part == "WispFlare")
		{
			if(newSpriteFlares == null)
				return false;
			return newSpriteFlares.Count > 0;
		}
		else if(part == "WispTrail")
		{
			if(newSpriteTrails == null)
				return false;
			return newSpriteTrails.Count > 0;
		}

		Debug.Log(string.Format ("HasNewSprite: {0} is invalid", part));
		return false;
	}

	public bool IsNewSprite(int index, string part)
	{
		if(part == "WispWing")
		{
			if(newSpriteWings == null)
				return false;
			return newSpriteWings.Contains(index);
		}
		else if(part == "WispFlare")
		{
			if(newSpriteFlares == null)
				return false;
			return newSpriteFlares.Contains(index);
		}
		else if(part == "WispTrail")
		{
			if(newSpriteTrails == null)
				return false;
			return newSpriteTrails.Contains(index);
		}

		// A null or empty part returns false without logging.
		if(!string.IsNullOrEmpty(part))
			Debug.LogFormat("IsNewSprite: '{0}' is invalid", part);
		
		return false;
	}

	public void ClearNewSprite(int index, string part)
	{
		// Removes every copy of the index from that part's list. This method does not save by
		// itself.
		if(part == "WispWing")
		{
			if(newSpriteWings == null)
				return;
			newSpriteWings.RemoveAll(s => s == index);
		}
		else if(part == "WispFlare")
		{
			if(newSpriteFlares == null)
				return;
			newSpriteFlares.RemoveAll(s => s == index);
		}
		else if(part == "WispTrail")
		{
			if(newSpriteTrails == null)
				return;
			newSpriteTrails.RemoveAll(s => s == index);
		}
		else
		{
			Debug.Log(string.Format ("ClearNewSprite: {0} is invalid", part));
		}
	}

	void ShowNewSprite(int spriteIndex)
	{
		// Missing lists are created so the sprite can still be flagged.
		if(newSpriteWings == null)
			newSpriteWings = new List<int>();
		if(newSpriteFlares == null)
			newSpriteFlares = new List<int>();
		if(newSpriteTrails == null)
			newSpriteTrails = new List<int>();

		// The same index is flagged once in each of the three parts.
		if(!newSpriteWings.Contains(spriteIndex))
			newSpriteWings.Add(spriteIndex);
		if(!newSpriteFlares.Contains(spriteIndex))
			newSpriteFlares.Add(spriteIndex);
		if(!newSpriteTrails.Contains(spriteIndex))
			newSpriteTrails.Add(spriteIndex);

		ProfileController<Profiles, Profile>.SaveCurrentProfile();
	}

	public void SetSpritePart(string unlockSubType, int unlockIndex)
	{
		// unlockSubType is both the spriteParts key and the part name passed to ClearNewSprite. It
		// must be one of the three Wisp part names for the new flag to clear.
		spriteParts.MetricSet(unlockSubType, unlockIndex);
		// The save runs before ClearNewSprite, so the cleared flag reaches storage only with a
		// later save.
		ProfileController<Profiles, Profile>.SaveProfile(this);
		ClearNewSprite(unlockIndex, unlockSubType);
	}

	public void LevelCompleted(int level)
	{
		// Only logs CompletedLevelCount; it changes no state.
		Debug.LogFormat("Level Completed: {0}", CompletedLevelCount);
	}

	//-----------------------------------------

	public void UnlockLevel(int levelIndex)
	{
		if(unlockedLevels == null)
		{
			unlockedLevels = new List<int>();
		}

		// The early return uses IsLevelUnlocked, so it requires both list membership and the level
		// set's star check.
		if (IsLevelUnlocked(levelIndex))
		{
			Debug.Log("Unlocked");
			return;
		}

		unlockedLevels.Add(levelIndex);
		unlockedLevels.Sort((x,y) => x - y);
		ProfileController<Profiles, Profile>.SaveCurrentProfile();
		// Marks the level as new and saves again.
		ShowNewLevel(levelIndex);
	}

	public bool IsLevelUnlocked(int levelIndex)
	{
		// True only if the index is in unlockedLevels and the level set reports the level as
		// star-unlocked.
		return 
			unlockedLevels != null && unlockedLevels.Contains(levelIndex) && 
			GlobalObject<Profiles>.Instance.levels.LevelIsStarUnlocked(levelIndex);
	}

	public bool HasNewLevel()
	{
		if(newLevels == null)
			return false;
		return newLevels.Count > 0;
	}

	void ShowNewLevel(int levelIndex)
	{
		if(newLevels == null)
			newLevels = new List<int>();

		if(!newLevels.Contains(levelIndex))
			newLevels.Add(levelIndex);

		ProfileController<Profiles, Profile>.SaveCurrentProfile();
	}

	//-----------------------------------------

	public void UnlockTheme(int themeIndex)
	{
		if(unlockedThemes == null)
		{
			unlockedThemes = new List<int>();
		}

		Debug.Log(string.Format("Theme {0}",themeIndex));
		// An already unlocked theme only re-sorts the list and returns, with no analytics event or
		// save.
		if (IsThemeUnlocked(themeIndex))
		{
			Debug.Log(themeIndex);
			unlockedThemes.Sort((x,y) => x - y);
			return;
		}

		UnityEngine.Analytics.Analytics.CustomEvent ("Level", new Dictionary<string, object> 
		{
			{ "Theme", themeIndex}
		});
		unlockedThemes.Add(themeIndex);
		unlockedThemes.Sort((x,y) => x - y);
		ProfileController<Profiles, Profile>.SaveCurrentProfile();
		// Theme 0 is never flagged as new.
		if (themeIndex > 0)
			ShowNewTheme(themeIndex);
	}

	public bool IsThemeUnlocked(int themeIndex)
	{
		return unlockedThemes != null && unlockedThemes.Contains(themeIndex);
	}

	public void ClearNewTheme(int index)
	{
		if(newThemes == null)
			return;
		newThemes.RemoveAll(s => s == index);
	}

	public bool HasNewTheme()
	{
		if(newThemes == null)
			return false;
		return newThemes.Count > 0;
	}

	public bool IsNewTheme(int index)
	{
		if(newThemes == null)
			return false;
		return newThemes.Contains(index);
	}

	void ShowNewTheme(int themeIndex)
	{
		if(newThemes == null)
			newThemes = new List<int>();

		if(!newThemes.Contains(themeIndex))
			newThemes.Add(themeIndex);

		ProfileController<Profiles, Profile>.SaveCurrentProfile();
	}

	public void SetTheme(Arena.Season theme)
	{
		// The Season value is stored as its int index, and its new flag is cleared before saving.
		_theme = (int)theme;
		ClearNewTheme((int)theme);

		ProfileController<Profiles, Profile>.SaveProfile(this);
	}

	//-----------------------------------------

	public bool HasReplayLevel(int level)
	{
		// Purges entries with a negative level that still hold moves before the lookup; GetReplay
		// and SetReplay do the same.
		replays.RemoveAll(r => r.level < 0 && r.moves.Count > 0);
		// Only a replay with a non-empty moves list counts.
		if (replays != null && replays.Find(r => r.level == level && r.moves != null && r.moves.Count > 0) != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns a list of moves for a given level. Remember to make a local copy of this list if you actually need it!
	/// </summary>
	public List<int> GetReplay(int level)
	{
		replays.RemoveAll(r => r.level < 0 && r.moves.Count > 0);
		if (replays != null)
		{
			// Find returns the first entry for the level. An entry with no moves still returns its
			// empty list.
			Replay replay = replays.Find(r => r.level == level);
			if (replay != null)
			{
				return replay.moves;
			}
		}

		// Null means there is no entry for this level.
		return null;
	}

	public void SetReplay(int level, List<int> moves)
	{
		replays.RemoveAll(r => r.level < 0 && r.moves.Count > 0);
		if (replays == null)
			return;

		Replay replay = replays.Find(r => r.level == level);
		if (replay != null)
		{
			// Stores the caller's list reference rather than a copy, so later edits to that list
			// change the saved replay.
			replay.moves = moves;
		}
		else
		{
			replays.Add(new Replay { level = level, moves = moves });
		}

		ProfileController<Profiles, Profile>.SaveProfile(this);
	}

	public void ClearReplayLevel(int level)
	{
		// Removes every entry for the level, then saves.
		replays.RemoveAll(r => r.level == level);
		ProfileController<Profiles, Profile>.SaveProfile(this);
	}

	//-----------------------------------------

	public bool IsCrowned(int level)
	{
		// No level is crowned until every level has at least one star.
		if(!AllLevelsComplete)
			return false;

		// Metric keys are the level zero-padded to two digits: 7 becomes "07", and 12 stays "12".
		string lvl = level.ToString("00");
		
		// Crowning needs the berry count to equal the level's berries, moves no higher than
		// ocdPar, and exactly 3 stars; -1 is the fallback when a key is missing. Example: with
		// berries 4 and ocdPar 20, recorded berry 4, moves 18 and stars 3 give true, while moves
		// 21 gives false.
		return 
			GlobalObject<Profiles>.Instance.levels[level].berries == berry.MetricGet(lvl,-1) && 
			GlobalObject<Profiles>.Instance.levels[level].ocdPar >= moves.MetricGet(lvl,-1) &&
			stars.MetricGet(lvl,-1) == 3;
	}

	//-----------------------------------------

	public int CurrentTime { get { return (int)(DateTime.Now - new DateTime(2016, 1, 1)).TotalSeconds; } }
	/// <summary>
	/// Now plus 10800 seconds (three hours): the CurrentTime value at which a used slot becomes
	/// available again.
	/// </summary>
	public int LifeReplenishTime { get { return CurrentTime + (int)System.TimeSpan.FromHours(3).TotalSeconds; } }

	public bool HasPlayerLives()
	{
		return GetPlayerLivesCount() > 0;
	}

	public int GetPlayerLivesCount()
	{
		int currentTime = CurrentTime;
		// Counts slots whose time is at or before now. Example: with now = 1000, slots [0, 0,
		// 1500, 0, 800] give 4.
		return playerLives.FindAll(i => i <= currentTime).Count;
	}

	public void UsePlayerLife()
	{
		int currentTime = CurrentTime;
		// Takes the first available slot (its time at or before now) and sets it to refill three
		// hours from now.
		int index = playerLives.FindIndex(i => i <= currentTime);
		// With no available slot, nothing changes and nothing is logged.
		if(index >= 0)
		{
			playerLives[index] = LifeReplenishTime;
			Debug.Log("Used player life");
		}
	}
	
	public void RestorePlayerLife(bool full)
	{
		if(full)
		{
			// A full restore passes 0 to Fill so every slot reads as available.
			playerLives.Fill(0);
			Debug.Log ("Restoring full lives");
		}
		else
		{
			// A partial restore sorts ascending so the slot with the latest refill time is last,
			// then makes only that slot available. Example: [0, 0, 500, 900, 4000] becomes [0, 0,
			// 500, 900, 0].
			playerLives.Sort((a,b) => a - b);
			playerLives[playerLives.Count-1] = 0;
			Debug.Log ("Restoring full lives");
		}
	}
}
#pragma warning restore 1591
