using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class CustomizeTests
{
	static Profile Profile { get { return ProfileController<Profiles, Profile>.CurrentProfile; } }

	static bool HasChild(Transform parent, string name)
	{
		return parent.Cast<Transform>().Any(t => t.gameObject.activeSelf && t.name.StartsWith(name));
	}

	// World 2 bought (restored from the store) and Summer earned by stars: Summer applies its
	// season and its new flag clears; the wisp's wings are chosen and painted; a locked item shows
	// its stars, opens the store and is not applied; each type lists its own items.
	[Fact]
	public void CustomizeAppliesUnlockedItemsAndPaintAndSendsLockedOnesToTheStore()
	{
		Harness.ToMainMenu();
		Store.SetPaid("world02");
		IAPController.Instance.RestorePurchases();
		Profile.UnlockTheme(1);
		string shown = Harness.Run("frames 2", "click buttonCustomize", "wait 1", "show");
		Assert.Contains("content/Unlock_Summer [ ]", shown);
		Assert.Contains("content/Unlock_Autumn/locked/stars: x18", shown);
		UnlockButton summer = Commands.Find("content/Unlock_Summer").GetComponent<UnlockButton>();
		Assert.True(summer.newUnlock.activeSelf);
		Harness.Run("click content/Unlock_Summer");
		Assert.Equal(Arena.Season.Summer, Arena.CurrentSeason);
		Assert.Equal("matSummer", Arena.Instance.mat.material.mainTexture.name);
		Assert.False(Profile.IsNewTheme(1));

		shown = Harness.Run("click customize/check01", "wait 1", "show");
		Assert.Contains("content/Unlock_WingLeaf [ ]", shown);
		Assert.Contains("content/Unlock_WingFeather/locked/stars: x24", shown);
		Assert.True(HasChild(Wisp.instance.transform, "WingLeaf"));
		shown = Harness.Run("click content/Unlock_WingMoth", "click paint3", "show");
		Assert.Contains("content/Unlock_WingMoth [x]", shown);
		Assert.Equal(1, Profile.spriteParts.MetricGet("WispWing", 0));
		Assert.Equal(3, Profile.spriteColors.MetricGet("Wings", 0));
		Assert.True(HasChild(Wisp.instance.transform, "WingMoth"));
		Assert.False(HasChild(Wisp.instance.transform, "WingLeaf"));

		shown = Harness.Run("click content/Unlock_WingFeather", "wait 1", "show");
		Assert.Equal(1, Profile.spriteParts.MetricGet("WispWing", 0));
		Assert.Contains("state: MainMenuState > CustomizeState > StoreState", shown);
		shown = Harness.Run("click stateStore/menu/buttons/buttonBack", "wait 1", "click customize/check03", "wait 1", "show");
		Assert.Contains("content/Unlock_TrailDust [ ]", shown);
		Assert.DoesNotContain("Unlock_Wing", shown);
	}

	static LevelSelectButton Slot(int slot)
	{
		return GameController.Instance.stateLevelSelect.buttons.buttonLevels[slot];
	}

	// Two levels open with stars, the last played marked: page 1 shows them, the next page is a
	// locked world, a swipe comes back, a locked level does nothing and an open one starts play.
	[Fact]
	public void LevelSelectShowsPagesFromTheProfileAndStartsAnOpenLevel()
	{
		Harness.ToMainMenu();
		Profile.stars.MetricSet("00", 3);
		Profile.stars.MetricSet("01", 1);
		Profile.UnlockLevel(1);
		Harness.ToMainMenu(true);
		string shown = Harness.Run("click buttonLevelSelect", "wait 1", "show");
		Assert.Contains("stateLevelSelect/menu/buttons/stars: 4/180", shown);
		Assert.Contains("slot14/prototype(Clone)/number: 15", shown);
		Assert.DoesNotContain("buttonPrevious", shown);
		Assert.Equal(new[] { true, true, true }, Slot(0).stars.Select(s => s.activeSelf));
		Assert.Equal(new[] { true, false, false }, Slot(1).stars.Select(s => s.activeSelf));
		Assert.True(Slot(0).selected.activeSelf);
		Assert.True(Slot(2).locked.activeSelf);
		Assert.False(Slot(2).unlocked.activeSelf);

		shown = Harness.Run("click buttonNext", "wait 1", "show");
		Assert.Contains("lockedNotice/label: World 2 is locked", shown);
		Assert.Contains("lockedNotice/starsAmount: 4", shown);
		Assert.DoesNotContain("slot0/", shown);
		shown = Harness.Run("swipe left", "wait 1", "click slot2/prototype(Clone)", "wait 1", "show");
		Assert.Contains("slot0/prototype(Clone)/number: 1", shown);
		Assert.Contains("state: MainMenuState > LevelSelectState", shown);

		shown = Harness.Run("click slot1/prototype(Clone)", "wait 1", "show");
		Assert.Contains("state: PlayState", shown);
		Assert.Equal(1, Arena.Instance.CurrentLevel);
	}

	// The page asked for is clamped to the pages there are, before and after the slide, and kept
	// in the profile; a stored page past the end opens on the last.
	[Fact]
	public void LevelPagesAreClampedToThePagesThereAre()
	{
		Harness.ToMainMenu();
		Profile.UnlockLevel(1);
		Profile.currentLevelPage = 9;
		Harness.ToMainMenu(true);
		Harness.Run("click buttonLevelSelect", "wait 1");
		GameController.LevelSelectState select = GameController.Instance.stateLevelSelect;
		Assert.Equal(4, select.MaxPages);
		Assert.Equal(45, Slot(0).Level);
		select.GotoPage(7);
		Assert.Equal(3, Profile.currentLevelPage);
		select.GotoPage(-2);
		Harness.Run("wait 1");
		Assert.Equal(0, Profile.currentLevelPage);
		Assert.Equal(0, Slot(0).Level);
		Assert.Equal(14, Slot(14).Level);
	}

	// Levels open in the profile stay locked while their world lacks the stars; once it has them,
	// the demo still locks every level from the 17th.
	[Fact]
	public void OpenLevelsStayLockedShortOfTheirWorldsStarsAndPastTheDemo()
	{
		Harness.ToMainMenu();
		foreach (int level in new[] { 1, 15, 16 }) Profile.UnlockLevel(level);
		Harness.ToMainMenu(true);
		string shown = Harness.Run("click buttonLevelSelect", "wait 1", "click buttonNext", "wait 1", "show");
		Assert.Contains("lockedNotice/starsAmount: 0", shown);
		Assert.True(Slot(0).locked.activeSelf);

		int needed = Arena.Instance.levels.worlds[1].requiredStars[0];
		for (int level = 0; Profile.TotalStars < needed; level++) Profile.stars.MetricSet(level.ToString("00"), 3);
		shown = Harness.Run("click buttonPrevious", "wait 1", "click buttonNext", "wait 1", "show");
		Assert.DoesNotContain("lockedNotice", shown);
		Assert.True(GameController.Demo);
		Assert.True(Slot(0).unlocked.activeSelf);
		Assert.True(Slot(1).locked.activeSelf);
		Assert.True(Slot(2).locked.activeSelf);
	}

	// Every scene of the build runs 600 frames without an error; then mainLevel, loaded again, moves
	// what its behaviours drive: the title's lights strobe, the wisp's flare turns and its ghost
	// and trail follow it, the ground takes the ambient probe's map, the tree's lights are lit, a
	// new item's badge pulses and each season redraws the props.
	[Fact]
	public void EachScenesBehavioursRunAndChangeWhatTheyDriveEveryFrame()
	{
		Harness.Start();
		Assert.DoesNotContain("Exception", Harness.Run("frames 600"));
		foreach (string scene in new[] { "credits", "endGameCredits", "demoEnd", "languagePicker", Scenes.SiteLockScene, "mainLevel" })
		{
			SceneManager.LoadScene(scene);
			Assert.DoesNotContain("Exception", Harness.Run("frames 600"));
		}
		Assert.Same(GameController.Instance.stateMainMenu, GameController.Instance.state);
		bbFlare glow = Wisp.instance.GetComponentInChildren<bbFlare>();
		float angle = glow.blobs[0].angle;
		Vector3 ghost = glow.transform.GetChild(0).localPosition;
		MeshRenderer globe = Object.FindObjectOfType<Globes>().renderers[0];
		Color lit = globe.material.color;
		Harness.Run("frames 60");
		Assert.NotEqual(lit, globe.material.color);
		Assert.NotEqual(angle, glow.blobs[0].angle);
		Assert.NotEqual(ghost, glow.transform.GetChild(0).localPosition);
		Assert.NotEmpty(Wisp.instance.GetComponentInChildren<ParticleEmitter>().particles);
		Material ground = Arena.Instance.mat.material;
		Assert.Equal(AmbientProbe.superGlobalProbe.ambient, ground.GetTexture("_cube1"));
		Assert.NotNull(ground.GetTexture("_ambient1"));
		Particle[] lights = Object.FindObjectOfType<ChristmasBaubles>().GetComponent<ParticleEmitter>().particles;
		Assert.Equal(12, lights.Length);
		Assert.Equal(new Color(0.5f, 0, 0, 1f), lights[0].color);

		Profile.UnlockSprite(1);
		Harness.Run("click buttonCustomize", "wait 1", "click customize/check01", "wait 1");
		Transform badge = Commands.Find("content/Unlock_WingMoth").GetComponent<UnlockButton>().newUnlock.transform;
		Vector3 pulse = badge.localScale;
		Harness.Run("frames 10");
		Assert.NotEqual(pulse, badge.localScale);

		RandomMesh rocks = Object.FindObjectOfType<RandomMesh>();
		RandomActive mushrooms = Object.FindObjectOfType<RandomActive>();
		var shapes = new System.Collections.Generic.HashSet<string>();
		for (int season = 0; season < 8; season++)
		{
			Arena.Instance.SetSeason(season % 2);
			shapes.UnionWith(rocks.filters.Select(f => f.sharedMesh.name));
			Assert.InRange(mushrooms.gameObjects.Count(m => m.activeSelf), 2, 5);
		}
		Assert.True(shapes.Count > 1);
	}
}
