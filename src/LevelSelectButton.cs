/*
 * Sets up a level tile from a zero-based level index. Number labels, lock state, crown, replay
 * progress, last-played highlight and earned stars all come from the current profile. Clicking an
 * unlocked tile passes the index to gotoLevel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour {
	public Button button;
	public List<Text> levelNumbers;
	public GameObject locked;
	public GameObject unlocked;
	public GameObject starBase;
	public List<GameObject> stars;
	public GameObject crown;
	public GameObject banner;
	public GameObject selected;
	public Image progress;

	protected LevelData levelData;

	public Action<int> gotoLevel;

	int level = 0;
	public int Level
	{
		get
		{
			return level;
		}
		set 
		{ 
			level = value; 

			// Labels show the index plus one, so level 0 reads "1".
			var levelNumber = (level + 1).ToString();
			levelNumbers.ForEach( (Text l) => {
				l.text = levelNumber;
			});

			levelData = Arena.Instance.levels[level];

			// Removed before the check below can add it again, so setting Level repeatedly never
			// stacks listeners, and a locked tile ends up with none.
			button.onClick.RemoveListener( GotoLevel );

			crown.SetActive( ProfileController<Profiles,Profile>.CurrentProfile.IsCrowned( level ) );

			// When GameController.Demo is set, levels 16 and above show as locked even if the
			// profile has unlocked them.
			if ( ProfileController<Profiles,Profile>.CurrentProfile.IsLevelUnlocked( level ) && 
								( level < 16 || !GameController.Demo ) )
			{
				unlocked.SetActive( true );
				locked.SetActive( false );
				button.onClick.AddListener( GotoLevel );

				progress.gameObject.SetActive( ProfileController<Profiles,Profile>.CurrentProfile.HasReplayLevel( level ) );

				selected.SetActive( ProfileController<Profiles,Profile>.CurrentProfile.lastLevel == level );
			}
			else   // not unlocked
			{
				unlocked.SetActive( false );
				locked.SetActive( true );

				selected.SetActive( false );
			}

			// Stars are stored under the two-digit index, for example level 3 as "03", and default
			// to 0. With 2 stars, only the first two star objects are shown.
			var starsCount = ProfileController<Profiles,Profile>.CurrentProfile.stars.MetricGet( level.ToString("00"), 0 );
			for( int starIndex = 0; starIndex < stars.Count; starIndex++ )
			{
				stars[starIndex].SetActive( starIndex < starsCount );
			}
		}
	}

	void GotoLevel()
	{
		if ( gotoLevel != null )
		{
			gotoLevel( level );
		}
	}
}
