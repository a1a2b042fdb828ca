// The host's part of mainLevel's scene file: the seasonal and per-frame behaviours of the world, and
// what the customize and level-select screens hold beyond the controller's members.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Decor(GameController gc)
	{
		Customize(gc.stateCustomize);
		LevelSelect(gc.stateLevelSelect);
		Arena arena = Object.FindObjectOfType<Arena>();
		Scenery(arena.mat.transform.parent);
		Ambient(arena.mat.transform.parent, arena.mat, arena.back);
		WispLights(Object.FindObjectOfType<Wisp>().transform);
		Globes(gc.stateMainMenu.menu.transform);
		foreach (Button button in gc.canvas.GetComponentsInChildren<Button>(true)) button.gameObject.AddComponent<ButtonSounds>();
	}

	// The type picker's and the paint colours' buttons; the dock of unlockables sits in the unlock
	// panel and scrolls its content, each unlock a toggle that is also the store's link when locked,
	// its star count on the lock and its new-item badge pulsing.
	static void Customize(GameController.CustomizeState customize)
	{
		RadioButton types = customize.buttons.customize;
		foreach (CheckButton check in types.checkButtons.Append(types.checkButtonPrototype)) check.gameObject.AddComponent<Button>();
		foreach (PaintButton paint in customize.buttons.paintButtons) paint.gameObject.AddComponent<Button>();

		UnlockableDock dock = customize.buttons.unlockableDock;
		dock.transform.SetParent(customize.unlockAnchor, false);
		dock.dragArea.content = (RectTransform)Build.Object("content", dock.dragArea.transform, typeof(RectTransform)).transform;
		Object.DestroyImmediate(dock.prototype.gameObject);
		Build.Share(dock, "dock");
		UnlockButton unlock = Build.Object("prototype", dock.dragArea.content, typeof(Toggle), typeof(UnlockButton)).GetComponent<UnlockButton>();
		unlock.stars.transform.SetParent(unlock.locked.transform, false);
		unlock.newUnlock.AddComponent<PulseWidget>().speed = 6f;
		dock.prototype = unlock;
	}

	// The level panel slides the page of level slots and the locked-world notice; each level
	// button is a button with its number, three stars under their base and the last-played marker
	// pulsing; the page pips are buttons.
	static void LevelSelect(GameController.LevelSelectState select)
	{
		select.levelButtonBase.transform.SetParent(select.levelPanel.transform, false);
		select.lockedNotice.transform.SetParent(select.levelPanel.transform, false);
		select.leftPosition = new Vector3(-Screen.width, 0, 0);
		select.rightPosition = new Vector3(Screen.width, 0, 0);
		RadioButton pips = select.buttons.pips;
		foreach (CheckButton check in pips.checkButtons.Append(pips.checkButtonPrototype))
		{
			check.gameObject.AddComponent<Button>();
			check.gameObject.AddComponent<PagePip>();
		}

		Object.DestroyImmediate(select.buttons.prototype.gameObject);
		LevelSelectButton level = Build.Object("prototype", select.levelPanel.transform, typeof(Button), typeof(LevelSelectButton)).GetComponent<LevelSelectButton>();
		level.levelNumbers.Add(Build.Add<Text>("number", level.transform));
		level.stars.AddRange(Enumerable.Range(0, 3).Select(i => Build.Picture("star" + i, level.starBase.transform, "star")));
		Build.Picture("padlock", level.locked.transform, "lock");
		Build.Picture("crown", level.crown.transform, "crown");
		level.selected.AddComponent<PulseWidget>().speed = 4f;
		select.buttons.prototype = level;
	}

	// The seasonal props: a few of the mushrooms shown and the rocks' shapes drawn again each
	// season, and the Christmas tree's lights.
	static void Scenery(Transform scenery)
	{
		var mushrooms = Build.Add<RandomActive>("Mushrooms", scenery);
		mushrooms.gameObjects = Enumerable.Range(0, 6).Select(i => Build.Object("Mushroom" + i, mushrooms.transform, typeof(MeshFilter), typeof(MeshRenderer))).ToList();
		mushrooms.minActive = 2;
		mushrooms.maxActive = 5;
		var rocks = Build.Add<RandomMesh>("Rocks", scenery);
		rocks.filters = Enumerable.Range(0, 4).Select(i => Build.Object("Rock" + i, rocks.transform, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>()).ToList();
		rocks.sharedMeshes = Enumerable.Range(0, 3).Select(i => new Mesh { name = "Rock" + i }).ToList();
		var tree = Build.Object("ChristmasTree", scenery, typeof(ParticleEmitter), typeof(ChristmasBaubles)).GetComponent<ChristmasBaubles>();
		tree.baubles = new[] { Color.red, Color.yellow, Color.blue }.Select((color, set) => new ChristmasBaubles.BaubleSet
		{
			color = color,
			points = Enumerable.Range(0, 4).Select(i => Build.Object("bauble" + set + i, tree.transform).transform).ToArray(),
		}).ToArray();
	}

	// The title's string of lights: they come on in a wave, then strobe; a touch lights those near
	// it again.
	static void Globes(Transform menu)
	{
		var globes = Build.Object("Lights", menu, typeof(BoxCollider), typeof(Globes)).GetComponent<Globes>();
		var lights = Enumerable.Range(0, 12).Select(i => Build.Rendered("globe" + i, globes.transform, typeof(SphereCollider))).ToList();
		for (int i = 0; i < lights.Count; i++) lights[i].transform.localPosition = new Vector3(i - 6, 0, 0);
		globes.renderers = lights.Skip(2).ToList();
		globes.epic = lights.Take(2).ToList();
	}

	// The global ambient probe renders its cube map from its place; the ground and the backdrop take
	// it (their materials have the ambient shader's channels).
	static void Ambient(Transform scenery, params Renderer[] receivers)
	{
		var probe = Build.Object("AmbientProbe", scenery, typeof(CubeMapRender), typeof(AmbientProbe)).GetComponent<AmbientProbe>();
		probe.transform.localPosition = new Vector3(0, 3, 0);
		probe.type = AmbientProbeType.Global;
		probe.mapSize = 8;
		probe.backgroundColor = new Color(0.4f, 0.5f, 0.3f);
		foreach (Renderer renderer in receivers)
		{
			foreach (string channel in new[] { "_cube1", "_cube2", "_ambient1", "_ambient2" }) renderer.sharedMaterial.SetTexture(channel, null);
			renderer.sharedMaterial.SetFloat("_lerp", 1f);
			renderer.gameObject.AddComponent<AmbientReceiver>();
		}
	}

	// The wisp's glow: a lens flare facing the camera and pulsing, its first blob turning, a ghost thrown
	// across the screen centre; and the legacy particles of its trail.
	static void WispLights(Transform wisp)
	{
		var glow = Build.Object("Glow", wisp, typeof(bbFlare), typeof(FlareRotation), typeof(FlareFaceCamera), typeof(FlarePulse));
		glow.GetComponent<bbFlare>().blobs = new[] { 1f, 0.4f }.Select(size => new bbFlare.Blob { screenSize = size }).ToList();
		glow.GetComponent<FlareRotation>().speed = 45f;
		var pulse = glow.GetComponent<FlarePulse>();
		pulse.speed = 1f;
		pulse.maxSize = 1.5f;
		pulse.curveSize = pulse.curveColor = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)) { postWrapMode = WrapMode.Loop };
		Build.Add<FlareOffset>("Ghost", glow.transform).offset = 0.5f;
		Build.Object("Trail", wisp, typeof(ParticleEmitter), typeof(ParticleAnimator), typeof(ParticleRenderer), typeof(ParticleTrail));
	}
}
