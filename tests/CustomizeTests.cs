using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class CustomizeTests
{
	static Profile Profile { get { return ProfileController<Profiles, Profile>.CurrentProfile; } }

	static bool HasChild(Transform parent, string name)
	{
		return parent.Cast<Transform>().Any(t => t.gameObject.activeSelf && t.name.StartsWith(name));
	}

	[Fact]
	public void CustomizeSetsWispPartsAndPaintAndSendsLockedItemsToTheStore()
	{
		Harness.ToMainMenu();
		string shown = Harness.Run("click buttonCustomize", "wait 1", "click customize/check01", "wait 1", "show");
		Assert.Contains("content/Unlock_WingLeaf [ ]", shown);
		Assert.Contains("content/Unlock_WingButterfly/locked/stars: x3", shown);
		Assert.True(HasChild(Wisp.instance.transform, "WingLeaf"));

		Harness.Run("click content/Unlock_WingMoth", "click paint3");
		Assert.Equal(1, Profile.spriteParts.MetricGet("WispWing", 0));
		Assert.Equal(3, Profile.spriteColors.MetricGet("Wings", 0));
		Assert.True(HasChild(Wisp.instance.transform, "WingMoth"));
		Assert.Contains("content/Unlock_WingMoth [x]", Harness.Run("show"));
		Assert.False(HasChild(Wisp.instance.transform, "WingLeaf"));

		shown = Harness.Run("click content/Unlock_WingButterfly", "wait 1", "show");
		Assert.Equal(1, Profile.spriteParts.MetricGet("WispWing", 0));
		Assert.Contains("state: MainMenuState > CustomizeState > StoreState", shown);

		shown = Harness.Run("click stateStore/menu/buttons/buttonBack", "wait 1", "click customize/check03", "wait 1", "show");
		Assert.Contains("content/Unlock_TrailDust [ ]", shown);
		Assert.DoesNotContain("Unlock_Wing", shown);
	}

	// World 2 bought (restored from the store), Summer earned by stars: it applies its season and
	// its new flag clears; Autumn stays locked behind its stars.
	[Fact]
	public void AnUnlockedThemeAppliesItsSeasonAndClearsItsNewFlag()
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

		Harness.Run("click content/Unlock_Summer", "click content/Unlock_Autumn");
		Assert.Equal(Arena.Season.Summer, Arena.CurrentSeason);
		Assert.Equal("matSummer", Arena.Instance.mat.material.mainTexture.name);
		Assert.False(Profile.IsNewTheme(1));
		Vector3 pulse = summer.newUnlock.transform.localScale;
		Harness.Run("frames 10");
		Assert.NotEqual(pulse, summer.newUnlock.transform.localScale);
	}

	// mainLevel's behaviours run 600 frames without an error and move what they drive: the
	// wisp's flare turns and its ghost and trail follow it, the ground takes the ambient probe's map,
	// the title's lights strobe, the tree's lights are lit and each season redraws the props.
	[Fact]
	public void TheWorldsBehavioursChangeWhatTheyDriveEveryFrame()
	{
		Harness.ToMainMenu();
		bbFlare glow = Wisp.instance.GetComponentInChildren<bbFlare>();
		float angle = glow.blobs[0].angle;
		Vector3 ghost = glow.transform.GetChild(0).localPosition;
		MeshRenderer globe = Object.FindObjectOfType<Globes>().renderers[0];
		Color lit = globe.material.color;
		Assert.DoesNotContain("Exception", Harness.Run("frames 600"));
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
