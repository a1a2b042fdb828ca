// The host's part of the scene file of mainLevel: the game controller with every state's menu, its
// cameras, the arena, and the objects the states and the board rely on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnitySampleAssets.ImageEffects;

public static partial class Scenes
{
	static void MainLevel()
	{
		// Shares from an earlier load are dropped first. The Share calls below must come before
		// the Fill calls that depend on them.
		Build.ClearShared();
		Build.Object("EventSystem", null, typeof(EventSystem));
		var gesture = Build.Add<BBGesture>("Gesture", null);

		// Cameras: the main one looks at a target and follows the orbit rig in play.
		var lookAt = Build.Object("LookAtTarget", null).transform;
		var menuLookAt = Build.Object("MenuLookAtTarget", null).transform;
		var menuView = Build.Object("MenuView", null).transform;
		menuView.position = new Vector3(0, 6, -14);
		menuView.rotation = Quaternion.LookRotation(-menuView.position);
		var orbit = Build.Add<OrbitCamera>("OrbitCamera", null);
		orbit.activeInputRectangle = new Rect(0, 0, Screen.width, Screen.height);
		// Shared by type: any empty OrbitCamera field filled later gets this rig instead of a new
		// one.
		Build.Share(orbit);
		Camera main = Build.Object("MainCamera", null, typeof(Camera), typeof(CameraLookAt), typeof(AdvancedSepiaTone)).GetComponent<Camera>();
		main.tag = "MainCamera";
		// Shared by field name: an empty Camera field named gameCamera gets the main camera,
		// unless its own object already holds a camera; uiCamera below works the same way.
		Build.Share(main, "gameCamera");
		// The main camera starts at the menu view's pose: at (0, 6, -14), turned toward the
		// origin.
		main.transform.position = menuView.position;
		main.transform.rotation = menuView.rotation;
		main.GetComponent<CameraLookAt>().lookAtTarget = lookAt;
		Camera ui = Build.Add<Camera>("UICamera", null);
		Build.Share(ui, "uiCamera");
		var canvas = Build.Add<Canvas>("Canvas", ui.transform);
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = ui;
		var bubbles = Build.Add<BubbleController>("BubbleController", null);
		bubbles.depth = 0.5f;

		Prefabs.Music(Build.Add<MusicManager>("MusicManager", null));
		var scenery = Build.Object("Scenery", null).transform;
		var arena = Build.Object("Arena", null);
		var board = arena.AddComponent<Arena>();
		// The private level set is assigned by name before Fill runs, so Fill leaves it as set.
		Set(board, "_levelSet", levels);
		board.matTextures = Seasons("mat");
		board.backTextures = Seasons("back");
		board.mat = Build.Rendered("Mat", scenery);
		board.back = Build.Rendered("Back", scenery);
		board.fadeTex = new Texture2D(1, 1);
		// Fill runs after the members set above, so it makes only what is still empty, under the
		// arena.
		Build.Fill(board, arena.transform);

		var wisp = Build.Add<Wisp>("Wisp", null);
		wisp.menuAnchor = Build.Object("WispMenuAnchor", null).transform;
		wisp.menuAnchor.position = new Vector3(2, 3, -8);
		wisp.customizeAnchor = Build.Object("WispCustomizeAnchor", null).transform;
		wisp.customizeAnchor.position = new Vector3(0, 3, -9);

		var gc = Build.Object("GameController", null).AddComponent<GameController>();
		gc.gesture = gesture;
		gc.mainCamera = main;
		gc.bubbleCamera = ui;
		gc.lookAtTarget = lookAt;
		gc.menuLookAtTarget = menuLookAt;
		gc.canvas = canvas;
		gc.colors = new[] { Color.white, Color.red, new Color(1f, 0.5f, 0f), Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta };
		Set(gc, "_buildNumber", "host build");
		var sepia = main.GetComponent<AdvancedSepiaTone>();
		// Both of these states drive the single sepia effect on the main camera.
		gc.stateDebrief = new GameController.DebriefState { sepia = sepia };
		gc.stateUnlock = new GameController.UnlockState { sepia = sepia };
		gc.stateStart = new GameController.StartState { menuTransform = menuView };
		gc.stateMainMenu = new GameController.MainMenuState { menuTransform = menuView };
		gc.stateCustomize = new GameController.CustomizeState { menuTransform = menuView };
		gc.statePlay = new GameController.PlayState { arenaCameraPosition = orbit.transform, cameraSpeed = 0.15f, isInGame = true };
		gc.statePurchaseInteraction = new GameController.PurchaseInteractionState { mainScene = scenery.gameObject };
		// Six collectable buttons are made at the root and moved under the play menu once Fill has
		// made that menu.
		gc.statePlay.buttons = new GameController.PlayState.PlayButtons { flowers = Many<CollectableButton>("flower", 6, null) };
		// Four debrief stars; the fourth shows the crown sprite.
		gc.stateDebrief.stars = Enumerable.Range(0, 4).Select(i => Build.Picture("star" + i, null, i == 3 ? "crown" : "star")).ToList();
		// Fifteen level slots start as bare objects with no parent; they move under
		// levelButtonBase after Fill.
		gc.stateLevelSelect = new GameController.LevelSelectState { buttons = new GameController.LevelSelectButtons { buttonLevelsPosition = Enumerable.Range(0, 15).Select(i => new GameObject("slot" + i).transform).ToList() } };
		// One paint button per colour, with colorIndex matching its place in colors: 8 colours
		// give indices 0 to 7.
		gc.stateCustomize.buttons = new GameController.CustomizeButtons { paintButtons = Many<PaintButton>("paint", gc.colors.Length, (p, i) => p.colorIndex = i).ToArray() };
		// The states are assigned beforehand, so Fill descends into them instead of making new
		// ones. Each state's "menu" is made first and its other members go beneath it, all under
		// the canvas.
		Build.Fill(gc, canvas.transform);
		Sections(gc);
		// These moves need the menus and anchors that Fill has just made, so they must follow it.
		Parent(gc.stateDebrief.menu, gc.stateDebrief.stars.Select(s => s.transform));
		Parent(gc.stateLevelSelect.levelButtonBase, gc.stateLevelSelect.buttons.buttonLevelsPosition);
		Parent(gc.statePlay.menu, gc.statePlay.buttons.flowers.Select(f => f.transform));
		Parent(gc.statePlay.buttons.crown, new[] { gc.statePlay.buttons.crownPar.transform });
		Parent(gc.stateConfirmation.buttons.option3Button.gameObject, new[] { gc.stateConfirmation.buttons.option3Label.transform });
		Parent(gc.stateCustomize.colorsAnchor.gameObject, gc.stateCustomize.buttons.paintButtons.Select(p => p.transform));
		// Each of the six flower slots and the berry slot gets a particle system under its base
		// graphic.
		foreach (CollectableButton slot in gc.statePlay.buttons.flowers.Concat(new[] { gc.statePlay.buttons.berry }))
		{
			Build.Object("sparkles", slot.baseGraphic.transform, typeof(ParticleSystem));
		}
		// Option counts are set after Fill, on the radio buttons that Fill made.
		gc.stateLevelSelect.buttons.pips.optionCount = 1;
		gc.stateCustomize.buttons.customize.optionCount = 4;

		// The console's field and log sit on its own canvas, which it shows and hides.
		var consoleCanvas = Build.Add<Canvas>("canvas", Build.Object("DevConsole", null).transform);
		var input = Build.Add<InputField>("input", consoleCanvas.transform);
		var console = consoleCanvas.transform.parent.gameObject.AddComponent<DevConsole>();
		// The console's private references are set before Fill, so Fill keeps them.
		Set(console, "_canvas", consoleCanvas);
		Set(console, "_consoleInput", input);
		Set(console, "_consoleOutput", Build.Add<Text>("output", consoleCanvas.transform));
		Build.Fill(console, console.transform);
		// Ending an edit in the field runs it as a console command. The console's open callback is
		// a private field read by reflection, and it is wired to the controller's OnConsoleOpen.
		input.onEndEdit.AddListener(console.ExecuteCommand);
		((DevConsole.ConsoleOpenCallback)console.GetType().GetField("consoleOpenCallback", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(console)).AddListener(gc.OnConsoleOpen);
		// Menus and Decor run last because they work on the filled controller, its menus and the
		// arena.
		Menus(gc);
		Decor(gc);
	}

	static Texture2D[] Seasons(string what)
	{
		// One 1×1 texture for each season, named with the given prefix followed by the season's
		// name.
		return System.Enum.GetNames(typeof(Arena.Season)).Select(s => new Texture2D(1, 1) { name = what + s }).ToArray();
	}

	// Count objects of a kind, named with a number, each filled as a scene object is.
	static List<T> Many<T>(string name, int count, System.Action<T, int> set) where T : Component
	{
		var list = new List<T>();
		for (int i = 0; i < count; i++)
		{
			// Each object is made at the root and filled there; callers move them later.
			T item = Build.Add<T>(name + i, null);
			if (set != null) set(item, i);
			list.Add(item);
		}
		return list;
	}

	static void Parent(GameObject parent, IEnumerable<Transform> children)
	{
		// Passing false keeps each child's local position, so its local offsets hold under the new
		// parent.
		foreach (Transform child in children) child.SetParent(parent.transform, false);
	}

	// Each menu slides in from below the screen; the customize menu's colour panel is a section of
	// its own.
	static void Sections(GameController gc)
	{
		// Every controller field that holds a menu state with a menu gets a section, and every
		// other field is skipped.
		foreach (var field in typeof(GameController).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
		{
			var state = field.GetValue(gc) as GameController.MenuState;
			if (state == null || state.menu == null) continue;
			var anchors = new List<RectTransform> { (RectTransform)Build.Object("section", state.menu.transform, typeof(RectTransform)).transform };
			// The customize state gets a second section, driven by its colour panel's anchor.
			if (state == gc.stateCustomize) anchors.Add(gc.stateCustomize.colorsAnchor);
			foreach (RectTransform anchor in anchors)
			{
				// Shown at (0.5, 0.5) and hidden one unit lower, at (0.5, -0.5).
				var section = new GameController.MenuSection { position = new Vector3(0.5f, 0.5f, 0), hiddenPosition = new Vector3(0.5f, -0.5f, 0) };
				// The anchor is assigned by name through Set.
				Set(section, "anchor", anchor);
				state.menuSections.Add(section);
			}
		}
	}
}
