/*
 * Plays the main level through the test harness: each test reaches the main menu, starts play,
 * then drives taps on tile indices, keys and clicks as scripted commands and checks the returned
 * text dump together with the profile, arena and controller state. Tests that need a later level
 * unlock levels on the profile and set its last level before clicking start, so the start button
 * builds that level. Some tests quit and restart with kept prefs to check what is saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Read fresh on every use rather than cached, so after a restart with kept prefs it gives the
	/// newly loaded profile.
	/// </summary>
	static Profile Profile { get { return ProfileController<Profiles, Profile>.CurrentProfile; } }

	/// <summary>
	/// Shared opening for most tests: from a fresh main menu, click start and wait three seconds so
	/// the first level is built, then return the shown dump.
	/// </summary>
	static string Play()
	{
		Harness.ToMainMenu();
		return Harness.Run("click stateMainMenu/menu/buttons/buttonStart", "wait 3", "show");
	}

	[Fact]
	public void StartBuildsTheLastLevelAndSpendsALife()
	{
		string shown = Play();
		Assert.Contains("levelName: 1 - First Steps", shown);
		Assert.Contains("steps: 0", shown);
		Assert.Contains("buttons/par: 6", shown);
		Assert.Contains("board: 0 Rabbit, 1 Rabbit, 2 Cottage, 8 Wolf", shown);
		// Four lives remain once the start has spent one.
		Assert.Equal(4, Profile.GetPlayerLivesCount());

		// Two builds asked for at once (the cheat keys) build the later level only, for one life.
		Harness.Run("key BackQuote", "type backstage", "key BackQuote", "key KeypadPlus", "key KeypadPlus", "wait 3");
		// Two KeypadPlus presses from level index 0 end on index 2, yet lives drop only from 4 to
		// 3, because only the later build runs.
		Assert.Equal(2, Arena.Instance.CurrentLevel);
		Assert.Equal(3, Profile.GetPlayerLivesCount());
	}

	[Fact]
	public void ALegalMoveCountsAndCollectsARefusedOneIsUndoneWithItsConflicts()
	{
		Play();
		// Tapping the wolf on tile 8 is refused: the step count stays 0 and the illegal-move sound
		// plays. The conflict types are sorted so the check does not depend on the order in which
		// the conflicts were found.
		string refused = Harness.Run("tap 8", "show");
		Assert.Contains("steps: 0", refused);
		Assert.Contains("sfxMoveIllegal", refused);
		Assert.Equal(new[] { "Girl", "Wolf" }, HexTile.conflicts.Select(t => t.tileType).OrderBy(t => t));
		Assert.Contains("8 Wolf (Edit) shaking", refused);

		// Tapping tile 16 is a legal move: steps become 1 and the flowers on tile 17 are
		// collected.
		string moved = Harness.Run("tap 16", "wait 1", "show");
		Assert.Contains("steps: 1", moved);
		Assert.Contains("17 Flowers Collected", moved);
		Assert.Equal(1, Arena.Instance.FlowersCollectedCount);
	}

	[Fact]
	public void EscapePausesStartResumesTheHelpSignTakesTheCameraToItAndBackAndTheCameraRecentresAndResets()
	{
		Play();
		// The trailing newline pins the end of the state path, so a deeper stacked state would
		// fail the check.
		Assert.Contains("state: PlayState > MainMenuState\n", Harness.Run("key Escape", "wait 1", "show"));
		Assert.Contains("state: PlayState\n", Harness.Run("click buttonStart", "wait 1", "show"));
		Vector3 play = Camera.main.transform.position;

		Assert.Contains("state: PlayState > HelpTileState\n", Harness.Run("tap 10", "wait 1", "show"));
		// Compared to two decimal places, so the camera must have settled on the help tile's
		// camera point.
		Assert.Equal(0f, Vector3.Distance(HexTile.helpTile.cameraPosition.position, Camera.main.transform.position), 2);
		Assert.True(HexTile.helpTile.content.activeSelf);

		Assert.Contains("state: PlayState\n", Harness.Run("tap 10", "wait 1", "show"));
		Assert.True(Vector3.Distance(play, Camera.main.transform.position) < 0.1f);
		Assert.False(HexTile.helpTile.content.activeSelf);

		// Tapping tile 2 and then the right mouse button recentres the camera to look at (3.5, 0,
		// 0); the C key then resets it to (2.0, 0, 1.5).
		Assert.Contains("looking at (3.5, 0.0, 0.0)", Harness.Run("tap 2", "key Mouse1", "wait 2", "show"));
		Assert.Contains("looking at (2.0, 0.0, 1.5)", Harness.Run("key C", "wait 2", "show"));
	}

	[Fact]
	public void UndoIsLimitedToSixAndTheNoticeShowsOnce()
	{
		Play();
		// Four rounds of two moves make 8 moves. One undo from the button and one from the U key
		// give 6, and four more give 2, so six undos in all. A seventh undo shows the limit notice
		// and leaves 2 moves.
		for (int i = 0; i < 4; i++) Harness.Run("tap 16", "wait 0.6", "tap 17", "wait 0.6");
		Harness.Run("click buttonUndo", "wait 0.5", "key U", "wait 0.5");
		Assert.Equal(6, Arena.Instance.Moves);
		for (int i = 0; i < 4; i++) Harness.Run("key U", "wait 0.5");
		Assert.Equal(2, Arena.Instance.Moves);
		Assert.Contains("You can undo up to 6 moves", Harness.Run("key U", "wait 0.5", "show"));
		// After a pause, another undo neither shows the notice again nor changes the move count.
		Assert.DoesNotContain("You can undo", Harness.Run("key Escape", "wait 1", "key U", "wait 0.5", "show"));
		Assert.Equal(2, Arena.Instance.Moves);
	}

	[Fact]
	public void AWonLevelGivesItsStarsUnlocksTheNextAndPresentsTheUnlock()
	{
		Play();
		string won = Harness.Win(0) + Harness.Run("show");
		Assert.Contains("state: DebriefState", won);
		Assert.Contains("rating: Perfect!", won);
		// The regex counts the filled star images on the debrief screen; all three stars are
		// filled.
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(won, "stateDebrief/menu/star[0-3] \\[image star\\]").Count);
		Assert.Equal(3, Profile.stars.MetricGet("00", 0));
		Assert.Equal(4, Profile.moves.MetricGet("00", 0));
		Assert.True(Profile.IsLevelUnlocked(1));

		Assert.Contains("state: UnlockState", Harness.Run("click buttonNext", "wait 2", "show"));
		Assert.Contains("levelName: 2 - Morning Dew", Harness.Run("click stateUnlock/menu/buttons/buttonBack", "wait 3", "show"));

		// The wings earned by these stars are unlocked in the dock.
		string wings = Harness.Run("key Escape", "wait 1", "click buttonCustomize", "wait 1", "click customize/check01", "wait 1", "show");
		// The butterfly wing shows as an unticked entry with no locked overlay.
		Assert.Contains("content/Unlock_WingButterfly [ ]", wings);
		Assert.DoesNotContain("Unlock_WingButterfly/locked", wings);
	}

	[Fact]
	public void OnceEveryLevelIsCompleteACrownNeedsAWinWithinTheCrownPar()
	{
		Play();
		// The cheat stars every level, and the two extra moves make this win take 6 moves instead
		// of 4. Level 1 therefore shows its stars but no crown.
		Harness.Run("key BackQuote", "type backstage", "type stars", "key BackQuote", "tap 16", "wait 0.6", "tap 17", "wait 0.6");
		Harness.Win(0);
		string select = Harness.Run("click buttonNext", "wait 3", "key Escape", "wait 1", "key Escape", "wait 1", "click buttonLevelSelect", "wait 2", "show");
		Assert.Equal(6, Profile.moves.MetricGet("00", 0));
		Assert.Contains("slot0/prototype(Clone)/starBase/star2 [image star]", select);
		Assert.DoesNotContain("slot0/prototype(Clone)/crown", select);
	}

	[Fact]
	public void TheGirlAtTheCottageWithFlowersLeftPlaysOn()
	{
		Play();
		Harness.Win(0);
		Harness.Run("click buttonNext", "wait 2", "click stateUnlock/menu/buttons/buttonBack", "wait 3");
		// On level 2 the girl reaches the cottage after 2 steps while flowers are still left; play
		// goes on and the game is not over.
		string early = Harness.Run("tap 9", "wait 0.6", "tap 18", "wait 2", "show");
		Assert.Contains("state: PlayState", early);
		Assert.Contains("steps: 2", early);
		Assert.False(Arena.Instance.GameOver);
	}

	[Fact]
	public void ABerryBushLeftNextToAHazardIsLost()
	{
		Harness.ToMainMenu();
		// Unlocking levels 1 to 13 and setting the last level to 13 makes start build level index
		// 13 directly.
		for (int level = 1; level <= 13; level++) Profile.UnlockLevel(level);
		Profile.lastLevel = 13;
		Harness.Run("click buttonStart", "wait 3", "tap 18", "wait 0.6");
		// This move sequence leaves the berry bush beside a hazard. The bush is reported lost, its
		// sound plays and the berry button is marked lost.
		string lost = Harness.Run("tap 18", "wait 0.6", "tap 9", "wait 0.6", "tap 2", "wait 0.6", "tap 3", "wait 0.2", "show");
		Assert.Contains("BerryBush Lost", lost);
		Assert.Contains("sfxBerriesLost", lost);
		Assert.True(GameController.Instance.statePlay.buttons.berry.isLost);
	}

	[Fact]
	public void SavedMovesAreOfferedAfterARestartReplayedOnceKeptAcrossLevelsOrDiscarded()
	{
		Play();
		Harness.Win(0);
		// The game quits after one move on level index 1. After the restart, start offers to carry
		// on, and accepting replays the saved move back to 1 step.
		Harness.Run("click buttonNext", "wait 2", "click stateUnlock/menu/buttons/buttonBack", "wait 3", "tap 9", "wait 0.6", "quit");
		Harness.ToMainMenu(keepPrefs: true);
		Assert.Contains("Carry on from where you left off?", Harness.Run("click stateMainMenu/menu/buttons/buttonStart", "wait 3", "show"));
		Assert.Contains("steps: 1", Harness.Run("click acceptButton", "wait 5", "show"));
		Harness.Run("key Escape", "wait 1", "click buttonLevelSelect", "wait 2", "click slot0/prototype(Clone)", "wait 4", "quit");

		Harness.ToMainMenu(keepPrefs: true);
		// After level 1 was picked from level select and the game quit, start builds level 1's
		// board without an exception.
		string started = Harness.Run("click stateMainMenu/menu/buttons/buttonStart", "wait 4", "show");
		Assert.DoesNotContain("Exception", started);
		Assert.Contains("board: 0 Rabbit", started);
		Harness.Run("key Escape", "wait 1", "click buttonLevelSelect", "wait 2", "click slot1/prototype(Clone)", "wait 3", "click acceptButton", "wait 5", "quit");
		// Moves saved on level index 1 are still offered after a visit to another level, and
		// accepting restores the 1 move.
		Assert.Equal(1, Arena.Instance.Moves);

		Harness.ToMainMenu(keepPrefs: true);
		// Cancelling the offer starts the level with 0 moves and removes its saved replay.
		Harness.Run("click stateMainMenu/menu/buttons/buttonStart", "wait 3", "click cancelButton", "wait 2");
		Assert.Equal(0, Arena.Instance.Moves);
		Assert.False(Profile.HasReplayLevel(1));
	}

	[Fact]
	public void OutOfLivesOffersTheVideoThatNeverComesThenThePurchaseTheStoreRefuses()
	{
		Play();
		// Five accepted resets use up the remaining lives, which opens the out-of-lives dialog
		// with no video button.
		for (int i = 0; i < 5; i++) Harness.Run("click resetButton", "wait 1", "click acceptButton", "wait 2");
		string dialog = Harness.Run("show");
		Assert.Contains("state: PlayState > WatchVideoState", dialog);
		Assert.DoesNotContain("watchVideoButton", dialog);
		Assert.Contains("watchVideoMessage: You are out of lives.", dialog);
		// The store refuses the premium purchase, premium stays off, and play drops back to the
		// main menu. Starting again and cancelling stays there.
		Assert.Contains("Store: purchase premium: not paid", Harness.Run("click premiumButton", "wait 2"));
		Assert.False(GameController.HasPremium);
		Assert.Contains("state: MainMenuState\n", Harness.Run("show"));
		Harness.Run("click buttonStart", "wait 3", "click cancelButton", "wait 2");
		Assert.Contains("state: MainMenuState\n", Harness.Run("show"));
	}

	[Fact]
	public void NextIntoAWorldWithoutItsStarsShowsTheWorldLock()
	{
		Harness.ToMainMenu();
		// With levels up to 14 unlocked and played, pressing next after the win shows the world
		// lock: 3 stars held against 25 required. The current level stays at 14.
		for (int level = 1; level <= 14; level++) Profile.UnlockLevel(level);
		Profile.lastLevel = 14;
		Harness.Run("click buttonStart", "wait 3");
		Harness.Win(14);
		string locked = Harness.Run("click buttonNext", "wait 2", "click stateUnlock/menu/buttons/buttonBack", "wait 2", "show");
		Assert.Contains("> WorldLockedState\n", locked);
		Assert.Contains("label: World 2 is locked", locked);
		Assert.Contains("starsAmount: 3", locked);
		Assert.Contains("starsRequired: 25", locked);
		Assert.Equal(14, Arena.Instance.CurrentLevel);
	}
}
