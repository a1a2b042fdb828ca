using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OtherScenesTests
{
	// A finger on a 3D object of the scene, through the main camera.
	static void Touch(string path)
	{
		EngineLoop.SetMousePosition(Camera.main.WorldToScreenPoint(Commands.Find(path).transform.position));
		EngineLoop.PressMouse(0);
		EngineLoop.Run(2);
		EngineLoop.ReleaseMouse(0);
		EngineLoop.Run(1);
	}

	static void InOrder(string text, params string[] parts)
	{
		int at = 0;
		foreach (string part in parts)
		{
			int found = text.IndexOf(part, at, System.StringComparison.Ordinal);
			Assert.True(found >= 0, "missing or out of order: " + part);
			at = found + part.Length;
		}
	}

	[Fact]
	public void CreditsRollTheGroupsFastForwardAndLeaveOnce()
	{
		Harness.ToMainMenu();
		string shown = Harness.Run("click buttonVersion", "wait 3", "show");
		Assert.Contains("scene: credits", shown);
		InOrder(shown, "Game design", "Mira Holloway", "Level design", "Tobias Wendt", "Programming", "Olek Brandauer", "Ines Varga");
		Assert.DoesNotContain("Congratulations", shown);

		Harness.Run("hold Space", "release Space", "hold Space");
		Assert.Equal(10f, Time.timeScale);
		Harness.Run("release Space");
		Assert.Equal(1f, Time.timeScale);

		Assert.Contains("scene: mainLevel", Harness.Run("click backButton", "key Escape", "wait 2", "show"));
		GameController first = GameController.Instance;
		Harness.Run("wait 2");
		Assert.Same(first, GameController.Instance);
	}

	[Fact]
	public void TheEndSceneShowsGrannyThenTheCreditsThenGoesBackToMainLevel()
	{
		// Reached only by the full game, which no registration here grants: loaded directly.
		Harness.Start();
		SceneManager.LoadScene("endGameCredits");
		Harness.Run("wait 7");
		var end = Object.FindObjectOfType<GameEnd>();
		Assert.Equal(Vector3.one, end.granny.transform.localScale);
		Assert.False(end.credits.gameObject.activeSelf);

		string shown = Harness.Run("wait 12", "show");
		Assert.True(end.credits.gameObject.activeSelf);
		InOrder(shown, "Game design", "Ines Varga", "Congratulations!");
		Assert.Contains("scene: mainLevel", Harness.Run("key Escape", "wait 2", "show"));
	}

	[Fact]
	public void TheLanguagePickerArrowsChangeTheTextsAndTheChoiceIsKept()
	{
		Harness.Start();
		SceneManager.LoadScene("languagePicker");
		Assert.Contains("languageLabel: English", Harness.Run("frames 2", "show"));
		Touch("LocalizationPicker/right");
		string shown = Harness.Run("show");
		Assert.Contains("languageLabel: Français", shown);
		Assert.Contains("title: Langue", shown);
		Touch("LocalizationPicker/left");
		Touch("LocalizationPicker/left");
		Assert.Contains("languageLabel: Français", Harness.Run("show"));

		Assert.Contains("buttonVersion/label: Crédits", Harness.Run("key Return", "wait 12", "show"));
		Assert.Equal("fr-FR", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void TheSiteLockNoticeNamesNoSiteOutsideAWebPlayer()
	{
		Harness.Start();
		SceneManager.LoadScene(Scenes.SiteLockScene);
		Assert.Contains("siteMessageText: This game\\nis only playable at", Harness.Run("frames 2", "show"));
		Assert.Null(Object.FindObjectOfType<SiteLockMessage>().siteText.text);
	}

	[Fact]
	public void TheConsoleOpensLocksInputAndRunsCommandsBehindTheCheatFlag()
	{
		Harness.ToMainMenu();
		Harness.Run("key BackQuote");
		Assert.True(GameController.InputLocked);
		string shown = Harness.Run("type list", "type stars", "type backstage", "type stars", "type frontstage", "type log", "type nonsense", "show");
		InOrder(shown, "backstage\\nfrontstage\\nginjah\\nlevels\\nlist\\nlog\\nstars", "Cheats are <color=red>disabled</color>", "Cheats <color=red><b>on</b></color>", "Everything unlocked",
			"Cheats <color=red><b>off</b></color>", "Console logging <b>enabled</b>", "Incorrect console command: 'nonsense'");
		Profile profile = ProfileController<Profiles, Profile>.CurrentProfile;
		Assert.All(Enumerable.Range(0, Arena.Instance.levels.Count), i => Assert.Equal(3, profile.stars.MetricGet(i.ToString("00"), 0)));
		Debug.Log("forwarded line");
		Assert.Contains("<b>LOG</b>: forwarded line", Harness.Run("show"));

		Harness.Run("type log", "key BackQuote");
		Assert.False(GameController.InputLocked);
		Assert.Contains("no text field", Harness.Run("type list"));
	}
}
