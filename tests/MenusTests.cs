/*
 * Exercises the menus end to end: each test starts the program afresh through Harness, drives it
 * with typed commands, and checks what "show" and the log print, together with the profile, player
 * prefs, store flags, screen settings and the audio mixer. The helpers below turn expected state
 * chains into exact lines and read mixer levels. Because the engine, the store and the prefs file
 * are shared statics, every test begins with Harness.ToMainMenu, and a test that passes true keeps
 * the prefs saved by its earlier part, as a restart would.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenusTests
{
	/// <summary>
	/// Read again on each access, so after a restart it follows the newly loaded profile rather
	/// than holding the old one.
	/// </summary>
	static Profile Profile { get { return ProfileController<Profiles, Profile>.CurrentProfile; } }

	/// <summary>
	/// The trailing newline pins the whole chain: "state: MainMenuState" plus a newline cannot
	/// match the start of "state: MainMenuState &gt; OptionsState".
	/// </summary>
	static string State(string states)
	{
		return "state: " + states + Environment.NewLine;
	}

	static AudioMixer Mixer()
	{
		// The mixer is a private static field of Scenes, so it is read by reflection with a null
		// target.
		return (AudioMixer)typeof(Scenes).GetField("mixer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
	}

	static float Volume(string parameter)
	{
		float db;
		// GetFloat returns false for a parameter the mixer does not expose; asserting it makes a
		// wrong name fail here instead of reading as 0 dB.
		Assert.True(Mixer().GetFloat(parameter, out db));
		return db;
	}

	[Fact]
	public void OptionsClearProgressAfterAskingRestorePurchasesAndAnswerTheAnalyticsDialog()
	{
		Harness.ToMainMenu();
		// The commands typed into the console bring the profile to all 180 stars, giving the clear
		// something to remove.
		Harness.Run("key BackQuote", "type backstage", "type stars", "key BackQuote", "click buttonOptions", "wait 1");
		string asked = Harness.Run("click buttonClearProgress", "wait 1", "show", "click cancelButton", "wait 1");
		Assert.Contains("confirmationMessage: Clear all your progress? This cannot be undone.", asked);
		Assert.Equal(180, Profile.TotalStars);

		// Accepting wipes stars and sends the current level back to 0; cancelling just before left
		// all 180.
		string cleared = Harness.Run("click buttonClearProgress", "wait 1", "click acceptButton", "wait 1", "show");
		Assert.Contains("notifyMessage: Your progress has been cleared.", cleared);
		Assert.Equal(0, Profile.TotalStars);
		Assert.Equal(0, Arena.Instance.CurrentLevel);

		// "show" runs before "wait 1", so the restoring message is printed while that state is
		// still up; with nothing marked paid the restore then fails.
		string restore = Harness.Run("tap 20", "wait 1", "click buttonRestorePurchase", "show", "wait 1");
		Assert.Contains("stateRestoringPurchases/menu/message: Restoring purchases...", restore);
		Assert.Contains("notifyMessage: Your purchases could not be restored. Please try again later.", restore);

		// The analytics question is a confirmation over the options; both accept and cancel return
		// to the options.
		Assert.Contains(State("MainMenuState > OptionsState > ConfirmationState"), Harness.Run("tap 20", "wait 1", "click buttonAnalytics", "wait 1", "show"));
		Assert.Contains(State("MainMenuState > OptionsState"), Harness.Run("click acceptButton", "wait 1", "show"));
		Assert.Contains(State("MainMenuState > OptionsState"), Harness.Run("click buttonAnalytics", "wait 1", "click cancelButton", "wait 1", "show"));
		Assert.Contains(State("MainMenuState"), Harness.Run("click buttonBack", "wait 1", "show"));
	}

	[Fact]
	public void TheLanguageChosenRelabelsTheMainMenuAndSurvivesARestart()
	{
		Harness.ToMainMenu();
		Harness.Run("click buttonLanguage", "wait 1");
		LanguageButton[] flags = Commands.Objects().Select(o => o.GetComponent<LanguageButton>()).Where(b => b != null).ToArray();
		// The language screen lists one flag per language file, named by its code.
		Assert.Equal(new[] { "en-GB", "fr-FR" }, flags.Select(f => f.GetComponentInChildren<Image>().sprite.name));

		// The flags share one name, so the second is touched directly, as the host's click would.
		EventSystem.Click(flags[1].gameObject);
		Assert.Contains("buttonStart/label: Jouer", Harness.Run("click buttonBack", "wait 1", "show"));

		// A restart on the saved prefs must keep French.
		Harness.ToMainMenu(true);
		Assert.Contains("buttonStore/label: Boutique", Harness.Run("show"));
		// A click by name reaches the first flag, en-GB, which both relabels the menu and is saved
		// under "Language".
		string english = Harness.Run("click buttonLanguage", "wait 1", "click UICamera/Canvas/stateLanguage/menu/languages/language(Clone)", "click buttonBack", "wait 1", "show");
		Assert.Contains("buttonStore/label: Store", english);
		Assert.Equal("en-GB", PlayerPrefs.GetString("Language", ""));
	}

	[Fact]
	public void TheUnpaidStoreRefusesEachPurchaseShowsPricesAndOpensAndClosesTheBasket()
	{
		Harness.ToMainMenu();
		string store = Harness.Run("click buttonStore", "wait 1", "show");
		Assert.Contains("buyWorld02/_priceText: $1.99", store);
		Assert.Contains("buyPremium/_priceText: $4.99", store);
		Assert.Contains("premiumInfo: Every world, every theme and no adverts", store);
		Assert.DoesNotContain("thanks:", store);

		// Each refused buy ends in the main menu, so "click buttonStore" reopens the store for the
		// next item.
		foreach (string item in new[] { "World02", "World03", "World04", "Premium" })
		{
			string refused = Harness.Run("click buy" + item, "wait 1", "show", "click buttonStore", "wait 1");
			Assert.Contains("Store: purchase " + item.ToLowerInvariant() + ": not paid", refused);
			Assert.Contains(State("MainMenuState"), refused);
		}
		Assert.False(GameController.HasAnyPurchase);

		// The basket opens its own scene and hides the arena's ground while it is up.
		Assert.Contains(State("MainMenuState > StoreState > PurchaseInteractionState"), Harness.Run("click buttonBasket", "wait 3", "show"));
		GameObject basket = GameController.Instance.statePurchaseInteraction.scene;
		Assert.False(Arena.Instance.mat.gameObject.activeInHierarchy);
		// The basket's button plays the level-end sound within 1.5 seconds; five seconds later the
		// state is back at the main menu, the basket is hidden and the ground is shown again.
		Assert.Contains("sfxLevelEnd", Harness.Run("click statePurchaseInteraction/menu/buttons/button", "wait 1.5", "show"));
		Assert.Contains(State("MainMenuState"), Harness.Run("wait 5", "show"));
		Assert.False(basket.activeSelf);
		Assert.True(Arena.Instance.mat.gameObject.activeInHierarchy);
	}

	// Escape asks to quit and cancels the question; Escape also closes a notice, running its
	// continue action; a three-button dialog accepts; Quit, accepted, ends the player.
	[Fact]
	public void DialogsAnswerEscapeAndQuitEndsThePlayer()
	{
		Harness.ToMainMenu();
		Assert.Contains("confirmationMessage: Do you really want to quit?", Harness.Run("key Escape", "wait 1", "show"));
		Assert.Contains(State("MainMenuState"), Harness.Run("key Escape", "wait 1", "show"));
		// The notice's continue action here leaves the options too.
		Assert.Contains(State("MainMenuState"), Harness.Run("click buttonOptions", "wait 1", "click buttonRestorePurchase", "wait 1", "key Escape", "wait 1", "show"));

		// The console commands here make Ginjah findable in play; the tap then finds it.
		Harness.Run("click buttonStart", "wait 3", "key BackQuote", "type backstage", "type ginjah", "key BackQuote", "wait 1");
		string found = Harness.Run("tap 63", "wait 1", "show");
		Assert.Contains("confirmationMessage: You found Ginjah! Tell your friends?", found);
		Assert.Contains("acceptLabel: Tweet", found);
		Assert.Contains("cancelLabel: Not now", found);
		string tweeted = Harness.Run("click acceptButton", "wait 1", "show");
		// Only the start of the share link is matched, the text escaped with %20 for spaces.
		Assert.Contains("OpenURL: https://twitter.com/share?text=\"I%20found%20Ginjah", tweeted);
		Assert.Contains(State("PlayState"), tweeted);

		Harness.Run("click buttonMenu", "wait 1", "click buttonQuit", "wait 1", "click acceptButton");
		// The quit is checked through EngineLoop's flag.
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void SettingsChangeTheScreenQualityResolutionAndBatteryStage()
	{
		Harness.ToMainMenu();
		Harness.Run("click buttonOptions", "wait 1");
		Assert.False(Screen.fullScreen);
		Harness.Run("click widescreen", "click fullscreen");
		// Widescreen sets the camera to 16:9 and saves the choice as 1.
		Assert.Equal(1920f / 1080f, Camera.main.aspect, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("widescreen", 0));
		Assert.True(Screen.fullScreen);

		// Left gives Beautiful, then two steps right give Fastest, quality level 0.
		string picked = Harness.Run("click qualityPicker/leftButton", "show", "click qualityPicker/rightButton", "click qualityPicker/rightButton", "show");
		Assert.Contains("qualityPicker/label: Beautiful", picked);
		Assert.Contains("qualityPicker/label: Fastest", picked);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		ParticleSource touch = GameController.Instance.userTouchParticleSource;
		// The drop list's items are toggles named "Item n: text" by Dropdown.Show; choosing one
		// sets the value and closes the list. Quality 1 turns the touch particles off, quality 3
		// turns them on.
		Harness.Run("click qualityDropList", "click Item 1: Fast");
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.False(touch.enabled);
		Harness.Run("click quality3");
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.True(touch.enabled);

		Harness.Run("click resolutionPicker/rightButton");
		Assert.Equal(1024, Screen.width);
		Harness.Run("click resolutionDropList", "click Item 1: 1280x720@60hz");
		Assert.Equal(720, Screen.height);

		// The battery stages scale the largest listed mode and keep the window mode.
		Harness.Run("click stage", "click Item 3: 3");
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(960, Screen.width);
		Assert.True(Screen.fullScreen);
		Harness.Run("click stage", "click Item 0: 0");
		Assert.Equal(0, Application.targetFrameRate);
		Assert.Equal(1920, Screen.width);
		// A scaled mode is not in the list; opening the options again keeps it.
		Harness.Run("click stage", "click Item 2: 2");
		Assert.Contains("resolutionPicker/label: 1440x810 @60hz", Harness.Run("key Escape", "wait 1", "click buttonOptions", "wait 1", "show"));
		Assert.Equal(1440, Screen.width);
	}

	// The saved language wins at start; a code with no file falls back to en-GB; an unknown id shows
	// as a gap.
	[Fact]
	public void LanguageFallsBackToEnglishAndMarksUnknownIds()
	{
		Harness.ToMainMenu();
		// No file exists for de-DE, so the locale and the saved preference both become en-GB.
		GameLocalization.Instance.LoadLanguage("de-DE");
		Assert.Equal("en-GB", GameLocalization.Instance.currentLocale.languageCode);
		Assert.Equal("en-GB", PlayerPrefs.GetString("Language", ""));
		Assert.Equal("Play", GameLocalization.GetString("MENU_START"));
		Assert.Equal("~_!NO_SUCH_ID!_~", GameLocalization.GetString("NO_SUCH_ID"));

		// A loose language file beside the game, its sizes written with a decimal point, loads as
		// written on a system whose decimal separator is a comma.
		string folder = Path.Combine(Application.dataPath, "languages");
		// The current culture is saved and restored in the finally block so later tests parse
		// numbers as before, and the folder is deleted so later starts do not find xx-XX.
		CultureInfo culture = CultureInfo.CurrentCulture;
		Directory.CreateDirectory(folder);
		try
		{
			File.WriteAllText(Path.Combine(folder, "xx-XX.xml"), "<language code=\"xx-XX\" fullname=\"Test\" fontSize=\"1.5\"><string id=\"MENU_START\" size=\"0.8\">Go</string></language>");
			// de-DE writes its decimals with a comma, so the file's 1.5 and 0.8 load correctly
			// only if parsing ignores the current culture.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			GameLocalization.Instance.LoadLanguage("xx-XX");
			Assert.Equal(1.5f, GameLocalization.Instance.currentLocale.fontSize);
			Assert.Equal(0.8f, GameLocalization.Instance.currentLocale.languageDefinition["MENU_START"].fontSize);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
			Directory.Delete(folder, true);
		}
	}

	// Nothing is owned until the store has a receipt; a restored world dims its buy button (a click on
	// it does nothing) and ends the free-only offer; premium shows the premium-only objects.
	[Fact]
	public void PurchasesNeedAReceiptAndOwnedProductsChangeTheStore()
	{
		Harness.ToMainMenu();
		Store.SetPaid("world02");
		string restored = Harness.Run("click buttonOptions", "wait 1", "click buttonRestorePurchase", "show");
		Assert.Contains("notifyMessage: Your purchases have been restored.", restored);
		Assert.True(GameController.HasWorld02);
		Assert.False(GameController.HasPremium);

		string store = Harness.Run("key Escape", "wait 1", "click buttonStore", "wait 1", "show");
		Assert.DoesNotContain("premiumInfo:", store);
		Assert.DoesNotContain("thanks:", store);
		CanvasGroup world02 = Commands.Find("buyWorld02").GetComponent<CanvasGroup>();
		// Selectable.IsInteractable walks up the parents and refuses when an enabled CanvasGroup
		// forbids interaction, so the button's click handler returns before its event and no
		// purchase is logged.
		Assert.False(world02.interactable);
		Assert.Equal(0.5f, world02.alpha);
		Assert.DoesNotContain("Store: purchase", Harness.Run("click buyWorld02", "wait 1"));

		// Premium is marked paid and restored straight through the controller; after a frame the
		// store is left and reopened, and the reopened store shows the thanks.
		Store.SetPaid("premium");
		IAPController.Instance.RestorePurchases();
		Assert.Contains("thanks: Thank you for buying the full game!", Harness.Run("frames 1", "click buttonBack", "wait 1", "click buttonStore", "wait 1", "show"));
	}

	// The slider and the audio manager share the key and the mixer channel: a slider value is saved
	// linear and sent in dB (silence at the mixer's floor), and the next start sends the saved value.
	[Fact]
	public void VolumeSliderAndAudioManagerShareTheSavedVolume()
	{
		Harness.ToMainMenu();
		// A press at the slider's middle gives (local.x - xMin) / width = 0.5, lerped over 0..1 to
		// 0.5; 20 * log10(0.5) is about -6.02 dB.
		Harness.Run("click buttonOptions", "wait 1", "click musicVolume");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume", 0f));
		Assert.Equal(-6.02f, Volume("MusicVolume"), 2);
		// Setting the value goes through Slider.Set, which fires onValueChanged when the clamped
		// value changes; at 0 the log would be minus infinity, so the mixer gets its -80 dB floor.
		Commands.Find("soundVolume").GetComponent<Slider>().value = 0f;
		Assert.Equal(-80f, Volume("SoundVolume"));

		// Zeroing the mixer first means the -6.02 after the restart can only come from the saved
		// value being sent again.
		Mixer().SetFloat("MusicVolume", 0f);
		Harness.ToMainMenu(true);
		Assert.Equal(-6.02f, Volume("MusicVolume"), 2);
		Assert.Equal(-80f, Volume("SoundVolume"));
	}
}
