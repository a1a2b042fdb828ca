using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's levels, fifteen a world, and the stars each world needs.
/// </summary>
public class LevelSet : ScriptableObject
{
	[Serializable]
	public class World
	{
		/// <summary>
		/// Stars needed, by the number of worlds bought less one (as the locked-world screen shows).
		/// </summary>
		public List<int> requiredStars = new List<int>();

		/// <summary>
		/// Unlocked once the current profile has the stars the locked-world screen asks for.
		/// </summary>
		public bool IsUnlocked()
		{
			int idx = Mathf.Clamp(GameController.NumPurchasedWorlds - 1, 0, requiredStars.Count - 1);
			return ProfileController<Profiles, Profile>.CurrentProfile.TotalStars >= requiredStars[idx];
		}
	}

	public List<World> worlds = new List<World>();
	[SerializeField]
	List<LevelData> levels = new List<LevelData>();

	public int Count
	{
		get
		{
			return levels.Count;
		}
	}

	public LevelData this[int index]
	{
		get
		{
			return levels[index];
		}
	}

	public bool LevelIsStarUnlocked(int levelIndex)
	{
		return WorldIsStarUnlocked(levels[levelIndex].world);
	}

	public bool WorldIsStarUnlocked(int world)
	{
		return worlds[world].IsUnlocked();
	}
}
