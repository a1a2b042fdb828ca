// The host's part of mainLevel's scene file: the widgets inside the menus (the labels, the lives, the
// settings, the language list, the store's prices and offers) and the basket scene of a purchase.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Menus(GameController gc)
	{
		var main = gc.stateMainMenu.buttons;
		Labels(main.buttonStart, "MENU_START", main.buttonQuit, "MENU_QUIT", main.buttonStore, "MENU_STORE", main.buttonCustomize, "MENU_CUSTOMIZE",
			main.buttonOptions, "MENU_OPTIONS", main.buttonLanguage, "MENU_LANGUAGE", main.buttonVersion, "MENU_CREDITS", main.buttonHelp, "MENU_HELP",
			main.buttonLevelSelect, "MENU_LEVEL_SELECT");
		Set(Build.Add<LanguageHider>("languageHider", gc.stateMainMenu.menu.transform), "_hideObjects", new List<GameObject> { main.buttonLanguage.gameObject });
		Build.Add<LivesButton>("lives", gc.stateMainMenu.menu.transform);

		var options = gc.stateOptions.buttons;
		Labels(options.buttonBack, "BACK", options.buttonClearProgress, "OPTIONS_CLEAR_PROGRESS", options.buttonRestorePurchase, "OPTIONS_RESTORE_PURCHASES", options.buttonAnalytics, "OPTIONS_ANALYTICS");
		Settings(gc, Build.Object("settings", gc.stateOptions.menu.transform).transform);
		Build.Object("buildNumber", gc.stateOptions.menu.transform, typeof(Text), typeof(BuildNumber));
		Build.Object("version", gc.stateOptions.menu.transform, typeof(Text), typeof(VersionText));
		Label(gc.stateRestoringPurchases.menu.transform, "RESTORING_PURCHASES", "message");
		Label(gc.stateNotify.menu.transform, "TAP_TO_CONTINUE", "hint");
		var watch = gc.stateWatchVideo.buttons;
		Labels(watch.cancelButton, "CANCEL", watch.premiumButton, "STORE_PREMIUM");
		Object.DestroyImmediate(watch.watchVideoMessage.gameObject);
		watch.watchVideoMessage = Label(watch.cancelButton.transform.parent, "OUT_OF_LIVES", "watchVideoMessage");

		// The languages found, one flag a language, in a column.
		Labels(gc.stateLanguage.buttons.buttonBack, "BACK");
		var picker = Build.Add<LanguagePicker>("languages", gc.stateLanguage.menu.transform);
		var layout = picker.GetComponentInChildren<GridLayout>();
		Set(layout, "_size", new Vector2(0, -120));
		picker.GetComponentInChildren<LanguageButton>().name = "language";

		// Ginjah hides in play at the board's far corner, a tile of its own that the game camera sees.
		GinjahTile ginjah = gc.statePlay.buttons.ginjahTile;
		ginjah.transform.SetParent(null, false);
		ginjah.transform.position = LevelData.GetTilePosition(63);
		ginjah.tileCollider = ginjah.gameObject.AddComponent<BoxCollider>();

		Store(gc, gc.stateStore);
		Basket(gc.statePurchaseInteraction);
	}

	// Each settings widget on its own object, in the order the options screen lists them; the battery
	// saver first, as what it sets shows in the others.
	static void Settings(GameController gc, Transform settings)
	{
		var saver = Build.Add<BatterySaver>("batterySaver", settings);
		Set(saver, "_stage", 0);
		Dropdown stages = Build.Object("stage", saver.transform, typeof(RectTransform), typeof(Dropdown)).GetComponent<Dropdown>();
		stages.options.AddRange(new[] { "0", "1", "2", "3" }.Select(s => new Dropdown.OptionData(s)));
		stages.onValueChanged.AddListener(stage => saver.Stage = stage);
		Label(saver.transform, "SETTINGS_BATTERY_SAVER");

		Label(Build.Object("fullscreen", settings, typeof(Toggle), typeof(FullscreenToggle)).transform, "SETTINGS_FULLSCREEN");
		Label(Build.Object("widescreen", settings, typeof(Toggle), typeof(WidescreenToggle)).transform, "SETTINGS_WIDESCREEN");
		gc.mainCamera.gameObject.AddComponent<Widescreen>();

		Label(Build.Add<QualityPicker>("qualityPicker", settings).transform, "SETTINGS_QUALITY");
		var dropList = Build.Object("qualityDropList", settings, typeof(RectTransform), typeof(Dropdown), typeof(QualityDropList)).GetComponent<QualityDropList>();
		Build.Share(dropList);
		for (int i = 0; i < QualitySettings.names.Length; i++)
		{
			Build.Object("quality" + i, settings, typeof(Button), typeof(QualityButton)).GetComponent<QualityButton>().quality = i;
		}
		// The touch sparkles are left out at the two lowest quality levels.
		var enabler = Build.Add<QualityEnabler>("QualityEnabler", null);
		enabler.qualityItems.Add(new QualityEnabler.QualityItem { defaultValue = true, qualityValue = false, qualities = new List<int> { 0, 1 },
			behaviours = new List<Behaviour> { gc.userTouchParticleSource }, materialSettings = new List<QualityEnabler.MaterialSetting>() });

		Label(Build.Add<ResolutionPicker>("resolutionPicker", settings).transform, "SETTINGS_RESOLUTION");
		Build.Object("resolutionDropList", settings, typeof(RectTransform), typeof(Dropdown), typeof(ResolutionDropList));

		Volume(settings, "musicVolume", "MusicVolume", 0.8f, "SETTINGS_MUSIC");
		Volume(settings, "soundVolume", "SoundVolume", 1f, "SETTINGS_SOUND");
	}

	// A linear volume slider (0 to 1) on the mixer channel the audio manager sets at start, under the
	// same key.
	static void Volume(Transform settings, string name, string parameter, float value, string label)
	{
		var volume = Build.Object(name, settings, typeof(RectTransform), typeof(Slider), typeof(AudioMixerVolumeSlider)).GetComponent<AudioMixerVolumeSlider>();
		Set(volume, "_audioMixer", mixer);
		Set(volume, "_parameter", parameter);
		Set(volume, "_default", value);
		Set(volume, "_minRange", 0f);
		Set(volume, "_maxRange", 1f);
		Label(volume.transform, label);
	}

	// Each buy button shows its product's price and dims once owned; the premium offer shows only to
	// those who have bought nothing, the thanks only to premium players; the basket opens from here.
	static void Store(GameController gc, GameController.StoreState store)
	{
		var buttons = store.buttons;
		Labels(buttons.buttonBack, "BACK");
		foreach (var (button, item, id) in new[] { (buttons.buyWorld02, IAPItem.World02, "STORE_WORLD_02"), (buttons.buyWorld03, IAPItem.World03, "STORE_WORLD_03"),
			(buttons.buyWorld04, IAPItem.World04, "STORE_WORLD_04"), (buttons.buyPremium, IAPItem.Premium, "STORE_PREMIUM") })
		{
			button.gameObject.AddComponent<CanvasGroup>();
			var price = button.gameObject.AddComponent<IAPInitialize>();
			Set(price, "_iapItem", item);
			Build.Fill(price, button.transform);
			Labels(button, id);
		}
		var exclusive = Build.Add<PremiumExclusive>("premiumExclusive", store.menu.transform);
		Set(exclusive, "_freeOnly", new List<GameObject> { Label(store.menu.transform, "STORE_PREMIUM_INFO", "premiumInfo").gameObject });
		Set(exclusive, "_premiumOnly", new List<GameObject> { Label(store.menu.transform, "THANK_YOU", "thanks").gameObject });
		Build.Object("buttonBasket", store.menu.transform, typeof(Button)).GetComponent<Button>().onClick.AddListener(gc.OnPurchaseInteraction);
	}

	// The basket scene stands apart from the menus, with its own camera.
	static void Basket(GameController.PurchaseInteractionState basket)
	{
		basket.scene.name = "BasketScene";
		basket.scene.transform.SetParent(null, false);
		basket.basketCamera.transform.SetParent(basket.scene.transform, false);
		basket.animator.transform.SetParent(basket.scene.transform, false);
		var animator = basket.animator.gameObject.AddComponent<BasketAnimator>();
		animator.basketCamera = basket.basketCamera;
		animator.cameraAnimator = basket.basketCamera.gameObject.AddComponent<Animator>();
		Build.Fill(animator, basket.animator.transform);
		// The open clip: the close-up, then the fade back to the menus.
		var open = new AnimationClip { length = 3f };
		open.AddEvent(new AnimationEvent { time = 1f, functionName = "GoCloseUp" });
		open.AddEvent(new AnimationEvent { time = 3f, functionName = "FadeOut" });
		basket.animator.SetClip("Open", open);
	}

	static void Labels(params object[] buttonsAndIds)
	{
		for (int i = 0; i < buttonsAndIds.Length; i += 2) Label(((Button)buttonsAndIds[i]).transform, (string)buttonsAndIds[i + 1], "label");
	}

	static I18nText Label(Transform parent, string id, string name = "title")
	{
		var label = Build.Add<I18nText>(name, parent);
		Set(label, "_i18nTextId", id);
		return label;
	}
}
