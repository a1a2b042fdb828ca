using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OtherScenesTests
{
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
		Harness.Run("click LocalizationPicker/right");
		string shown = Harness.Run("show");
		Assert.Contains("languageLabel: Français", shown);
		Assert.Contains("title: Langue", shown);
		Harness.Run("click LocalizationPicker/left");
		Harness.Run("click LocalizationPicker/left");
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

	// In play the console takes the input while open; its commands, the cheats behind backstage,
	// the log forwarded into it, and the ginjah tile shown in play.
	[Fact]
	public void TheConsoleLocksPlayWhileOpenAndRunsItsCommandsBehindTheCheatFlag()
	{
		Harness.ToMainMenu();
		Harness.Run("click stateMainMenu/menu/buttons/buttonStart", "wait 3");
		Assert.False(GameController.InputLocked);
		Harness.Run("key BackQuote");
		Assert.True(GameController.InputLocked);
		string shown = Harness.Run("type list", "type backstage", "type stars", "type ginjah", "type frontstage", "type log", "type nonsense", "show");
		InOrder(shown, "backstage\\nfrontstage\\nginjah\\nlevels\\nlist\\nlog\\nstars", "on</b>", "Everything unlocked", "Showing Ginjah Tile", "off</b>", "Console logging", "'nonsense'");
		Profile profile = ProfileController<Profiles, Profile>.CurrentProfile;
		Assert.All(Enumerable.Range(0, Arena.Instance.levels.Count), i => Assert.Equal(3, profile.stars.MetricGet(i.ToString("00"), 0)));
		Assert.True(GameController.Instance.statePlay.buttons.ginjahTile.gameObject.activeSelf);
		Debug.Log("forwarded line");
		Assert.Contains("<b>LOG</b>: forwarded line", Harness.Run("show"));

		Harness.Run("type log", "key BackQuote");
		Assert.False(GameController.InputLocked);
	}

	// The demo, reached through the cheat keys: its sixteenth level is its last; the end scene
	// hops its figures under the nag screen, whose buy button opens the shop and whose
	// registration the shop refuses; while the request is out the buttons are off, so later does
	// nothing; then later goes back to mainLevel, still the demo.
	[Fact]
	public void TheDemoEndsAfterSixteenLevelsWithTheNagScreenThatRegistersNothing()
	{
		Harness.ToMainMenu();
		Assert.True(GameController.Demo);
		Harness.Run("key BackQuote", "type backstage", "type stars", "key BackQuote", "click stateMainMenu/menu/buttons/buttonStart", "wait 3");
		for (int i = 0; i < 15; i++) Harness.Run("key KeypadPlus", "wait 1.5");
		Assert.Equal(15, Arena.Instance.CurrentLevel);
		string shown = Harness.Run("key KeypadPlus", "wait 4", "show");
		Assert.Contains("scene: demoEnd", shown);
		Hop hop = Object.FindObjectOfType<Hop>();
		Assert.Contains(hop.targetPosition, Object.FindObjectOfType<DemoEnd>().origins.Select(o => Vector3.Scale(o, new Vector3(-1, 1, 1))));
		InOrder(shown, "gui button: Buy now", "gui textfield: ", "gui button: Submit", "gui button: Maybe later");

		Assert.Contains("OpenURL: http://shop.example/", Harness.Run("click Buy now"));
		string sent = Harness.Run("type Someone@Example.org", "click Submit", "click Maybe later", "wait 2");
		Assert.Matches("WWW: http://shop.example/ipn/register.php\\?email=[0-9a-f]{32}&id=\\w+: refused", sent);
		Assert.True(NagScreen.Visible);
		Assert.Contains("gui button: Submit", Harness.Run("wait 4", "show"));
		Assert.True(GameController.Demo);
		Assert.False(PlayerPrefs.HasKey("gameKey") || PlayerPrefs.HasKey("emailAddress"));

		Assert.Contains("scene: mainLevel", Harness.Run("click Maybe later", "wait 3", "show"));
		Assert.True(GameController.Demo);
	}

	// Progress survives a restart: a level won and the next started, summer (world 2 bought) and
	// a wing colour chosen, then the player quits and starts again.
	[Fact]
	public void ProgressIsAsItWasAfterARestart()
	{
		Harness.Start(false, "world02");
		Harness.Run("wait 12", "click stateMainMenu/menu/buttons/buttonStart", "wait 3");
		Harness.Win(0);
		Harness.Run("click buttonNext", "wait 2", "click stateUnlock/menu/buttons/buttonBack", "wait 3");
		Harness.Run("key Escape", "wait 1", "click buttonCustomize", "wait 1", "click customize/check01", "wait 1", "click paint3", "click customize/check00", "wait 1", "click content/Unlock_Summer", "quit");
		Profile before = ProfileController<Profiles, Profile>.CurrentProfile;
		Assert.Equal(Arena.Season.Summer, Arena.CurrentSeason);
		Assert.Equal(3, before.GetPlayerLivesCount());

		Harness.Start(true, "world02");
		Harness.Run("wait 12");
		Profile after = ProfileController<Profiles, Profile>.CurrentProfile;
		Assert.NotSame(before, after);
		Assert.Equal(3, after.stars.MetricGet("00", 0));
		Assert.True(after.IsLevelUnlocked(1));
		Assert.False(after.IsLevelUnlocked(2));
		Assert.Equal(1, after.lastLevel);
		Assert.Equal(3, after.spriteColors.MetricGet("Wings", 0));
		Assert.Equal(Arena.Season.Summer, Arena.CurrentSeason);
		Assert.Equal(3, after.GetPlayerLivesCount());
		Assert.Contains("levelName: 2 - ", Harness.Run("click buttonStart", "wait 3", "show"));
	}

	// The command table: a name registered again replaces the command, names are matched
	// lowercased; a cheat command does not run until backstage, nor after frontstage;
	// levels unlocks nothing even with cheats on; a new console starts with cheats off.
	[Fact]
	public void ConsoleCommandsAreReplacedMatchedLooselyAndCheatsGateTheirBodies()
	{
		Harness.ToMainMenu();
		int runs = 0;
		DevConsole.RegisterCommand("probe", () => "first", DevConsole.CommandFlags.None);
		DevConsole.RegisterCommand("probe", () => "second", DevConsole.CommandFlags.None);
		DevConsole.RegisterCommand("cheatprobe", () => (++runs).ToString(), DevConsole.CommandFlags.Cheat);
		string shown = Harness.Run("key BackQuote", "type PROBE", "type cheatprobe", "type backstage", "type CheatProbe", "type levels", "type frontstage", "type cheatprobe", "show");
		Assert.DoesNotContain("first", shown);
		InOrder(shown, "second", "disabled", "on</b>", "\\n1\\n", "can't unlock levels", "off</b>", "disabled");
		Assert.Equal(1, runs);
		Assert.Equal(new[] { 0 }, ProfileController<Profiles, Profile>.CurrentProfile.unlockedLevels);

		// The log forwarded into a console ends with its scene.
		Text output = Commands.Find("DevConsole/canvas/output").GetComponent<Text>();
		Harness.Run("type backstage", "type log", "key BackQuote");
		Assert.True(DevConsole.cheats);
		Harness.Run("click buttonVersion", "wait 2", "key Escape", "wait 3");
		Assert.False(DevConsole.cheats);
		Debug.Log("after the console's scene");
		Assert.DoesNotContain("after the console's scene", output.text);
	}

	// Each season shows a few of the mushrooms, each as likely as the others to be among them: the
	// last of the six in about 58 of 100 seasons (3.5 shown on average).
	[Fact]
	public void EachSeasonShowsAnEvenlyRandomFewOfTheMushrooms()
	{
		Harness.ToMainMenu();
		RandomActive mushrooms = Object.FindObjectOfType<RandomActive>();
		int lastShown = 0;
		for (int season = 0; season < 100; season++)
		{
			Arena.Instance.SetSeason(season % 2);
			if (mushrooms.gameObjects[5].activeSelf) lastShown++;
		}
		Assert.InRange(lastShown, 35, 80);
	}
}
