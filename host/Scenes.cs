// The host's part of the scene files: the build list, in the order and under the names the code
// loads them, and what each scene holds when it loads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
	public const string SiteLockScene = "siteLock";

	/// <summary>
	/// One mixer serves both audio channels and the prefabs built from it.
	/// </summary>
	static readonly AudioMixer mixer = new AudioMixer { name = "Master" };
	static LevelSet levels;

	public static void Register()
	{
		Build.ClearShared();
		// Levels are loaded before the prefabs and scenes that take them.
		levels = Resources.Load<LevelSet>("LevelSet");
		Prefabs.Build(mixer);
		// The registration order is the build order: init is index 0, loading index 1.
		EngineLoop.RegisterScene("init", Init);
		EngineLoop.RegisterScene("loading", Loading);
		EngineLoop.RegisterScene("mainLevel", MainLevel);
		// Plain credits pass false; the end-game credits have a scene of their own.
		EngineLoop.RegisterScene("credits", () => Credits(false));
		EngineLoop.RegisterScene("endGameCredits", EndGameCredits);
		EngineLoop.RegisterScene("demoEnd", DemoEnd);
		EngineLoop.RegisterScene("languagePicker", LanguagePicker);
		EngineLoop.RegisterScene(SiteLockScene, SiteLockNotice);
	}

	// Build index 0: the copies kept across every load, and the web player's site lock.
	static void Init()
	{
		var init = Build.Add<Initialize>("Initialize", null);
		init.initializeGameObjects = new List<GameObject> { Prefabs.Prefab<Profiles>("Profiles", p => Set(p, "_levelSet", levels)), Prefabs.Prefab<GameInitializer>("GameInitializer", g =>
		{
			g.objectRegistry = Prefabs.registry;
			g.localization = Resources.Load<GameLocalization>("GameLocalization");
		}), Prefabs.Prefab<AudioManager>("AudioManager", a => Set(a, "channels", new List<AudioManager.AudioChannel>
		{
			new AudioManager.AudioChannel { audioMixer = mixer, parameter = "MusicVolume", defaultValue = 0.8f },
			new AudioManager.AudioChannel { audioMixer = mixer, parameter = "SoundVolume", defaultValue = 1f },
		})), Prefabs.Prefab<FontController>("FontController") };
		init.initializeFreemiumObjects = new List<GameObject> { Prefabs.Prefab<IAPController>("IAPController", Prefabs.Products) };
		var siteLock = Build.Add<SiteLock>("SiteLock", null);
		siteLock.url = "localhost";
		// A failed site check loads the notice scene registered above.
		siteLock.levelName = SiteLockScene;
	}

	// Build index 1: the loading screen.
	static void Loading()
	{
		Camera camera = Build.Add<Camera>("WispCamera", null);
		var wisp = Build.Add<Wisp>("Wisp", null);
		var canvas = Build.Add<Canvas>("Canvas", null).transform;
		var splash = Build.Object("Splash", canvas, typeof(Animator), typeof(CanvasGroup));
		// The splash starts inactive.
		splash.SetActive(false);
		var load = Build.Add<LoadScreen>("LoadScreen", canvas);
		Set(load, "_wisp", wisp);
		Set(load, "_wispCamera", camera);
		Set(load, "_splashScreens", splash.GetComponent<Animator>());
		Set(load, "_startPosition", new Vector3(0.1f, 0.1f, 0));
		Set(load, "_endPosition", new Vector3(0.9f, 0.1f, 0));
		Set(load, "_loadTime", 1f);
		Build.Add<FadeIn>("FadeIn", null);
		var init = Build.Add<GameStateInit>("GameStateInit", null);
		init.gameStatePrefab = Prefabs.Prefab<GameState>("GameState");
		var state = init.gameStatePrefab.GetComponent<GameState>();
		// Version and update texts start empty.
		state.updateText.text = state.version.text = state.versionShadow.text = string.Empty;
	}

	// A private serialized field, set as the scene file would.
	public static void Set(object target, string field, object value)
	{
		// An unknown field name makes GetField return null, so SetValue throws; a value of the
		// wrong type throws too.
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
	}
}
