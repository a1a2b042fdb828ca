/*
 * Runs the game's screens and in-level HUD as a state machine built on the inherited SetState,
 * PushState, PopState and superState members. Each nested state holds its own UI references and
 * animates its MenuSection panels into place on Enter; once the earliest panel lands it wires its
 * buttons in ConnectButtons, and Exit removes the same listeners and slides the panels out. Awake
 * gives every GameControllerState this controller and calls Initialize, and Start enters
 * StartState, whose camera fade leads to the main menu. From there OnGotoLevel sets PlayState with
 * stateGameInSession as its superstate, and debrief, unlock, confirmation, notify and ad screens
 * are pushed or set on top. Static members cover purchase ownership taken from the IAP product
 * list, a counted input lock that sends messages, and short dialog helpers; these read the static
 * instance, so Awake must run before they are used.
 */
using UnityEngine;
using UnityEngine.UI;
using SpilGames.Unity.Utils;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Serialization;

/// <summary>
/// Controller component; the static instance set in Awake is what InPlay, Notify, Query,
/// BuildNumber and the other static helpers read.
/// </summary>
public class GameController : BBStateMachineBehaviour
{
	/// <summary>
	/// Empty common base for the serialized button groups that each state exposes in the inspector.
	/// </summary>
	public class Buttons
	{
	}

	/// <summary>
	/// Main menu controls; MainMenuState.ConnectButtons and Exit add and remove one controller
	/// handler per button.
	/// </summary>
	[System.Serializable]
	public class MenuButtons : Buttons
	{
		public Button buttonStart;
		public Button buttonQuit;
		public Button buttonStore;
		public Button buttonTwitter;
		public Button buttonFacebook;
		public Button buttonCustomize;
		public Button buttonOptions;
		public Button buttonLanguage;
		public Button buttonVersion;
		public Button buttonHelp;
		public Button buttonLevelSelect;
	}

	[System.Serializable]
	public class OptionsButtons : Buttons
	{
		public Button buttonBack;
		public Button buttonClearProgress;
		public Button buttonRestorePurchase;
		public Button buttonAnalytics;
	}

	/// <summary>
	/// Level grid controls; the clickable level buttons are cloned at runtime from prototype, one
	/// per entry in buttonLevelsPosition.
	/// </summary>
	[System.Serializable]
	public class LevelSelectButtons : Buttons
	{
		public Button buttonBack;
		public Button buttonNext;
		public Button buttonPrevious;
		public RadioButton pips;
		public LevelSelectButton prototype;
		public Text stars;

		/// <summary>
		/// One anchor transform per level slot; its count becomes LevelsPerPage once Initialize has
		/// run.
		/// </summary>
		public List<Transform> buttonLevelsPosition;
		/// <summary>
		/// Built at runtime by Initialize and never saved with the scene, so it is null until the
		/// first Initialize call.
		/// </summary>
		[System.NonSerialized]
		public List<LevelSelectButton> buttonLevels;

		/// <summary>
		/// Idempotent: clones are rebuilt only when none exist yet or when their count no longer
		/// matches the position list.
		/// </summary>
		public void Initialize()
		{
			// With 12 positions and 12 existing clones nothing changes, so repeated Enter calls
			// reuse the same buttons and their listeners.
			if (buttonLevels != null && buttonLevels.Count == buttonLevelsPosition.Count)
			{
				return;
			}

			if (buttonLevels != null)
			{
				// Old clones are destroyed before rebuilding so stale buttons don't stay parented
				// under the slot anchors.
				buttonLevels.ForEach(b => Object.Destroy(b.gameObject));
			}

			buttonLevels = new List<LevelSelectButton>();
			LevelSelectButton button = null;
			// Hiding the prototype keeps the template out of the grid; the clones inherit the
			// inactive state, which is why each is activated below.
			prototype.gameObject.SetActive(false);

			foreach (Transform bp in buttonLevelsPosition)
			{
				button = Instantiate(prototype);
				button.transform.SetParent(bp);
				// SetParent keeps the world position by default, so local position, rotation and
				// scale are reset here to centre the clone on its slot with the prototype's look.
				button.transform.localPosition = Vector3.zero;
				button.transform.localRotation = prototype.transform.localRotation;
				button.transform.localScale = prototype.transform.localScale;
				button.gameObject.SetActive(true);
				buttonLevels.Add(button);
			}
		}
	}

	/// <summary>
	/// Base for every controller state; Awake assigns controller, which is excluded from
	/// serialization because it points back at the owning component.
	/// </summary>
	[System.Serializable]
	public class GameControllerState : BBState
	{
		[System.NonSerialized]
		public GameController controller;

		/// <summary>
		/// Read by the static InPlay and IsInGame checks to tell in-level screens from menus.
		/// </summary>
		public bool isInGame;


		public virtual void Initialize()
		{
			//base class, do nothing.
		}

		/// <summary>
		/// Sent with MessageGameState by BroadcastState on every state entry; states that don't
		/// override it report None.
		/// </summary>
		public virtual GameStateName Name
		{
			get
			{
				return GameStateName.None;
			}
		}
	}

	/// <summary>
	/// Used as the superstate while a level is active: entering restarts the arena session and
	/// leaving schedules the arena to be cleared.
	/// </summary>
	[System.Serializable]
	public class GameInSessionState : GameControllerState
	{
		public override void Enter()
		{
			base.Enter();
			Arena.Instance.GameSessionRestart();
		}

		public override void Exit()
		{
			base.Exit();
			// The clear runs only if Arena.createLevelLicense is unchanged when the 0.125 s delay
			// expires, so anything that changes that counter in between cancels this clear.
			int lastLicense = Arena.createLevelLicense;

			BBJuice.NextThink(0.125f, () => 
			{
				if (lastLicense == Arena.createLevelLicense)
				{
					Arena.Instance.ClearArenaAsync();
				}
			});
		}
	}

	/// <summary>
	/// First state set by Start: it snaps the camera to menuTransform and fades in from black, then
	/// switches to the main menu.
	/// </summary>
	[System.Serializable]
	public class StartState : GameControllerState
	{
		public Transform menuTransform;
		public const float fadeWaitTime = 0.5f;
		public const float panTime = 0.2f;

		public override GameStateName Name
		{
			get
			{
				return GameStateName.Start;
			}
		}

		public override void Enter()
		{
			controller.mainCamera.transform.position = menuTransform.position;
			controller.mainCamera.transform.rotation = menuTransform.rotation;
			// OnMainMenu is passed as the fade's completion callback, so the main menu is entered
			// only after the fade-in.
			CameraFade.FadeCameraIn(controller.mainCamera, Color.black, 0.0f, 1f, () => 
			{
				controller.OnMainMenu();
			});
		}
	}

	/// <summary>
	/// A UI panel moved by collapsing both anchors of its RectTransform to one point; position is
	/// where it rests when shown and hiddenPosition where it rests when hidden.
	/// </summary>
	[System.Serializable]
	public class MenuSection
	{
		[UnityEngine.SerializeField]
		RectTransform anchor;

		/// <summary>
		/// Both points are in anchor space, where (0,0) and (1,1) are opposite corners of the
		/// parent rect; z is dropped when the value is written to the anchors.
		/// </summary>
		public Vector3 position;
		public Vector3 hiddenPosition;

		/// <summary>
		/// Seconds before this section's slide-in starts; MenuState sorts sections by it, so the
		/// smallest value also decides when buttons connect.
		/// </summary>
		[DelayedAttribute]
		public float enterDelay;

		[DelayedAttribute]
		public float exitDelay;

		/// <summary>
		/// Point the current tween starts from, captured just before each slide.
		/// </summary>
		[HideInInspector]
		public Vector3 start;

		/// <summary>
		/// Set true only when the hide tween ends; the CheckHidden methods use it to tell when
		/// every section has finished.
		/// </summary>
		[HideInInspector]
		public bool hidden;

		public MenuSection()
		{

		}

		public void GotoPosition()
		{
			Position = position;
		}

		/// <summary>
		/// Getting averages the two anchors, so min (0.2,0.4) and max (0.4,0.6) give (0.3,0.5);
		/// setting writes one point to both, and does nothing while anchor is unassigned.
		/// </summary>
		public Vector3 Position
		{
			get
			{
				return (anchor.anchorMax + anchor.anchorMin) * 0.5f;
			}

			set
			{
				if (anchor != null)
				{
					anchor.anchorMax = value;
					anchor.anchorMin = value;
				}
			}
		}

		public GameObject gameObject
		{
			get
			{
				return anchor.gameObject;
			}
		}

		/// <summary>
		/// Slides from the current point to hiddenPosition over MenuTransitionTime after exitDelay;
		/// hidden is cleared first so a check made mid-tween doesn't see a true left over from an
		/// earlier hide.
		/// </summary>
		public void Hide(UnityAction callback)
		{
			start = Position;
			hidden = false;

			BBJuice.Juice(gameObject, (t) =>
			{
				Position = Vector3.Lerp(start, hiddenPosition, t);
			}, MenuState.MenuTransitionTime, BBJuice.Options.Delay(exitDelay).TweenCircInOut().Single("MenuTransition").CallbackEnd((go) => 
			{
				hidden = true;

				if (callback != null)
				{
					callback.Invoke();
				}
			}));
		}
			
		public RectTransform Anchor
		{
			get
			{
				return anchor;
			}
		}
	}

	/// <summary>
	/// Base for screens made of sliding sections: Enter slides them in ordered by enterDelay and
	/// connects buttons, and Exit slides them out and deactivates menu once all are hidden.
	/// </summary>
	[System.Serializable]
	public abstract class MenuState : GameControllerState
	{
		public GameObject menu;
		public bool playMusic;

		public bool showUserTouch = true;

		/// <summary>
		/// Applied to the controller's bubble camera on each Enter.
		/// </summary>
		public bool showBubbles = true;

		public List<MenuSection> menuSections;

		/// <summary>
		/// Duration in seconds of every section slide, in and out.
		/// </summary>
		public static readonly float MenuTransitionTime = 0.25f;

		/// <summary>
		/// Sorts sections by enterDelay and snaps each straight to its shown point without
		/// tweening.
		/// </summary>
		public virtual void Validate()
		{
			if (menuSections != null)
			{
				menuSections.Sort((a, b) => a.enterDelay.CompareTo(b.enterDelay));
				foreach (MenuSection menuSection in menuSections)
				{
					menuSection.GotoPosition();
				}
			}
		}

		/// <summary>
		/// Starts every section at its hidden point with the menu inactive, so the first Enter
		/// slides in from there.
		/// </summary>
		public override void Initialize()
		{
			if (menuSections != null)
			{
				menuSections.ForEach(s => s.Position = s.hiddenPosition);
			}

			if (menu != null)
			{
				menu.SetActive(false);
			}
		}

		public abstract void ConnectButtons();

		public override void Enter()
		{
			if (controller.bubbleCamera != null)
			{
				controller.bubbleCamera.enabled = showBubbles;
			}

			// The menu track is created once, shared by all menu states through the controller and
			// started silent; only states with playMusic fade it up, while every Exit fades it
			// down.
			if (controller.menuMusic == null)
			{
				controller.menuMusic = SoundFactory.Prefetch("MusicTrack01").PlayLoop();
				controller.menuMusic.SetVolume(0);
			}

			if (playMusic)
			{
				controller.menuMusic.Fade(1, 1);
			}

			if (menu != null)
			{
				menu.SetActive(true);
			}

			if (menuSections != null)
			{
				// After sorting, index 0 is the earliest section; the woosh below is given that
				// section's enterDelay and position, so a non-null list must hold at least one
				// section.
				menuSections.Sort((a, b) => a.enterDelay.CompareTo(b.enterDelay));


				// Only the first section's tween gets this end callback, because it is set to null
				// after the first iteration; with delays 0, 0.1 and 0.2 the buttons connect at
				// 0.25 s, before the later sections land.
				BBJuice.JuiceCallback end = (go) => 
				{
					ConnectButtons();
				};

				SoundFactory.Prefetch("sfxWoosh").Play(menuSections[0].enterDelay).SetPositionToListener(menuSections[0].Position);

				menuSections.ForEach(s =>
				{
					// start is captured per section so each lerp runs from wherever that section
					// currently is, even if an earlier hide is still in progress.
					s.start = s.Position;
					s.hidden = false;

					BBJuice.Juice(s.gameObject, (t) =>
					{
						s.Position = Vector3.Lerp(s.start, s.position, t);
					}, MenuTransitionTime, BBJuice.Options.Delay(s.enterDelay).TweenCircInOut().Single("MenuTransition").CallbackEnd(end));
					end = null;
				});
			}
		}

		/// <summary>
		/// Sections are sorted by exitDelay and each hide reports to CheckHidden, so the menu
		/// object stays active until the last slide ends; without sections it is deactivated at
		/// once.
		/// </summary>
		public override void Exit()
		{
			if (controller.menuMusic != null)
			{
				controller.menuMusic.Fade(0.0f, 1);
			}

			if (menuSections != null)
			{
				menuSections.Sort((a, b) => a.exitDelay.CompareTo(b.exitDelay));

				SoundFactory.Prefetch("sfxWoosh").Play(menuSections[0].exitDelay).SetPositionToListener(menuSections[0].Position);

				menuSections.ForEach(s =>
				{
					s.Hide(CheckHidden);
				});
			}
			else if (menu != null)
			{
				menu.SetActive(false);
			}
		}

		/// <summary>
		/// Called once per finished section; with three sections the first two calls find one still
		/// visible, and the third deactivates the menu.
		/// </summary>
		void CheckHidden()
		{
			if (menu != null)
			{
				if (menuSections.TrueForAll(m => m.hidden))
				{
					menu.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Top-level menu; its handlers lead to play, store, customize, options, language, credits and
	/// level select.
	/// </summary>
	[System.Serializable]
	public class MainMenuState : MenuState
	{
		public MenuButtons buttons;
		public Transform menuTransform;

		public override GameStateName Name
		{
			get
			{
				return GameStateName.MainMenu;
			}
		}

		/// <summary>
		/// Tweens the camera to menuTransform over 1 s and the look target over 0.5 s; options,
		/// language and level select reuse it so they share the main menu's view.
		/// </summary>
		public void MoveCameraToMenu()
		{
			//Juice to camera position
			BBJuice.MoveTo(controller.mainCamera.gameObject, menuTransform.position, 1f, BBJuice.Options.TweenCubicInOut().Single("CameraMove"));
			BBJuice.RotateTo(controller.mainCamera.gameObject, menuTransform.eulerAngles, 1f, BBJuice.Options.TweenCubicInOut().Single("CameraRotate"));

			//Juice camera look target
			BBJuice.MoveTo(controller.lookAtTarget.gameObject, controller.menuLookAtTarget.position, 0.5f);
		}

		/// <summary>
		/// Called each time the sections land; Exit removes the same method-group handlers, which
		/// match because delegates for the same method and target compare equal.
		/// </summary>
		public override void ConnectButtons()
		{
			buttons.buttonStart.onClick.AddListener(controller.OnStart);
			buttons.buttonQuit.onClick.AddListener(controller.OnQuit);
			buttons.buttonStore.onClick.AddListener(controller.OnStore);
			buttons.buttonTwitter.onClick.AddListener(controller.OnTwitter);
			buttons.buttonFacebook.onClick.AddListener(controller.OnFacebook);
			buttons.buttonCustomize.onClick.AddListener(controller.OnCustomize);
			buttons.buttonOptions.onClick.AddListener(controller.OnOptions);
			buttons.buttonLanguage.onClick.AddListener(controller.OnLanguage);
			buttons.buttonVersion.onClick.AddListener(controller.OnVersion);
			buttons.buttonHelp.onClick.AddListener(controller.OnHelp);
			buttons.buttonLevelSelect.onClick.AddListener(controller.OnLevelSelect);
		}

		public override void Enter()
		{
			base.Enter();
		
			// Level select is offered once level 1 is unlocked in the current profile or any
			// purchase has a receipt.
			buttons.buttonLevelSelect.gameObject.SetActive(ProfileController<Profiles, Profile>.CurrentProfile.IsLevelUnlocked(1) || GameController.HasAnyPurchase);

			Wisp.instance.SetState(WispSignals.menuSignal);
			MoveCameraToMenu();

			// Counted lock, paired with the InputUnlock at the end of Exit.
			GameController.InputLock();
		}

		public override void Exit()
		{
			base.Exit();
			buttons.buttonStart.onClick.RemoveListener(controller.OnStart);
			buttons.buttonQuit.onClick.RemoveListener(controller.OnQuit);
			buttons.buttonStore.onClick.RemoveListener(controller.OnStore);
			buttons.buttonTwitter.onClick.RemoveListener(controller.OnTwitter);
			buttons.buttonFacebook.onClick.RemoveListener(controller.OnFacebook);
			buttons.buttonCustomize.onClick.RemoveListener(controller.OnCustomize);
			buttons.buttonOptions.onClick.RemoveListener(controller.OnOptions);
			buttons.buttonLanguage.onClick.RemoveListener(controller.OnLanguage);
			buttons.buttonVersion.onClick.RemoveListener(controller.OnVersion);
			buttons.buttonHelp.onClick.RemoveListener(controller.OnHelp);
			buttons.buttonLevelSelect.onClick.RemoveListener(controller.OnLevelSelect);

			GameController.InputUnlock();
		}

		/// <summary>
		/// Escape opens the quit confirmation rather than leaving at once.
		/// </summary>
		public override void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnQuit();
			}
		}
	}

	/// <summary>
	/// Options screen; its handlers cover back, clearing progress, analytics choice and restoring
	/// purchases.
	/// </summary>
	[System.Serializable]
	public class OptionsState : MenuState
	{
		public OptionsButtons buttons;

		public override GameStateName Name
		{
			get
			{
				return GameStateName.Options;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void ConnectButtons()
		{
			buttons.buttonBack.onClick.AddListener(controller.OnBack);
			buttons.buttonClearProgress.onClick.AddListener(controller.OnClearProgress);
			buttons.buttonAnalytics.onClick.AddListener(controller.OnAnalyticsOpt);
			buttons.buttonRestorePurchase.onClick.AddListener(controller.OnRestorePurchases);
		}

		public override void Enter()
		{
			base.Enter();
			controller.stateMainMenu.MoveCameraToMenu();

			GameController.InputLock();
		}

		/// <summary>
		/// Listeners are removed before base.Exit starts the slide-out, so a press during the
		/// slide-out does nothing.
		/// </summary>
		public override void Exit()
		{
			buttons.buttonBack.onClick.RemoveListener(controller.OnBack);
			buttons.buttonClearProgress.onClick.RemoveListener(controller.OnClearProgress);
			buttons.buttonAnalytics.onClick.RemoveListener(controller.OnAnalyticsOpt);
			buttons.buttonRestorePurchase.onClick.RemoveListener(controller.OnRestorePurchases);

			base.Exit();
			GameController.InputUnlock();
		}

		public override void Update()
		{
			base.Update();
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnBack();
			}
		}
	}

	/// <summary>
	/// Language screen; only a back button is wired here.
	/// </summary>
	[System.Serializable]
	public class LanguageState : MenuState
	{
		public LanguageButtons buttons;

		public override GameStateName Name
		{
			get
			{
				return GameStateName.Language;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void ConnectButtons()
		{
			buttons.buttonBack.onClick.AddListener(controller.OnBack);
		}

		public override void Enter()
		{
			base.Enter();
			controller.stateMainMenu.MoveCameraToMenu();

			GameController.InputLock();
		}

		public override void Exit()
		{
			buttons.buttonBack.onClick.RemoveListener(controller.OnBack);

			base.Exit();
			GameController.InputUnlock();
		}

		public override void Update()
		{
			base.Update();
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnBack();
			}
		}

		[System.Serializable]
		public class LanguageButtons
		{
			public Button buttonBack;
		}
	}

	/// <summary>
	/// Controls for the customize screen: paint swatches, the part tab selector and the dock
	/// listing unlockable items.
	/// </summary>
	[System.Serializable]
	public class CustomizeButtons : Buttons
	{
		public Button buttonBack;
		public PaintButton[] paintButtons;

		public RadioButton customize;

		public UnlockableDock unlockableDock;
	}

	/// <summary>
	/// Customize screen: the part tab chosen in the radio selector decides whether the colour panel
	/// shows and which unlockables the dock lists, with the character rendered by wispCamera.
	/// </summary>
	[System.Serializable]
	public class CustomizeState : MenuState
	{
		public Camera wispCamera;
		public CustomizeButtons buttons;

		public Transform target;
		public Transform menuTransform;

		public RectTransform colorsAnchor;
		public RectTransform unlockAnchor;

		/// <summary>
		/// Last applied tab; ChangeType compares against it to decide whether the dock plays its
		/// swap animation.
		/// </summary>
		private int currentIndex;

		public override GameStateName Name
		{
			get
			{
				return GameStateName.Customize;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			// The character camera runs only while this screen is active; Enter enables it and
			// Exit disables it again.
			wispCamera.enabled = false;
		}

		/// <summary>
		/// Paint and tab changes use C# events, so every += here needs the matching -= in Exit to
		/// avoid a second handler on the next visit.
		/// </summary>
		public override void ConnectButtons()
		{
			buttons.buttonBack.onClick.AddListener(controller.OnBack);

			foreach (PaintButton paint in buttons.paintButtons)
			{
				paint.onChangePaint += ChangePaint;
			}

			buttons.customize.onSelectionChanged += ChangeType;
		}

		/// <summary>
		/// Same camera move as the main menu but towards this state's own menuTransform.
		/// </summary>
		public void MoveCameraToMenu()
		{
			//Juice to camera position
			BBJuice.MoveTo(controller.mainCamera.gameObject, menuTransform.position, 1f, BBJuice.Options.TweenCubicInOut().Single("CameraMove"));
			BBJuice.RotateTo(controller.mainCamera.gameObject, menuTransform.eulerAngles, 1f, BBJuice.Options.TweenCubicInOut().Single("CameraRotate"));

			//Juice camera look target
			BBJuice.MoveTo(controller.lookAtTarget.gameObject, controller.menuLookAtTarget.position, 0.5f);
		}

		/// <summary>
		/// The saved tab is restored and applied directly so the colour panel and dock are correct
		/// before the sections finish sliding in.
		/// </summary>
		public override void Enter()
		{
			base.Enter();
			Wisp.instance.SetState(WispSignals.customizeSignal);
			MoveCameraToMenu();
			wispCamera.enabled = true;
			buttons.customize.selection = ProfileController<Profiles, Profile>.CurrentProfile.currentCustomization;
			ChangeType(buttons.customize.selection);

			GameController.InputLock();
		}

		public override void Exit()
		{
			base.Exit();
			wispCamera.enabled = false;
			buttons.buttonBack.onClick.RemoveListener(controller.OnBack);

			foreach (PaintButton paint in buttons.paintButtons)
			{
				paint.onChangePaint -= ChangePaint;
			}

			buttons.customize.onSelectionChanged -= ChangeType;

			GameController.InputUnlock();
		}

		public override void Update()
		{
			base.Update();
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnBack();
			}
		}

		/// <summary>
		/// Stores the colour index under the WispPart name of the selected tab, saves the profile,
		/// and sends MessageCustomizeSprite.
		/// </summary>
		void ChangePaint(int index)
		{
			Debug.Log(string.Format("DitW_{0}Color = {1}", (WispPart)buttons.customize.selection, index));
			ProfileController<Profiles, Profile>.CurrentProfile.spriteColors.MetricSet(((WispPart)buttons.customize.selection).ToString(), index);
			ProfileController<Profiles, Profile>.SaveCurrentProfile();
			MessageCustomizeSprite.Send();
		}

		/// <summary>
		/// Writes the colour under the key "trail" and sends the refresh message.
		/// </summary>
		void ChangeTrail(int index)
		{
			ProfileController<Profiles, Profile>.CurrentProfile.spriteColors.MetricSet("trail", index);
			MessageCustomizeSprite.Send();
		}

		/// <summary>
		/// Same single-point anchor write as MenuSection.Position, for any RectTransform.
		/// </summary>
		void SetAnchor(RectTransform transform, Vector2 position)
		{
			transform.anchorMax = position;
			transform.anchorMin = position;
		}

		/// <summary>
		/// Midpoint of the two anchors, e.g. (0,0) and (0.2,0.2) give (0.1,0.1).
		/// </summary>
		Vector2 GetAnchor(RectTransform transform)
		{
			return (transform.anchorMax + transform.anchorMin) * 0.5f;
		}

		/// <summary>
		/// Tab 0 slides the colour panel to its hidden point and deactivates it; other tabs show
		/// it. If the dock's tab changed it drops, swaps content and springs back, otherwise the
		/// content is swapped at once.
		/// </summary>
		void ChangeType(int index)
		{
			Vector2 startPosition = GetAnchor(colorsAnchor);

			if (index == 0)
			{
				// menuSections must contain the section whose Anchor is colorsAnchor; Find returns
				// null when none matches.
				Vector2 targetPosition = menuSections.Find(p => p.Anchor == colorsAnchor).hiddenPosition;

				BBJuice.Juice(colorsAnchor, (t) =>
				{
					SetAnchor(colorsAnchor, bbMath.Lerp(startPosition, targetPosition, t));
				}, 0.4f, BBJuice.Options.TweenCircIn().UseLocalSpace().CallbackEnd((o) =>
				{
					colorsAnchor.gameObject.SetActive(false);
				}).Single("customize"));
			}
			else
			{
				Vector2 targetPosition = menuSections.Find(p => p.Anchor == colorsAnchor).position;
				// An inactive panel is still sitting at its hidden point, so the tween starts from
				// there and the panel slides in instead of appearing in place.
				if (!colorsAnchor.gameObject.activeSelf)
				{
					startPosition = menuSections.Find(p => p.Anchor == colorsAnchor).hiddenPosition;
				}
				colorsAnchor.gameObject.SetActive(true);

				BBJuice.Juice(colorsAnchor, (t) =>
				{
					SetAnchor(colorsAnchor, bbMath.Lerp(startPosition, targetPosition, t));
				}, 0.4f, BBJuice.Options.TweenBackOut().UseLocalSpace().Single("customize"));
			}

			// Switching from tab 1 to tab 2 plays a 0.3 s drop, swaps the dock content at the
			// bottom, then a 0.3 s bounce back; choosing the same tab just reapplies it.
			if (index != currentIndex)
			{
				Vector2 offset = GetAnchor(unlockAnchor);
				// Drop target of (0,-0.3) in anchor space, below the dock's resting point at zero.
				Vector2 target = -Vector2.up * 0.3f;
				BBJuice.Juice(unlockAnchor, (t) =>
				{
					SetAnchor(unlockAnchor, bbMath.Lerp(offset, target, t));
				}, 0.3f, BBJuice.Options.UseLocalSpace().TweenCircIn().CallbackEnd((obj) =>
				{
					SetCustomize(index);
					BBJuice.Juice(unlockAnchor, (t) =>
					{
						SetAnchor(unlockAnchor, bbMath.Lerp(target, Vector2.zero, t));
					}, 0.3f, BBJuice.Options.UseLocalSpace().TweenBackOut());
				}));
			}
			else
			{
				SetCustomize(index);
			}

			// Kept both here and in the profile so the next Enter restores this tab; the profile
			// is not saved in this method.
			currentIndex = index;
			ProfileController<Profiles, Profile>.CurrentProfile.currentCustomization = index;
		}

		/// <summary>
		/// Sets what the dock lists for the tab; Theme sets only the type, so any subtype and
		/// selection from an earlier tab remain until Validate runs.
		/// </summary>
		void SetCustomize(int index)
		{
			switch ((WispCustomization)index)
			{
				case WispCustomization.Theme:
				{
					buttons.unlockableDock.unlockType = Unlockable.Theme;
					break;
				}

				case WispCustomization.Wings:
				{
					buttons.unlockableDock.unlockType = Unlockable.Sprite;
					buttons.unlockableDock.unlockSubType = "WispWing";
					buttons.unlockableDock.selection = Wisp.instance.WingIndex;
					break;
				}

				case WispCustomization.Flare:
				{
					buttons.unlockableDock.unlockType = Unlockable.Sprite;
					buttons.unlockableDock.unlockSubType = "WispFlare";
					buttons.unlockableDock.selection = Wisp.instance.FlareIndex;
					break;
				}

				case WispCustomization.Trail:
				{
					buttons.unlockableDock.unlockType = Unlockable.Sprite;
					buttons.unlockableDock.unlockSubType = "WispTrail";
					buttons.unlockableDock.selection = Wisp.instance.TrailIndex;
					break;
				}
			}
			buttons.unlockableDock.Validate();
		}

		void ChangeFlare(int index)
		{
			ProfileController<Profiles, Profile>.CurrentProfile.spriteParts.MetricSet("flare", index);
			MessageCustomizeSprite.Send();
		}

		void ChangeWings(int index)
		{
			ProfileController<Profiles, Profile>.CurrentProfile.spriteParts.MetricSet("wing", index);
			MessageCustomizeSprite.Send();
		}

		/// <summary>
		/// The analytics event carries Arena.CurrentSeason as read before SetSeason runs.
		/// </summary>
		void ChangeSeason(int index)
		{
			Analytics.CustomEvent("Customize", new Dictionary<string, object>
			{
				{"Season", Arena.CurrentSeason.ToString() }
			});

			Arena.Instance.SetSeason(index);
		}
	}

	/// <summary>
	/// Paged level grid: the panel slides out to one side, is refilled with the target page's
	/// levels, then slides back to basePosition.
	/// </summary>
	[System.Serializable]
	public class LevelSelectState : MenuState
	{
		/// <summary>
		/// Seconds for each half of a page slide, so a full page change takes 0.27 s.
		/// </summary>
		public const float moveTime = 0.135F;
		public LevelSelectButtons buttons;
		public GameObject levelPanel;
		public GameObject levelButtonBase;

		/// <summary>
		/// Local positions of levelPanel: rest, off to the left and off to the right.
		/// </summary>
		public Vector3 basePosition;
		public Vector3 leftPosition;
		public Vector3 rightPosition;

		public LockedWorld lockedNotice;

		/// <summary>
		/// Current page index, kept within 0..MaxPages-1 by Page.
		/// </summary>
		int page;

		public override GameStateName Name
		{
			get
			{
				return GameStateName.LevelSelect;
			}
		}

		/// <summary>
		/// Equals the number of spawned level buttons, so buttons.Initialize must have run before
		/// this is read.
		/// </summary>
		public int LevelsPerPage
		{
			get
			{
				return buttons.buttonLevels.Count;
			}
		}

		/// <summary>
		/// Whole pages of levels, for example 36 levels over 12 slots gives 3; LevelsPerPage must
		/// be above zero.
		/// </summary>
		public int MaxPages
		{
			get
			{
				return (Arena.Instance.levels.Count / LevelsPerPage);
			}
		}

		/// <summary>
		/// The swipe handler is added to the shared gesture source and removed again in Exit.
		/// </summary>
		public override void ConnectButtons()
		{
			buttons.buttonBack.onClick.AddListener(controller.OnBack);
			buttons.buttonNext.onClick.AddListener(NextLevelPage);
			buttons.buttonPrevious.onClick.AddListener(PreviousLevelPage);

			buttons.buttonLevels.ForEach(b => b.gotoLevel += controller.OnGotoLevel);

			controller.gesture.AddCallback(LevelSwipe);
		}

		/// <summary>
		/// Buttons are built before anything reads LevelsPerPage, and the text and pips are filled
		/// before base.Enter slides the sections in.
		/// </summary>
		public override void Enter()
		{
			buttons.Initialize();
			buttons.pips.optionCount = MaxPages;
			buttons.pips.onSelectionChanged += GotoPage;
			// Denominator counts three stars per level, so 24 levels show "n/72".
			buttons.stars.text = string.Format("{0}/{1}", Arena.TotalStars, (Arena.Instance.levels.Count * 3));


			// The saved page is applied after the slide-in starts, without the paging animation.
			base.Enter();

			Page(ProfileController<Profiles, Profile>.CurrentProfile.currentLevelPage);

			controller.stateMainMenu.MoveCameraToMenu();

			GameController.InputLock();
		}

		public override void Exit()
		{
			base.Exit();
			buttons.buttonBack.onClick.RemoveListener(controller.OnBack);
			buttons.buttonNext.onClick.RemoveListener(NextLevelPage);
			buttons.buttonPrevious.onClick.RemoveListener(PreviousLevelPage);

			buttons.pips.onSelectionChanged -= GotoPage;
			buttons.buttonLevels.ForEach(b => b.gotoLevel -= controller.OnGotoLevel);

			controller.gesture.RemoveCallback(LevelSwipe);

			GameController.InputUnlock();
		}

		public override void Update()
		{
			base.Update();


			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnBack();
			}
		}

		void NextLevelPage()
		{
			GotoPage(page + 1);
		}

		void PreviousLevelPage()
		{
			GotoPage(page - 1);
		}
			

		/// <summary>
		/// SwipeDirectionFromArc("LeftRight") returning 1 moves to the next page and 0 to the
		/// previous; any other value is ignored.
		/// </summary>
		void LevelSwipe(BBGestureType gestureType, BBGesture.BBGestureTouch gesture)
		{
			if (gestureType == BBGestureType.Swipe)
			{
				int direction = gesture.SwipeDirectionFromArc("LeftRight");
				if (direction == 1)
				{
					NextLevelPage();
				}
				else if (direction == 0)
				{
					PreviousLevelPage();
				}
			}
		}
			
		/// <summary>
		/// Also used as the pips' selection handler. The target is clamped, saved to the profile,
		/// and slides only if it differs from the current page; with 3 pages, asking for page 3
		/// from page 2 clamps to 2 and nothing moves.
		/// </summary>
		public void GotoPage(int targetPage)
		{
			targetPage = Mathf.Clamp(targetPage, 0, MaxPages - 1);
			ProfileController<Profiles, Profile>.CurrentProfile.currentLevelPage = targetPage;

			if (targetPage < page)
			{
				PreviousLevelSet(targetPage);
			}

			if (targetPage > page)
			{
				NextLevelSet(targetPage);
			}
		}

		/// <summary>
		/// Both arrows are hidden during the slide so extra clicks can't start another page change;
		/// the panel leaves left, jumps to the right, is refilled, then slides back.
		/// </summary>
		public void NextLevelSet(int targetPage)
		{
			buttons.buttonNext.gameObject.SetActive(false);
			buttons.buttonPrevious.gameObject.SetActive(false);

			BBJuice.MoveTo(levelPanel, leftPosition, moveTime, BBJuice.Options.UseLocalSpace().Single("page").TweenCubicIn().CallbackEnd((go) => 
			{
				levelPanel.transform.localPosition = rightPosition;
				Page(targetPage);
				BBJuice.MoveTo(levelPanel, basePosition, moveTime, BBJuice.Options.UseLocalSpace().Single("page").TweenCubicOut().CallbackEnd((ggo) => 
				{
					SetButtonVisibility();
				}));
			}));
		}

		/// <summary>
		/// Mirror of NextLevelSet: the panel leaves right and returns from the left.
		/// </summary>
		public void PreviousLevelSet(int targetPage)
		{
			buttons.buttonNext.gameObject.SetActive(false);
			buttons.buttonPrevious.gameObject.SetActive(false);

			BBJuice.MoveTo(levelPanel, rightPosition, moveTime, BBJuice.Options.UseLocalSpace().Single("page").TweenCubicOut().CallbackEnd((go) => 
			{
				levelPanel.transform.localPosition = leftPosition;
				Page(targetPage);
				BBJuice.MoveTo(levelPanel, basePosition, moveTime, BBJuice.Options.UseLocalSpace().Single("page").TweenCubicOut().CallbackEnd((ggo) => 
				{
					SetButtonVisibility();
				}));
			}));
		}

		/// <summary>
		/// Assigns each slot its level as page times LevelsPerPage plus slot, so page 2 with 12
		/// slots shows levels 24 to 35.
		/// </summary>
		void Page(int pageNumber)
		{
			int levelIndex = 0;
			page = Mathf.Clamp(pageNumber, 0, MaxPages - 1);

			buttons.pips.initialSelection = pageNumber;
			buttons.pips.selection = pageNumber;

			buttons.buttonLevels.ForEach(b =>
			{
				b.Level = page * LevelsPerPage + levelIndex;
				levelIndex++;
			});

			// The level grid is hidden whenever lockedNotice.Show reports it is displaying for
			// this page.
			levelButtonBase.SetActive(!lockedNotice.Show(pageNumber));

			SetButtonVisibility();
		}

		/// <summary>
		/// Previous shows only after page 0 and Next only before the last page.
		/// </summary>
		void SetButtonVisibility()
		{
			buttons.buttonPrevious.gameObject.SetActive(page > 0);
			buttons.buttonNext.gameObject.SetActive(page < (MaxPages - 1));
		}
	}

	/// <summary>
	/// Store screen; it doesn't override Name, so entering it broadcasts None.
	/// </summary>
	[System.Serializable]
	public class StoreState : MenuState
	{
		public StoreButtons buttons;

		public override void ConnectButtons()
		{
			buttons.buyWorld02.onClick.AddListener(controller.OnBuyWorld02);
			buttons.buyWorld03.onClick.AddListener(controller.OnBuyWorld03);
			buttons.buyWorld04.onClick.AddListener(controller.OnBuyWorld04);
			buttons.buyPremium.onClick.AddListener(controller.OnBuyPremium);

			buttons.buttonBack.onClick.AddListener(controller.OnBack);
		}

		public override void Update()
		{
			base.Update();
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnBack();
			}
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void Exit()
		{
			base.Exit();
			buttons.buyWorld02.onClick.RemoveListener(controller.OnBuyWorld02);
			buttons.buyWorld03.onClick.RemoveListener(controller.OnBuyWorld03);
			buttons.buyWorld04.onClick.RemoveListener(controller.OnBuyWorld04);
			buttons.buyPremium.onClick.RemoveListener(controller.OnBuyPremium);
			buttons.buttonBack.onClick.RemoveListener(controller.OnBack);
		}

		[System.Serializable]
		public class StoreButtons : Buttons
		{
			public Button buyWorld02;
			public Button buyWorld03;
			public Button buyWorld04;
			public Button buyPremium;
			public Button buttonBack;
		}
	}

	/// <summary>
	/// Purchase scene: Enter fades the main view out and the basket scene in; pressing the button
	/// hides the sections, and when all are hidden the animator's Open flag is set.
	/// </summary>
	[System.Serializable]
	public class PurchaseInteractionState : MenuState
	{
		public PurchaseInteractionButtons buttons;
		public Camera basketCamera;
		public GameObject scene;
		public GameObject mainScene;
		public Animator animator;
		public override void ConnectButtons()
		{
			buttons.button.onClick.AddListener(OnClickPurchase);
		}

		public override void Initialize()
		{
			base.Initialize();

			scene.SetActive(false);
		}

		/// <summary>
		/// Hash of the animator path that Update watches; recomputed on each Enter.
		/// </summary>
		int openHash;

		/// <summary>
		/// Latch cleared on Enter and set once the animator reaches the watched state.
		/// </summary>
		bool wasInState;

		public override void Enter()
		{
			openHash = Animator.StringToHash("Base Layer.");

			wasInState = false;

			base.Enter();
			Open();
		}

		void Open()
		{
			CameraFade.FadeCameraOut(Camera.main, Color.black, 0.0f, 1f, () =>
			{
				mainScene.SetActive(false);
				scene.SetActive(true);

				// Open is set back to false after NextThink's delay of 1.
				BBJuice.NextThink(1, () =>
				{
					animator.SetBool("Open", false);
				});

				CameraFade.FadeCameraIn(basketCamera, Color.black, .15f, 1f, () =>
				{
				});
			});
		}

		/// <summary>
		/// Reverse of Open: fade the basket view out, restore the main scene, fade the main camera
		/// in, then return to the main menu.
		/// </summary>
		public void Close()
		{
			CameraFade.FadeCameraOut(basketCamera, Color.black, 0.0f, 1f, () =>
			{
				scene.SetActive(false);
				mainScene.SetActive(true);

				CameraFade.FadeCameraIn(Camera.main, Color.black, .15f, 1f, () =>
				{
					controller.OnMainMenu();
				});
			});
		}

		public override void Exit()
		{
			base.Exit();
			buttons.button.onClick.RemoveListener(OnClickPurchase);
		}

		/// <summary>
		/// Two-phase check: first wait for the animator to enter the watched state, then go to the
		/// main menu on the first frame it has left it.
		/// </summary>
		public override void Update()
		{
			if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == openHash && wasInState == false)
			{
				wasInState = true;
			}

			if (wasInState)
			{
				if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash != openHash)
				{
					controller.OnMainMenu();
				}
			}
		}

		void OnClickPurchase()
		{
			menuSections.ForEach(m => m.Hide(CheckHidden));
		}

		/// <summary>
		/// Same all-hidden test as MenuState's, but it starts the open animation and sound instead
		/// of deactivating the menu.
		/// </summary>
		void CheckHidden()
		{
			if (menuSections.TrueForAll(p => p.hidden))
			{
				animator.SetBool("Open", true);
				SoundFactory.Prefetch("BasketOpen").Play();
			}
		}

		[System.Serializable]
		public class PurchaseInteractionButtons : Buttons
		{
			public Button button;
		}
	}


	/// <summary>
	/// Shows which world is locked; the back button returns to the main menu instead of popping.
	/// </summary>
	[System.Serializable]
	public class WorldLockedState : MenuState
	{
		public WorldLockButtons buttons;

		int world;

		/// <summary>
		/// Stores the world number and passes it on to the LockedWorld display.
		/// </summary>
		public void SetWorld(int world)
		{
			this.world = world;
			buttons.lockedWorld.SetWorld(world);
		}

		public override void ConnectButtons()
		{
			buttons.buttonBack.onClick.AddListener(controller.OnMainMenu);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void Exit()
		{
			base.Exit();
			buttons.buttonBack.onClick.RemoveListener(controller.OnMainMenu);
		}


		/// <summary>
		/// World numbers 2, 3 and 4 map to their purchases; any other value does nothing.
		/// </summary>
		void OnBuyWorld()
		{
			switch (world)
			{
				case 2:
				controller.OnBuyWorld02();
				break;

				case 3:
				controller.OnBuyWorld03();
				break;

				case 4:
				controller.OnBuyWorld04();
				break;
			}
		}

		[System.Serializable]
		public class WorldLockButtons : Buttons
		{
			public LockedWorld lockedWorld;
			public Button buttonBack;
		}
	}

	/// <summary>
	/// In-level HUD: moves, par, collectables, replay indicator and camera controls, with the
	/// camera eased towards the arena view in every Update.
	/// </summary>
	[System.Serializable]
	public class PlayState : MenuState
	{
		public override GameStateName Name
		{
			get
			{
				return GameStateName.Play;
			}
		}

		public PlayButtons buttons;

		public bool InTransition
		{
			get
			{
				return false;
			}
		}

		public bool PressAnyKey
		{
			get;
			set;
		}

		/// <summary>
		/// Showing enables the button and scales it to full size over 0.25 s; hiding shrinks it
		/// first and disables it only when the shrink ends.
		/// </summary>
		public void ShowCameraButton(bool show)
		{
			if (show)
			{
				buttons.resetCameraButton.enabled = show;
				BBJuice.ScaleTo(buttons.resetCameraButton.gameObject, Vector3.one, 0.25f, BBJuice.Options.Single("Show"));
			}
			else
			{
				BBJuice.ScaleTo(buttons.resetCameraButton.gameObject, Vector3.zero, 0.25f, BBJuice.Options.Single("Show"). CallbackEnd((obj) => 
				{
					buttons.resetCameraButton.enabled = show;
				}));
			}
		}

		/// <summary>
		/// Handler for the "ginjah" console command registered in Start; the tile is shown only
		/// while InPlay, and the text is returned to the console.
		/// </summary>
		public string ActivateGinjah()
		{
			if (GameController.InPlay)
			{
				buttons.ginjahTile.gameObject.SetActive(true);
			}

			return "Showing Ginjah Tile";
		}
			
		public override void Initialize()
		{
			base.Initialize();
			buttons.ginjahTile.gameObject.SetActive(false);
		}

		/// <summary>
		/// Par and crown are filled here, replacing the "-" set in Enter; InputForceUnlock zeroes
		/// the lock count so play starts with input open whatever locks were still held.
		/// </summary>
		public override void ConnectButtons()
		{
			buttons.buttonUndo.onClick.AddListener(controller.OnUndo);
			buttons.buttonUndoFree.onClick.AddListener(controller.OnUndo);
			buttons.buttonMenu.onClick.AddListener(controller.OnPauseMenu);
			buttons.resetButton.onClick.AddListener(controller.OnReset);
			buttons.resetCameraButton.onClick.AddListener(controller.OnCamera);

			buttons.flowers.ForEach(b => b.onClicked.AddListener(NudgeFlowers));
			buttons.berry.onClicked.AddListener(NudgeBerries);

			// The crown and its ocdPar target are shown only after every level is complete.
			if (ProfileController<Profiles, Profile>.CurrentProfile.AllLevelsComplete)
			{
				buttons.crownPar.text = Arena.Instance.CurrentLevelData.ocdPar.ToString();
				buttons.crown.SetActive(true);
			}
			else
			{
				buttons.crown.SetActive(false);
			}

			buttons.par.text = Arena.Instance.CurrentLevelData.par.ToString();
			GameController.InputForceUnlock();
		}

		/// <summary>
		/// Enter subscribes to help-tile and replay messages, which Exit removes again, and hides
		/// the replay marker until a replay starts.
		/// </summary>
		public override void Enter()
		{
			base.Enter();

			// Assigned only when different, so returning to play from an overlay leaves the
			// existing superstate in place.
			if(controller.superState != controller.stateGameInSession)
			{
				controller.superState = controller.stateGameInSession;
			}

			Wisp.instance.SetState(WispSignals.gameSignal);
			buttons.par.text = "-";

			Messenger.AddListener<MessageShowHelpTile>(HandleShowHelpTile);

			Messenger.AddListener(GameSignals.ReplayStart, ReplayStart);
			Messenger.AddListener(GameSignals.ReplayEnd, ReplayEnd);
			buttons.replay.gameObject.SetActive(false);
		}			

		public override void Exit()
		{
			base.Exit();
			buttons.buttonUndo.onClick.RemoveListener(controller.OnUndo);
			buttons.buttonUndoFree.onClick.RemoveListener(controller.OnUndo);
			buttons.buttonMenu.onClick.RemoveListener(controller.OnPauseMenu);
			buttons.resetButton.onClick.RemoveListener(controller.OnReset);
			buttons.resetCameraButton.onClick.RemoveListener(controller.OnCamera);

			buttons.flowers.ForEach(b => b.onClicked.RemoveListener(NudgeFlowers));
			buttons.berry.onClicked.RemoveListener(NudgeBerries);

			Messenger.RemoveListener<MessageShowHelpTile>(HandleShowHelpTile);
			Messenger.RemoveListener(GameSignals.ReplayStart, ReplayStart);
			Messenger.RemoveListener(GameSignals.ReplayEnd, ReplayEnd);
		}

		public override void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnPauseMenu();
			}

			//Juice to camera position
			controller.mainCamera.transform.position = Vector3.Lerp(controller.mainCamera.transform.position, arenaCameraPosition.position, cameraSpeed);
			controller.mainCamera.transform.rotation = Quaternion.Lerp(controller.mainCamera.transform.rotation, arenaCameraPosition.rotation, cameraSpeed);
		}

		public Transform arenaCameraPosition;
		public Transform arenaCameraTarget;
		/// <summary>
		/// Fraction of the remaining distance and angle covered per frame, so 0.1 closes 10% of the
		/// gap each frame and the easing speed depends on frame rate.
		/// </summary>
		public float cameraSpeed;

		public void SetMoves(int steps)
		{
			buttons.steps.text = steps.ToString();
		}

		public void SetPar(int par)
		{
		}

		public void SetLevel(string levelName)
		{
			buttons.levelName.text = levelName;
		}


		void ReplayStart(MessageSignal signal)
		{
			buttons.replay.gameObject.SetActive(true);
		}

		void ReplayEnd(MessageSignal signal)
		{
			buttons.replay.gameObject.SetActive(false);
		}

		/// <summary>
		/// Chance per ShowGinjahTile call, so 0.02 shows the tile about once in fifty calls.
		/// </summary>
		[UnityEngine.Range(0, 1)]
		public float ginjahTileChance = 0.02f;

		/// <summary>
		/// Saves the global Random state, seeds from the current millisecond (0 to 999) for one
		/// roll, then restores the state so other seeded random sequences are not shifted.
		/// </summary>
		public void ShowGinjahTile()
		{
			var state = Random.state;
			UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
			buttons.ginjahTile.gameObject.SetActive(Random.value < ginjahTileChance);
			Random.state = state;
		}

		#region Berry
		/// <summary>
		/// Pings collectables with the second flag set; NudgeFlowers sets the first.
		/// </summary>
		void NudgeBerries()
		{
			Arena.PingCollectables(false, true, false);
		}

		public void ShowBerry(bool show)
		{
			buttons.berry.gameObject.SetActive(show);
		}

		public void SetBerryCollected(bool collected)
		{
			buttons.berry.isCollected = collected;
		}

		public void SetBerryLost(bool lost)
		{
			buttons.berry.isLost = lost;
		}

		/// <summary>
		/// Stops every tween tagged "collect" on the berry and each flower graphic.
		/// </summary>
		public void StopCollectableAnimations()
		{
			BBJuice.StopAll(buttons.berry.baseGraphic.transform, "collect");
			buttons.flowers.ForEach(f => BBJuice.StopAll(f.baseGraphic.transform, "collect"));
		}

		/// <summary>
		/// The berry plays its fly-in only while it is not yet marked collected.
		/// </summary>
		public void ShowCollectBerryAnimation(Vector3 position)
		{
			if (buttons.berry.isCollected == false)
			{
				ShowCollectableAnimation(buttons.berry, position);
			}	
		}

		/// <summary>
		/// Flies a HUD collectable from the world point where it was picked up to its slot over 1.5
		/// s, then spawns a landing effect, plays a sound and shows its shadow.
		/// </summary>
		public void ShowCollectableAnimation(CollectableButton collectable, Vector3 position)
		{
			// Marked collected at the start, so a second pickup during the flight is not animated
			// again.
			collectable.isCollected = true;
			Transform tm = collectable.baseGraphic.transform;
			// World point to main-camera screen point, then back into the world through the camera
			// the canvas sits under, then into the graphic parent's local space; canvas needs a
			// Camera on itself or a parent.
			Vector3 origin = tm.parent.InverseTransformPoint(controller.canvas.GetComponentInParent<Camera>().ScreenToWorldPoint(controller.mainCamera.WorldToScreenPoint(position)));
			origin.z = 0;

			Vector3 destination = Vector3.zero;
			ParticleSystem psys = tm.GetComponentInChildren<ParticleSystem>();
			// EmissionModule is a handle onto the particle system, so toggling enabled on this
			// copy changes the system itself.
			ParticleSystem.EmissionModule emission = psys != null ? psys.emission : default(ParticleSystem.EmissionModule);

			if (psys != null)
			{
				// Emission is stopped and old particles cleared so the trail begins at the start
				// point instead of the slot's previous position.
				emission.enabled = false; 
				psys.Clear(true);
			}

			BBJuice.Juice(tm, (t) =>
			{
				tm.localPosition = Vector3.Lerp(origin, destination, t);
				if (t > 0 && psys != null && emission.enabled == false)
				{
					emission.enabled = true;
				}
				// Scale rises from 1.0 at t=0 to 1.5 at t=0.5 and falls back to 1.0 at t=1.
				tm.localScale = Vector3.one * (1.5F - Mathf.Abs(t - 0.5f));
			}, 1.5f, BBJuice.Options.Single("collect").TweenAnimationCurve("slowMiddle").CallbackEnd((obj) => 
			{
				// The landing effect is spawned 0.1 units along -z from the graphic.
				ObjectFactory.Prefetch("CollectableLand").Position(tm.position - Vector3.forward * 0.1F).Spawn();
				SoundFactory.Prefetch("sfxCollectGUI").Play();
				collectable.shadowVisible = true;
			}));
		}
		#endregion

		#region Flowers
		void NudgeFlowers()
		{
			Arena.PingCollectables(true, false, false);
		}

		/// <summary>
		/// Activates the first flowerCount slots, so 3 with 5 slots shows slots 0 to 2.
		/// </summary>
		public void ShowFlowers(int flowerCount)
		{
			for (int b = 0; b < buttons.flowers.Count; b++)
			{
				buttons.flowers[b].gameObject.SetActive(b < flowerCount);
			}
		}

		/// <summary>
		/// Returns the flag it was given, pinging flowers only when asked to show.
		/// </summary>
		public bool ShowMustCollectFlowers(bool show)
		{
			if (show)
			{
				Arena.PingCollectables(true, false, false);
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Marks the first flowerCount slots collected and clears the rest.
		/// </summary>
		public void SetFlowersCollected(int flowerCount)
		{
			for (int b = 0; b < buttons.flowers.Count; b++)
			{
				buttons.flowers[b].isCollected = b < flowerCount;
			}
		}

		/// <summary>
		/// Animates into the first uncollected slot, with variant 0 using sprite names ending in 1;
		/// if all slots are collected nothing happens.
		/// </summary>
		public void ShowCollectFlowerAnimation(Vector3 position, int variant)
		{
			CollectableButton button = buttons.flowers.Find(f => f.isCollected == false);
			if (button != null)
			{
				Image image = button.collectableGraphic.GetComponent<Image>();
				if (image != null)
				{
					image.sprite = SpriteFactory.Fetch(string.Format("ingame_collectable_flower_{0}", variant + 1));
				}

				image = button.shadowGraphic.GetComponent<Image>();
				if (image != null)
				{
					image.sprite = SpriteFactory.Fetch(string.Format("ingame_shaddow_collectable_flower_{0}", variant + 1));
				}

				ShowCollectableAnimation(button, position);
			}
		}
		#endregion

		/// <summary>
		/// True for 0.1 s after each ShowFlash call.
		/// </summary>
		public bool Flashing
		{
			get;
			set;
		}

		public void ShowFlash()
		{
			Flashing = true;
			BBJuice.NextThink(0.1f, () =>
			{
				Flashing = false;
			});
		}

		public void ResetGui()
		{

		}

		/// <summary>
		/// The tile is stored before the push so HelpTileState.Enter can frame it.
		/// </summary>
		void HandleShowHelpTile(MessageShowHelpTile message)
		{
			controller.stateHelpTile.help = message.tile;
			controller.PushState(controller.stateHelpTile);
		}

		[System.Serializable]
		public class PlayButtons : Buttons
		{
			public Button buttonUndo;
			public Button buttonUndoFree;
			public Button buttonMenu;
			public Button resetButton;
			public Button resetCameraButton;
			public Text levelName;
			public Text steps;
			public Text par;
			public GameObject crown;
			public Text crownPar;
			public GinjahTile ginjahTile;
			public CollectableButton berry;
			public List<CollectableButton> flowers;
			public RectTransform replay;
		}
	}

	/// <summary>
	/// Pushed over play: the camera flies to the help tile's view and fades its help in, and Exit
	/// flies back to the pose saved in Show.
	/// </summary>
	[System.Serializable]
	public class HelpTileState : GameControllerState
	{
		public int placeHolder;
		public HexHelp help
		{
			get;
			set;
		}

		/// <summary>
		/// Camera pose saved when the help view opens; Exit returns to it.
		/// </summary>
		Vector3 startPosition;
		Quaternion startRotation;

		public override void Enter()
		{
			Messenger.AddListener<MessageShowHelpTile>(HandleShowHelpTile);
			Show();
		}

		public override void Exit()
		{
			Messenger.RemoveListener<MessageShowHelpTile>(HandleShowHelpTile);
			Debug.Log("EXIT HELP");

			// The current pose is captured because the opening tween may still be mid-way when
			// Exit starts.
			Vector3 currentPosition = controller.mainCamera.transform.position;
			Quaternion currentRotation = controller.mainCamera.transform.rotation;

			BBJuice.Juice(controller.gameObject, (t) => 

			{
				controller.mainCamera.transform.position = Vector3.Lerp(currentPosition, startPosition, t);
				controller.mainCamera.transform.rotation = Quaternion.Lerp(currentRotation, startRotation, t);

				help.UpdateHelpVisibility(1f - t);

			}, 0.35f, BBJuice.Options.Single("helpTileFade"));
		}

		public override void Update()
		{
			base.Update();
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				controller.OnBack();
			}
		}

		/// <summary>
		/// Asking again for the tile already shown, or sending a null tile, closes this view.
		/// </summary>
		void HandleShowHelpTile(MessageShowHelpTile message)
		{
			if (help == message.tile || message.tile == null)
			{
				controller.OnBack();
			}
		}

		void Show()
		{
			startPosition = controller.mainCamera.transform.position;
			startRotation = controller.mainCamera.transform.rotation;

			controller.lookAtTarget.position = help.target.position;


			BBJuice.Juice(controller.gameObject, (t) =>
			{
				controller.mainCamera.transform.position = Vector3.Lerp(startPosition, help.cameraPosition.position, t);
				// The look direction is computed from the position already updated this frame, so
				// the camera keeps facing the target along the whole path.
				controller.mainCamera.transform.rotation = Quaternion.Lerp(startRotation, Quaternion.LookRotation(help.target.position - controller.mainCamera.transform.position), t);
				help.UpdateHelpVisibility(t);
			}, 0.45f, BBJuice.Options.Single("helpTileFade"));
		}
	}

	/// <summary>
	/// Level-complete screen: it scores stars, records progress and unlocks, zooms to the cottage
	/// under a sepia effect, then slides its sections in.
	/// </summary>
	[System.Serializable]
	public class DebriefState : MenuState
	{
		public DebriefButtons buttons;
		public UnitySampleAssets.ImageEffects.AdvancedSepiaTone sepia;
		public List<GameObject> stars;
		public GameObject rays;

		public override void ConnectButtons()
		{
			buttons.buttonRetry.onClick.AddListener(controller.OnRetry);
			buttons.buttonNext.onClick.AddListener(controller.OnNext);
		}

		public override void Initialize()
		{
			base.Initialize();
			sepia.enabled = false; 
			sepia.effect = 0.0f;
			rays.transform.localScale = Vector3.zero;
		}


		public override void Enter()
		{
			// The localized format strings receive the move count and par; the level number is
			// shown 1-based.
			buttons.moves.text = string.Format(GameLocalization.GetString("MOVES_FMT"), Arena.Instance.Moves);
			buttons.levelName.text = string.Format("{0} - {1}", Arena.Instance.CurrentLevel + 1, Arena.Instance.CurrentLevelData.levelName);
			SoundFactoryPrototype pro = SoundFactory.GetPrototype("sfxCollectStar");

			buttons.par.text = string.Format(GameLocalization.GetString("PAR_FMT"), Arena.Instance.CurrentLevelData.par);

			if (pro != null)
			{
				// The star sound's cycle is reset so every debrief starts the star sounds from the
				// same point.
				pro.ResetCycle();
			}

			for (int st = 0; st < stars.Count; st++)
			{
				stars[st].SetActive(false);
			}

			// The first star is always awarded; starCount is also the stagger slot for each
			// reveal, so a missed berry star makes the par star appear at slot 1 (1.3 s) instead
			// of slot 2.
			int starCount = 0;

			RevealStar(0, starCount);
			starCount++;

			// The crown needs all three stars, every level complete and moves at or under ocdPar;
			// it does not raise starCount, so 12 moves with par 14 and all berries gives 3, and a
			// crown only if ocdPar is 12 or more.
			bool isCrown = false;

			//Check if : 1. All Berries was gathered
			if (Arena.Instance.BerriesLevelCount == Arena.Instance.BerriesCollectedCount)
			{
				RevealStar(1, starCount);
				starCount++;
			}	
			//Check if : 2. Moves is equal to or less than par
			if (Arena.Instance.Moves <= Arena.Instance.CurrentLevelData.par)
			{
				RevealStar(2, starCount);
				starCount++;
			}	
			//Check if : 3. All equal to 1 to 3
			if (starCount == 3 && ProfileController<Profiles, Profile>.CurrentProfile.AllLevelsComplete
				&& Arena.Instance.Moves <= Arena.Instance.CurrentLevelData.ocdPar)
			{    
				RevealStar(3, starCount);
				buttons.par.text = string.Format(GameLocalization.GetString("PAR_FMT"), Arena.Instance.CurrentLevelData.ocdPar);
				buttons.crown.SetActive(true);
				isCrown = true;
			}

			//Track Reference Page.
			if (HexTile.helpTile != null)
			{
				// Records that this level's help sign has been seen whenever a help tile exists.
				ProfileController<Profiles, Profile>.CurrentProfile.seenHelpSigns.MetricSet(Arena.Instance.CurrentLevel.ToString(), 1);
			}

			//Update Unlock Queue - Unlock - then present
			ProfileController<Profiles, Profile>.CurrentProfile.UnlockLevel(Arena.Instance.CurrentLevel + 1);

			// Unlocks earned between the previous and current star totals are applied to the
			// profile here, and UnlockState later shows them one at a time from this shared queue.
			controller.unlockQueue = UnlockManager.NewUnlock(Arena.lastTotalStars, Arena.TotalStars);
			for (int u = 0; u < controller.unlockQueue.Count; u++)
			{
				if (controller.unlockQueue[u].unlockable == Unlockable.Theme)
				{
					ProfileController<Profiles, Profile>.CurrentProfile.UnlockTheme(controller.unlockQueue[u].index);
				}
				else if (controller.unlockQueue[u].unlockable == Unlockable.Sprite)
				{
					ProfileController<Profiles, Profile>.CurrentProfile.UnlockSprite(controller.unlockQueue[u].index);
				}
			}

			//Set Rating
			buttons.rating.transform.localScale = Vector3.zero;
			// The rating label appears after the last star: with 3 stars its delay is 1.9 s, just
			// after the third star's 1.6 s.
			BBJuice.ScaleTo(buttons.rating.gameObject, Vector3.one, 0.5f, BBJuice.Options.Delay(1f + 0.3f * starCount).TweenElasticOut());
			// starCount is at least 1 here, so one of the three labels is always chosen.
			switch (starCount)
			{
				case 1:
					buttons.rating.text = GameLocalization.GetString("WELL_DONE");
					break;

				case 2:
					buttons.rating.text = GameLocalization.GetString("EXCELLENT");
					break;

				case 3:
					buttons.rating.text = GameLocalization.GetString(isCrown ? "CROWNED" : "PERFECT");
					break;
			}



			// The camera zoom and sepia start before base.Enter begins sliding the sections in.
			Show();
			base.Enter();

			//JUICE RAYS
			BBJuice.ScaleTo(rays, Vector3.one, 0.2f);
		}

		/// <summary>
		/// Rays shrink and sepia fades back to 0 over 0.25 s; the effect is turned off only when
		/// that fade ends.
		/// </summary>
		public override void Exit()
		{
			base.Exit();

			BBJuice.ScaleTo(rays, Vector3.zero, 0.2f);
			buttons.buttonRetry.onClick.RemoveListener(controller.OnRetry);
			buttons.buttonNext.onClick.RemoveListener(controller.OnNext);

			float sepiaStart = sepia.effect;
			BBJuice.Juice(controller.gameObject, (t) =>
			{
				sepia.effect = Mathf.Lerp(sepiaStart, 0.0f, t);
			}, 0.25f, BBJuice.Options.Single("sepia").CallbackEnd((go) => 
			{
				sepia.enabled = false;
			}));
		}

		/// <summary>
		/// index chooses the star object and number its stagger slot; the reveal delay is 1 + 0.3 ×
		/// number seconds, and index 3, the crown, uses the crown sound.
		/// </summary>
		void RevealStar(int index, int number)
		{
			stars[index].SetActive(true);
			stars[index].transform.localScale = Vector3.zero;
				BBJuice.ScaleTo(stars[index], Vector3.one, 0.5f, BBJuice.Options.Delay(1f + 0.3f * number).TweenElasticOut().CallbackDelay((obj) => 
					{
						SoundFactory.Prefetch(index > 2 ? "sfxCollectCrown" : "sfxCollectStar").Play();
						ObjectFactory.Prefetch("StarReveal").Position((obj as GameObject).transform.position - Vector3.forward * 0.01F).Spawn();
					}).Single("Star"));	
		}

		void Show()
		{
			ZoomToCottage(true, 0.75f);
		}

		/// <summary>
		/// Flies the camera and look target to the cottage tile's end view, which needs
		/// HexTile.cottageTile set; with showSepia the effect is enabled and eased to 1 over the
		/// same time.
		/// </summary>
		public void ZoomToCottage(bool showSepia, float time)
		{

			Vector3 startPosition = controller.mainCamera.transform.position;
			Quaternion startRotation = controller.mainCamera.transform.rotation;
			Vector3 targetPosition = controller.lookAtTarget.position;

			BBJuice.Juice(controller.gameObject, (t) =>
			{
				controller.mainCamera.transform.position = Vector3.Lerp(startPosition, HexTile.cottageTile.endCamera.position, t);
				controller.mainCamera.transform.rotation = Quaternion.Lerp(startRotation, Quaternion.LookRotation(HexTile.cottageTile.endCameraTarget.position - controller.mainCamera.transform.position), t);
				controller.lookAtTarget.position = Vector3.Lerp(targetPosition, HexTile.cottageTile.endCameraTarget.position, t);
			}, time, BBJuice.Options.Single("lookAtCottage").TweenCubicOut());

			if (showSepia)
			{
				sepia.enabled = true;
				float sepiaStart = sepia.effect;
				BBJuice.Juice(controller.gameObject, (t) => 
				{
					sepia.effect = Mathf.Lerp(sepiaStart, 1.0f, t);
				}, time, BBJuice.Options.Single("sepia").TweenCubicOut());
			}
		}

		[System.Serializable]
		public class DebriefButtons : Buttons
		{
			public Button buttonRetry;
			public Button buttonNext;
			public Text rating;
			public Text par;
			public Text moves;
			public Text levelName;
			public GameObject crown;
			public CheckButton berry;
		}
	}

	/// <summary>
	/// Shows queued unlocks one at a time: Enter shows the first, each OnNext while items remain
	/// slides the panel out left and the next one in from the right, and an empty queue lets OnNext
	/// continue to the next level.
	/// </summary>
	[System.Serializable]
	public class UnlockState : MenuState
	{
		public UnlockButtons buttons;

		public UnitySampleAssets.ImageEffects.AdvancedSepiaTone sepia;

		public GameObject rays;

		public override void ConnectButtons()
		{
			buttons.buttonCustomize.onClick.AddListener(controller.OnCustomizeUnlock);
			buttons.buttonBack.onClick.AddListener(controller.OnNext);
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		public override void Enter()
		{
			base.Enter();

			// ShowUnlock removes the entry it displays, so a queue of 2 holds 1 after Enter and 0
			// after the first NextUnlock.
			ShowUnlock();

			sepia.enabled = true;
			BBJuice.ScaleTo(rays, Vector3.one, 0.15f, BBJuice.Options.TweenCircIn());
			float sepiaStart = sepia.effect;
			BBJuice.Juice(controller.gameObject, (t) =>
			{
				sepia.effect = Mathf.Lerp(sepiaStart, 1.0f, t);
			}, 0.75f, BBJuice.Options.Single("sepia").TweenCubicOut());

			SoundFactory.Prefetch("sfxUnlockScreen").Play();
		}

		public override void Exit()
		{
			base.Exit();

			buttons.buttonCustomize.onClick.RemoveListener(controller.OnCustomizeUnlock);
			buttons.buttonBack.onClick.RemoveListener(controller.OnNext);

			BBJuice.ScaleTo(rays, Vector3.zero, 0.25f, BBJuice.Options.TweenCircIn());
			float sepiaStart = sepia.effect;
			BBJuice.Juice(controller.gameObject, (t) =>
			{
				sepia.effect = Mathf.Lerp(sepiaStart, 0.0f, t);
			}, 0.25f, BBJuice.Options.Single("sepia").CallbackEnd((go) => 
			{
				sepia.enabled = false;
			}));
		}

		/// <summary>
		/// Slides the first section to anchor x = -1, past the parent's left edge, then presents
		/// the next unlock.
		/// </summary>
		public void NextUnlock()
		{
			Vector3 startX = menuSections[0].Position;
			Vector3 endX = menuSections[0].Position;
			endX.x = -1;

			BBJuice.ScaleTo(rays, Vector3.zero, 0.25f);
			BBJuice.Juice(controller.gameObject, (t) =>
			{
				menuSections[0].Position = Vector3.Lerp(startX, endX, t);
			}, 0.5f, BBJuice.Options.TweenCircOut().Single("nextUnlock").CallbackEnd((go) => 
			{
				PresentNextUnlock();
			}));
		}

		/// <summary>
		/// Starts the panel at x = 1 with the new text and slides it back to its shown point.
		/// </summary>
		void PresentNextUnlock()
		{
			ShowUnlock();

			Vector3 startX = menuSections[0].Position;
			Vector3 endX = menuSections[0].position;
			startX.x = 1;


			//JUICE RAYS

			BBJuice.ScaleTo(rays, Vector3.one, 0.25f);

			BBJuice.Juice(controller.gameObject, (t) =>
			{
				menuSections[0].Position = Vector3.Lerp(startX, endX, t);
			}, 0.5f, BBJuice.Options.TweenCircOut().Single("nextUnlock"));
		}

		/// <summary>
		/// Shows and removes the front entry; with an empty queue the previous text stays.
		/// </summary>
		void ShowUnlock()
		{
			if (controller.unlockQueue.Count > 0)
			{
				buttons.unlock.text = controller.unlockQueue[0].GetUnlockText();
				controller.unlockQueue.RemoveAt(0);
			}
		}

		[System.Serializable]
		public class UnlockButtons : Buttons
		{
			public Button buttonCustomize;
			public Button buttonBack;
			public Text unlock;
		}
	}

	/// <summary>
	/// End-of-game overlay: entering only starts listening, and the sections slide in on
	/// TapToContinue or Escape while the play camera keeps easing.
	/// </summary>
	[System.Serializable]
	public class GameEndState : MenuState
	{
		public override void Enter()
		{
			Messenger.AddListener(GameSignals.TapToContinue, HandleTapToContinue);
		}

		public override void ConnectButtons()
		{
		}

		void HandleTapToContinue(MessageSignal message)
		{
			base.Enter();
		}

		public override void Exit()
		{
			Messenger.RemoveListener(GameSignals.TapToContinue, HandleTapToContinue);
			base.Exit();
		}


		public override void Update()
		{
			// Play's Update keeps the camera easing towards the arena view and lets Escape reach
			// the pause menu.
			controller.statePlay.Update();

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				base.Enter();
			}
		}
	}

	/// <summary>
	/// Pause panel: the background fades to half-transparent black while the layout spacing opens
	/// from closedSize to openSize, and the orbit camera runs only while the buttons are connected.
	/// </summary>
	[System.Serializable]
	public class PauseState : MenuState
	{
		public PauseButtons buttons;

		public float openSize;
		public float closedSize;

		public override void Initialize()
		{
			base.Initialize();
			buttons.background.color = Color.clear;
			buttons.layout.spacing = closedSize;
		}

		public override void Enter()
		{
			GameController.InputLock();
			buttons.layout.spacing = closedSize;
			Wisp.instance.SetState(WispSignals.gameSignal);
			base.Enter();

			Color fromColor = buttons.background.color;
			// Color.black × 0.5 gives (0,0,0,0.5), black at half alpha.
			Color toColor = Color.black * 0.5f;
			float offset = buttons.layout.spacing;


			BBJuice.Juice(this, (t) =>
			{
				buttons.background.color = Color.Lerp(fromColor, toColor, t);
				buttons.layout.spacing = Mathf.Lerp(offset, openSize, t);
			}, MenuState.MenuTransitionTime);
		}

		public override void ConnectButtons()
		{
			buttons.menuButton.onClick.AddListener(controller.OnPlay);
			buttons.resetButton.onClick.AddListener(controller.OnReset);
			buttons.cameraButton.onClick.AddListener(controller.OnCamera);
			buttons.customizeButton.onClick.AddListener(controller.OnCustomize);
			buttons.optionsButton.onClick.AddListener(controller.OnOptions);
			buttons.cameraButton.onClick.AddListener(controller.OnCamera);
			buttons.stopButton.onClick.AddListener(controller.OnMainMenu);
			buttons.levelSelectButton.onClick.AddListener(controller.OnLevelSelect);

			controller.orbitCamera.enabled = true;
		}

		/// <summary>
		/// The orbit camera is stopped and the lock released before the panel closes back to
		/// closedSize with a clear background.
		/// </summary>
		public override void Exit()
		{
			controller.orbitCamera.enabled = false;
			GameController.InputUnlock();
			buttons.menuButton.onClick.RemoveListener(controller.OnPlay);
			buttons.resetButton.onClick.RemoveListener(controller.OnReset);
			buttons.cameraButton.onClick.RemoveListener(controller.OnCamera);
			buttons.customizeButton.onClick.RemoveListener(controller.OnCustomize);
			buttons.optionsButton.onClick.RemoveListener(controller.OnOptions);
			buttons.cameraButton.onClick.RemoveListener(controller.OnCamera);
			buttons.stopButton.onClick.RemoveListener(controller.OnMainMenu);
			buttons.levelSelectButton.onClick.RemoveListener(controller.OnLevelSelect);

			base.Exit();

			Color fromColor = buttons.background.color;
			Color toColor = Color.clear;
			float offset = buttons.layout.spacing;

			BBJuice.Juice(this, (t) =>
			{
				buttons.background.color = Color.Lerp(fromColor, toColor, t);
				buttons.layout.spacing = Mathf.Lerp(offset, closedSize, t);
			}, MenuState.MenuTransitionTime);
		}

		public override void Update()
		{
			controller.statePlay.Update();
		}

		[System.Serializable]
		public class PauseButtons
		{
			public Button menuButton;
			public Button resetButton;
			public Button cameraButton;
			public Button optionsButton;
			public Button customizeButton;
			public Button levelSelectButton;
			public Button stopButton;

			public VerticalLayoutGroup layout;
			public RawImage background;
		}
	}

	/// <summary>
	/// Yes/no dialog: Show pushes it and stores callbacks; each button pops the dialog first, then
	/// runs its callback, then clears all stored callbacks.
	/// </summary>
	[System.Serializable]
	public class ConfirmationState : MenuState
	{
		public ConfirmationButtons buttons;

		/// <summary>
		/// Callbacks for the most recent Show; cleared after any choice so a later dialog can't run
		/// them.
		/// </summary>
		System.Action accept, cancel;
		System.Action option3;
		System.Action update;

		public override void Enter()
		{
			base.Enter();
		}

		public override void ConnectButtons()
		{
			buttons.acceptButton.onClick.AddListener(Accept);
			buttons.cancelButton.onClick.AddListener(Cancel);
			buttons.option3Button.onClick.AddListener(Option3);
			GameController.InputLock();
		}

		public override void Exit()
		{
			base.Exit();
			buttons.acceptButton.onClick.RemoveListener(Accept);
			buttons.cancelButton.onClick.RemoveListener(Cancel);
			buttons.option3Button.onClick.RemoveListener(Option3);
			GameController.InputUnlock();
		}

		/// <summary>
		/// The optional update callback runs every frame while the dialog is open; Escape counts as
		/// cancel.
		/// </summary>
		public override void Update()
		{
			if (update != null)
			{
				update();
			}

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Cancel();
			}
		}

		/// <summary>
		/// Popping before the callback means a callback that pushes another state, such as
		/// ProgressClear showing a notice, is not itself popped.
		/// </summary>
		void Accept()
		{
			controller.OnBack();

			if (accept != null)
			{
				accept();
			}
			accept = null;
			cancel = null;
			option3 = null;
			update = null;
		}

		void Cancel()
		{
			controller.OnBack();

			if (cancel != null)
			{
				cancel();
			}
			accept = null;
			cancel = null;
			option3 = null;
			update = null;
		}

		void Option3()
		{
			controller.OnBack();

			if (option3 != null)
			{
				option3();
			}
			accept = null;
			cancel = null;
			option3 = null;
			update = null;
		}

		/// <summary>
		/// Two-button form: option three and its spacer are hidden, and every label and the message
		/// are localized ids.
		/// </summary>
		public void Show(string message, string accept, string cancel, System.Action acceptCallback, System.Action cancelCallback, System.Action updateCallback)
		{
			controller.OnConfirmation();

			buttons.acceptLabel.text = GameLocalization.GetString(accept);
			buttons.cancelLabel.text = GameLocalization.GetString(cancel);
			buttons.confirmationMessage.text = GameLocalization.GetString(message);

			this.accept = acceptCallback;
			this.cancel = cancelCallback;
			this.update = updateCallback;
			this.option3 = null;

			buttons.option3Button.gameObject.SetActive(false);
			buttons.option3Spacer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Three-button form; option three's label is used as given, not looked up in localization.
		/// </summary>
		public void Show(string message, string accept, string cancel, string option3, System.Action acceptCallback, System.Action cancelCallback, System.Action option3Callback, System.Action updateCallback)
		{
			controller.OnConfirmation();

			buttons.acceptLabel.text = GameLocalization.GetString(accept);
			buttons.cancelLabel.text = GameLocalization.GetString(cancel);
			buttons.option3Label.text = option3;
			buttons.confirmationMessage.text = GameLocalization.GetString(message);

			this.accept = acceptCallback;
			this.cancel = cancelCallback;
			this.update = updateCallback;
			this.option3 = option3Callback;

			buttons.option3Button.gameObject.SetActive(true);
			buttons.option3Spacer.gameObject.SetActive(true);
		}

		[System.Serializable]
		public class ConfirmationButtons : Buttons
		{
			public Text confirmationMessage;
			public Button acceptButton;
			public Button cancelButton;
			public Button option3Button;

			public Text acceptLabel;
			public Text cancelLabel;
			public Text option3Label;

			public GameObject option3Spacer;
		}
	}

	/// <summary>
	/// Out-of-lives dialog: it requests a reward video and shows a throbber until availability is
	/// reported, then plays the video, grants lives when it finishes and pops itself.
	/// </summary>
	[System.Serializable]
	public class WatchVideoState : MenuState
	{
		public WatchVideoButtons buttons;

		private bool _storeMute;
		private float _timeout;
		public float timeoutTime = 20F;

		public override void Enter()
		{
			base.Enter();
			buttons.throbber.SetActive(true);
			buttons.nonThrobber.SetActive(false);

			// Availability handlers are subscribed before the request, and Exit unsubscribes them.
			SpilGames.Unity.Spil.Instance.OnAdNotAvailable += OnAdNotAvailable;
			SpilGames.Unity.Spil.Instance.OnAdAvailable += OnAdAvailable;
			SpilGames.Unity.Spil.Instance.SendRequestRewardVideoEvent();

			_timeout = Time.time + timeoutTime;
		}

		public override void ConnectButtons()
		{
			buttons.watchVideoButton.onClick.AddListener(WatchVideo);
			buttons.cancelButton.onClick.AddListener(Cancel);
			buttons.premiumButton.onClick.AddListener(Premium);
			GameController.InputLock();
		}

		public override void Exit()
		{
			base.Exit();
			buttons.watchVideoButton.onClick.RemoveListener(WatchVideo);
			buttons.cancelButton.onClick.RemoveListener(Cancel);
			buttons.premiumButton.onClick.RemoveListener(Premium);

			SpilGames.Unity.Spil.Instance.OnAdNotAvailable -= OnAdNotAvailable;
			SpilGames.Unity.Spil.Instance.OnAdAvailable -= OnAdAvailable;

			GameController.InputUnlock();
		}

		void OnAdNotAvailable(SpilGames.Unity.Utils.enumAdType adType)
		{
			Debug.Log("Not available");
			EnterNoAdMode();
		}

		/// <summary>
		/// Hides the watch option and spacer and swaps the throbber for the normal content.
		/// </summary>
		private void EnterNoAdMode()
		{
			buttons.watchVideoButton.gameObject.SetActive(false);
			buttons.spacer.SetActive(false);
			buttons.throbber.SetActive(false);
			buttons.nonThrobber.SetActive(true);
		}

		void OnAdAvailable(SpilGames.Unity.Utils.enumAdType adType)
		{
			Debug.Log("Available");
			buttons.watchVideoButton.gameObject.SetActive(true);
			buttons.spacer.SetActive(true);
			buttons.throbber.SetActive(false);
			buttons.nonThrobber.SetActive(true);
		}

		public override void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Cancel();
			}
		}

		void WatchVideo()
		{
			// Removed first, so pressing again or opening the dialog again keeps one handler each.
			SpilGames.Unity.Spil.Instance.OnAdStarted -= AdOpened;
			SpilGames.Unity.Spil.Instance.OnAdFinished -= AdFinished;
			SpilGames.Unity.Spil.Instance.OnAdStarted += AdOpened;
			SpilGames.Unity.Spil.Instance.OnAdFinished += AdFinished;
			SpilGames.Unity.Spil.Instance.PlayVideo();
		}

		/// <summary>
		/// The current mute setting is saved before muting so AdFinished can restore it.
		/// </summary>
		void AdOpened()
		{
			_storeMute = SoundFactory.Mute;
			SoundFactory.Mute = true;
		}

		/// <summary>
		/// The reward amount goes to the RewardData handler: 1 restores with false, above 1 with
		/// true, and 0 changes nothing; then sound is restored and the dialog pops.
		/// </summary>
		void AdFinished(SpilGames.Unity.Utils.SpilAdFinishedResponse response)
		{
			controller.OnRewardFull(response.reward);
			SoundFactory.Mute = _storeMute;
			controller.OnBack();
		}

		/// <summary>
		/// Cancel goes straight to the main menu instead of popping back to play.
		/// </summary>
		void Cancel()
		{
			controller.OnMainMenu();
		}

		/// <summary>
		/// The dialog pops before the premium purchase starts.
		/// </summary>
		void Premium()
		{
			controller.OnBack();
			controller.OnBuyPremium();
		}

		[System.Serializable]
		public class WatchVideoButtons : Buttons
		{
			public Text watchVideoMessage;

			[FormerlySerializedAs("acceptButton")]
			public Button watchVideoButton;
			public Button cancelButton;
			public Button premiumButton;

			public GameObject spacer;
			public GameObject throbber;
			public GameObject nonThrobber;
		}
	}

	/// <summary>
	/// Starts a purchase restore and waits for IAPController.onRestoreComplete; on completion it
	/// pops itself and pushes a success or failure notice.
	/// </summary>
	[System.Serializable]
	public class RestoringPurchasesState : MenuState
	{
		private float _timeout;
		public float timeoutTime = 20F;

		public override void Enter()
		{
			base.Enter();
			IAPController.Instance.RestorePurchases();
			_timeout = Time.time + timeoutTime;

			IAPController.onRestoreComplete.AddListener(OnRestoreComplete);
		}

		public override void ConnectButtons()
		{
			GameController.InputLock();
		}

		public override void Exit()
		{
			base.Exit();
			GameController.InputUnlock();
			IAPController.onRestoreComplete.RemoveListener(OnRestoreComplete);
		}

		void OnRestoreComplete(bool success)
		{
			controller.OnBack();
			// The notice id becomes "RESTORE_SUCCESS" or "RESTORE_FAILURE", and its continue
			// callback pops the notice.
			controller.stateNotify.Show(string.Format("RESTORE_{0}", success ? "SUCCESS" : "FAILURE"), controller.OnBack);
		}

		public override void Update()
		{
			if (Time.time > _timeout)
			{
				Debug.Log("Timeout");
				// Setting MaxValue makes the timeout log print only once per Enter.
				_timeout = float.MaxValue;
			}
		}
	}

	/// <summary>
	/// Message overlay: Show pushes it with a localized message; a tap-up gesture pops it with a
	/// click sound, and Escape pops it and runs the continue callback once.
	/// </summary>
	[System.Serializable]
	public class NotifyState : MenuState
	{
		public NotifyButtons buttons;
		System.Action continueCallback;

		public override void Enter()
		{
			base.Enter();
		}

		public override void ConnectButtons()
		{
			controller.gesture.AddCallback(NotifyGesture);
		}

		public override void Exit()
		{
			base.Exit();
			controller.gesture.RemoveCallback(NotifyGesture);
		}

		/// <summary>
		/// Only the Up gesture is handled, and this path pops without calling continueCallback.
		/// </summary>
		public void NotifyGesture(BBGestureType gestureType, BBGesture.BBGestureTouch gesture)
		{
			switch (gestureType)
			{
				case BBGestureType.Up:
				controller.OnBack();
				SoundFactory.Prefetch("sfxButtonDown").Play();
				break;
			}
		}

		/// <summary>
		/// The callback is cleared after running so a later notice can't repeat it.
		/// </summary>
		void Continue()
		{
			controller.OnBack();

			if (continueCallback != null)
			{
				continueCallback();
			}
			continueCallback = null;
		}

		public void Show(string messageId, System.Action continueCallback)
		{
			controller.OnNotify();
			buttons.notifyMessage.text = GameLocalization.GetString(messageId);
			this.continueCallback = continueCallback;
		}

		public override void Update()
		{
			base.Update();

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Continue();
			}
		}

		[System.Serializable]
		public class NotifyButtons : Buttons
		{
			public Text notifyMessage;
		}
	}
	/// <summary>
	/// Set by the first GameController to Awake; a later instance does not replace it.
	/// </summary>
	private static GameController instance;
	public static GameController Instance
	{
		get
		{
			return instance;
		}
	}

	[SerializeField]
	private string _buildNumber = "### EDITOR BUILD ###";

	/// <summary>
	/// True only when the current state is a MenuState flagged isInGame; IsInGame applies the same
	/// test to any GameControllerState.
	/// </summary>
	public static bool InPlay
	{
		get
		{
			if (Instance.state is MenuState)
			{
				return (Instance.state as MenuState).isInGame;
			}
			return false;
		}
	}

	/// <summary>
	/// True while the superstate is the session state that PlayState.Enter assigns and OnGotoLevel
	/// and OnMainMenu clear.
	/// </summary>
	public static bool GameInSession
	{
		get
		{
			return instance.superState == instance.stateGameInSession;
		}
	}

	public static bool IsInGame
	{
		get
		{
			var s = instance.state as GameControllerState;
			return s != null ? s.isInGame : false;
		}
	}

	/// <summary>
	/// Logs the current state's type name each call, so a state must be set when this is read.
	/// </summary>
	public static bool IsInHelp
	{
		get
		{
			Debug.Log(instance.state.GetType().Name);
			return instance.state is HelpTileState;
		}
	}

	/// <summary>
	/// Count of outstanding input locks; messages are sent only when it goes from 0 to 1 or back to
	/// 0.
	/// </summary>
	static int inputLocks = 0;

	/// <summary>
	/// The message is a localization id; no continue callback is attached.
	/// </summary>
	public static void Notify(string message)
	{
		instance.stateNotify.Show(message, null);
	}

	public static void Query(string message, string accept, string cancel, System.Action acceptCallback, System.Action cancelCallback, System.Action updateCallback)
	{
		instance.stateConfirmation.Show(message, accept, cancel, acceptCallback, cancelCallback, updateCallback);
	}

	public static string BuildNumber
	{
		get
		{
			if (Instance == null)
			{
				return string.Empty;
			}

			return Instance._buildNumber;
		}
	}

	/// <summary>
	/// State instances configured in the inspector; Awake hands each GameControllerState this
	/// controller.
	/// </summary>
	public StartState stateStart;
	public GameInSessionState stateGameInSession;
	public MainMenuState stateMainMenu;
	public PlayState statePlay;

	[UnityEngine.SerializeField, UnityEngine.Serialization.FormerlySerializedAs("statePause"), UnityEngine.HideInInspector]
	PauseState _statePause;
	public GameEndState stateGameEnd;
	public DebriefState stateDebrief;
	public ConfirmationState stateConfirmation;
	public NotifyState stateNotify;
	public OptionsState stateOptions;
	public LanguageState stateLanguage;
	public CustomizeState stateCustomize;
	public LevelSelectState stateLevelSelect;
	public HelpTileState stateHelpTile;
	public UnlockState stateUnlock;
	public StoreState stateStore;
	public WorldLockedState stateWorldLocked;

	[UnityEngine.Serialization.FormerlySerializedAs("statePurchaseInteractionState")]
	public PurchaseInteractionState statePurchaseInteraction;
	public WatchVideoState stateWatchVideo;
    public RestoringPurchasesState stateRestoringPurchases;

		public BBGesture gesture;
	public Texture2D cursor;
	[InspectorNote("GameController")]
	public Camera mainCamera;
	public OrbitCamera orbitCamera;
	public Camera bubbleCamera;
	public Transform lookAtTarget;
	public Transform menuLookAtTarget;

	public Canvas canvas;

	public Graphic userTouchWidget;
	public ParticleSource userTouchParticleSource;
	public float userTouchDistance = 3F;

	public Color[] colors;

	private bool _adsAvailable = true;

	/// <summary>
	/// Filled by DebriefState.Enter, drained by UnlockState, and checked by OnNext to decide
	/// between unlock screens and the next level.
	/// </summary>
	[System.NonSerialized]
	public List<UnlockManager.Unlock> unlockQueue;

	public UnityEngine.UI.Text _debugText;

	/// <summary>
	/// Makes the debug label visible and appends the text as given, with no separator.
	/// </summary>
	public void AppendDebugText(string text)
	{
		_debugText.enabled = true;
		_debugText.text += text;
	}

	public static List<IAPController.ADITWProduct> _products;
	private static IAPController.ADITWProduct _anyPurchase;
	private static IAPController.ADITWProduct _premium;
	private static IAPController.ADITWProduct _world02;
	private static IAPController.ADITWProduct _world03;
	private static IAPController.ADITWProduct _world04;

	public static UnityEvent onCancelShowAd = new UnityEvent();

	/// <summary>
	/// Caches the product list and resolves each tracked item by enum; an item missing from the
	/// list stays null, so its Has flag reads false. The list must not be null.
	/// </summary>
	public static void UpdateIAP(List<IAPController.ADITWProduct> products)
    {
		_products = new List<IAPController.ADITWProduct>(products);

		var builder = new System.Text.StringBuilder();
		builder.Append("Products");
		foreach (var p in products)
		{
			builder.AppendFormat("\t{0} : {1}\n", p.item, p.hasReceipt);
		}
			
			Debug.Log(builder.ToString());

		// The first product with a receipt, whatever its item, backs HasAnyPurchase.
		_anyPurchase = products.Find(p => p.hasReceipt);
		_premium = products.Find(p => p.item == IAPItem.Premium);
		_world02 = products.Find(p => p.item == IAPItem.World02);
		_world03 = products.Find(p => p.item == IAPItem.World03);
		_world04 = products.Find(p => p.item == IAPItem.World04);

		ReportProduct(_premium);
		ReportProduct(_world02);
		ReportProduct(_world03);
		ReportProduct(_world04);
	}

    private static void ReportProduct(IAPController.ADITWProduct product) 
	{
		if (product != null && product.hasReceipt)
		{
			Debug.LogFormat("<color=yellow>User has</color> {0}", product.purchaseI18nId);
		}
	}

	public static bool HasPremium
	{
		get
		{
			return _premium != null && _premium.hasReceipt;
		}
	}

	public static bool HasWorld02
	{
		get
		{
			return _world02 != null && _world02.hasReceipt;
		}
	}

	public static bool HasWorld03
	{
		get
		{
			return _world03 != null && _world03.hasReceipt;
		}
	}

	public static bool HasWorld04
	{
		get
		{
			return _world04 != null && _world04.hasReceipt;
		}
	}

	public static bool HasAnyPurchase
	{
		get
		{
			return _anyPurchase != null && _anyPurchase.hasReceipt;
		}
	}

	/// <summary>
	/// Any purchase with a receipt means lives are never checked by OnShowOutOfLives.
	/// </summary>
	public static bool HasInfiniteLives
	{
		get
		{
			return HasAnyPurchase;
		}
	}

	/// <summary>
	/// Returns the number of purchased worlds, will return 3 if premium is active
	/// </summary>
	/// <value>The number purchased worlds.</value>
	public static int NumPurchasedWorlds
	{
		get
		{
			// Owning only World03 gives 1; owning premium gives 3 whatever else is owned.
			int count = 0;
			if (HasWorld02 || HasPremium)
				count++;

			if (HasWorld03 || HasPremium)
				count++;

			if (HasWorld04 || HasPremium)
				count++;

			return count;
		}
	}

	/// <summary>
	/// Index 0 is free, and 1 to 3 map to World02 to World04; premium answers true for every index,
	/// including ones outside 0 to 3.
	/// </summary>
	public static bool HasWorld(int index)
    {
		if(HasPremium)
        {
			return true;
        }

        switch (index)
        {
			case 0: return true;
			case 1: return HasWorld02;
			case 2: return HasWorld03;
			case 3: return HasWorld04;
			default: return false;
        }
    }

	public static bool IsPremium
	{
		get { return HasPremium; }
	}

	/// <summary>
	/// Premium or any single world purchase removes the reset confirmation in OnReset.
	/// </summary>
	public static bool IsAdFree
	{
		get { return HasPremium || HasWorld02 || HasWorld03 || HasWorld04; }
	}

	public static bool isWebPlayer
	{
		get
		{
			return UnityEngine.Application.isWebPlayer;
		}
	}

	public static bool isMobile
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Hashes the text's bytes in Encoding.Default and returns 32 lowercase hex characters, two per
	/// digest byte, so 0x0A becomes "0a".
	/// </summary>
	public static string MD5(string input)
	{
		// Use input string to calculate MD5 hash
		System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
		byte[] inputBytes = System.Text.Encoding.Default.GetBytes(input);
		byte[] hashBytes = md5.ComputeHash(inputBytes);

		// Convert the byte array to hexadecimal string
		string result = string.Empty;
		foreach (byte b in hashBytes)
		{
			result += string.Format("{0:x2}", b);
		}
		return result;
	}

	/// <summary>
	/// Input is lowercased before the fixed suffix is appended, so addresses differing only in case
	/// hash the same.
	/// </summary>
	public static string HashUserInfo(string info)
	{
		return MD5(info.ToLower() + " a little salt and a little pepper for a little game called a day in the woods");
	}

	/// <summary>
	/// Without a "demoEnd" scene in the build this is never demo; otherwise it is demo unless the
	/// stored email is non-empty and its hash equals the stored non-empty key.
	/// </summary>
	public static bool Demo
	{
		get
		{
			if (Application.CanStreamedLevelBeLoaded("demoEnd") == false)
			{
				//If the scene is not loaded in the build settings
				return false;
			}

			string hash = HashUserInfo(EmailAddress);
			return EmailAddress == string.Empty || hash != GameKey || GameKey == string.Empty || hash == string.Empty;
		}
	}

	/// <summary>
	/// Read from PlayerPrefs, empty when never stored, which makes Demo true.
	/// </summary>
	public static string EmailAddress
	{
		get
		{
			return PlayerPrefs.GetString("emailAddress", string.Empty);
		}
	}

	public static string GameKey
	{
		get
		{
			return PlayerPrefs.GetString("gameKey", string.Empty);
		}
	}

	public static bool FirstTimeRun
	{
		get
		{
			return ProfileController<Profiles, Profile>.CurrentProfile.firstTimeRun;
		}

		set
		{
			ProfileController<Profiles, Profile>.CurrentProfile.firstTimeRun = value;
		}
	}

	/// <summary>
	/// Shared menu music handle, created by the first MenuState.Enter and faded by every menu
	/// state.
	/// </summary>
	[System.NonSerialized]
	public SoundFactoryHandle menuMusic;

	int _helpVisible;
	public int HelpVisible
	{
		get
		{
			return _helpVisible;
		}
		// Every assignment logs a warning.
		set
		{
			_helpVisible = value;
			Debug.LogWarning("HelpVisible");
		}
	}

	public bool GuiVisible
	{
		// Assignments are only logged; the getter reports whether the canvas object is active.
		set
		{
			Debug.LogWarning("This should be deprecated and replaced with state/message driven events");
		}
		get
		{
			return canvas.gameObject.activeSelf;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// The debug label starts empty and hidden until AppendDebugText is called.
		_debugText.text = string.Empty;
		_debugText.enabled = false;
		
		if (Application.isMobilePlatform == false)
		{
			// Custom cursor with its hotspot 16 px across and 4 px down, only off mobile
			// platforms.
			Cursor.SetCursor(cursor, new Vector2(16, 4), CursorMode.Auto);
		}
		orbitCamera.enabled = false;
		if (instance == null)
		{
			instance = this;
		}

		// Falls back to the scene's main camera when none is assigned.
		if (mainCamera == null)
		{
			mainCamera = Camera.main;
		}

		// Subscribed before any state is set so the first state entry is broadcast too.
		onStateEnter += BroadcastState;

		// controller is assigned before Initialize so overrides can reach the controller.
		InitializeStates<GameControllerState>(s =>
		{
			s.controller = this;
			s.Initialize();
		});

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// The ad SDK's reward event binds to the RewardData overload of OnRewardFull, chosen by the
	/// event's delegate type.
	/// </summary>
	void OnEnable()
	{
		SpilGames.Unity.Spil.Instance.OnReward += OnRewardFull;
		IAPController.onPurchaseComplete.AddListener(OnPurchaseComplete);
		IAPController.onPurchaseFailed.AddListener(OnPurchaseFailed);
	}

	void OnDisable()
	{
		SpilGames.Unity.Spil.Instance.OnReward -= OnRewardFull;
		IAPController.onPurchaseComplete.RemoveListener(OnPurchaseComplete);
		IAPController.onPurchaseFailed.RemoveListener(OnPurchaseFailed);
	}

	/// <summary>
	/// Enters the first state, then applies the current season one frame later.
	/// </summary>
	IEnumerator Start()
	{
		DevConsole.RegisterCommand("ginjah", statePlay.ActivateGinjah, DevConsole.CommandFlags.Cheat);

		SetState(stateStart);
		yield return null;
		Arena.Instance.SetSeason((int)Arena.CurrentSeason);
	}

	/// <summary>
	/// MachineUpdate runs the current state's Update; Tab toggles the whole canvas.
	/// </summary>
	void Update()
	{
		MachineUpdate();
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			canvas.enabled = !canvas.enabled;
		}
	}
	/// <summary>
	/// States that aren't GameControllerStates, and null, are broadcast as None.
	/// </summary>
	void BroadcastState(BBState state)
	{
		var gsState = state as GameControllerState;
		if (gsState == null)
		{
			MessageGameState.Send(GameStateName.None);
		}
		else
		{
			MessageGameState.Send(gsState.Name);
		}
	}

	public void Debrief()
	{
		SetState(stateDebrief);
	}

	public void GameEnd()
	{
		SetState(stateGameEnd);
	}

	public void BlankState()
	{
		SetState(null);
	}

	/// <summary>
	/// After switching to play, the lives check may push the watch-video dialog over it.
	/// </summary>
	void OnPlay()
	{
		SetState(statePlay);
		OnShowOutOfLives();
	}

	/// <summary>
	/// During a session the main menu sits pushed over play, so Start pops back into the level;
	/// otherwise it loads the profile's last level.
	/// </summary>
	void OnStart()
	{
		if (GameInSession)
		{
			OnBack();
		}
		else
		{
			OnGotoLevel(ProfileController<Profiles, Profile>.CurrentProfile.lastLevel);
		}
	}

	void OnQuit()
	{
		stateConfirmation.Show("CONFIRM_QUIT", "YES", "NO", Quit, null, null);
	}

	/// <summary>
	/// Clearing the state first runs the current state's Exit before quitting.
	/// </summary>
	void Quit()
	{
		SetState(null);
		Application.Quit();
	}

	/// <summary>
	/// superState is cleared first so PlayState.Enter finds a different value and assigns the
	/// session state again.
	/// </summary>
	void OnGotoLevel(int level)
	{
		superState = null;
		Arena.Instance.CurrentLevel = level;
		OnPlay();

		Analytics.CustomEvent("Level", new Dictionary<string, object>
		{
			{"Start", Arena.Instance.CurrentLevel}
		});
	}

	public void ShowConfirmation(string message, string accept, string cancel, System.Action acceptCallback, System.Action cancelCallback, System.Action updateCallback)
	{
		stateConfirmation.Show(message, accept, cancel, acceptCallback, cancelCallback, updateCallback);
	}

	void OnTwitter()
	{

	}

	void OnFacebook()
	{

	}

	void OnCustomize()
	{
		PushState(stateCustomize);
	}

	/// <summary>
	/// Moves on with OnNext, then pushes customize on top of whatever state that leaves.
	/// </summary>
	void OnCustomizeUnlock()
	{
		OnNext();
		PushState(stateCustomize);
	}

	void OnOptions()
	{
		PushState(stateOptions);
	}

	void OnLanguage()
	{
		PushState(stateLanguage);
	}

	public void OnCameraReset()
	{
		statePlay.ShowCameraButton(false);
	}

	public void OnCameraChange()
	{
		statePlay.ShowCameraButton(true);
	}

	void OnVersion()
	{
		SceneManager.LoadScene("credits");
	}

	void OnHelp()
	{
	}

	public void OnLevelSelect()
	{
		PushState(stateLevelSelect);
	}

	/// <summary>
	/// Leaves the stack as main menu, then level select, then the notice about earlier levels,
	/// while the arena is cleared.
	/// </summary>
	public void OnLockedLevel()
	{
		SetState(stateMainMenu);
		PushState(stateLevelSelect);
		Arena.Instance.ClearArenaAsync();
		stateNotify.Show("PLAY_EARLIER_LEVELS", null);
	}

	/// <summary>
	/// Play is entered before LevelRetry runs, and the analytics event records the current level.
	/// </summary>
	void OnRetry()
	{
		OnPlay();
		Analytics.CustomEvent("Level", new Dictionary<string, object>
		{
			{"Restart", Arena.Instance.CurrentLevel}
		});
		Arena.Instance.LevelRetry();
	}

	/// <summary>
	/// With no pending unlocks it advances the level: NotEnoughStars pushes the world lock and
	/// other results play on; with unlocks queued the first call enters UnlockState and later calls
	/// show the next one.
	/// </summary>
	void OnNext()
	{
		if (unlockQueue == null || unlockQueue.Count == 0)
		{
			Arena.NextLevelResult result = Arena.Instance.LevelNext();
			if (result != Arena.NextLevelResult.GameOver)
			{
				if (result == Arena.NextLevelResult.NotEnoughStars)
				{
					OnShowWorldLock();
				}
				else
				{
					OnPlay();

					OnShowCrowningMessage();

					Analytics.CustomEvent("Level", new Dictionary<string, object>
					{
						{"Next", Arena.Instance.CurrentLevel}
					});
				}
			}
			else
			{
				// GameOver leaves the state machine with no state.
				SetState(null);
			}
		}
		else
		{
			if (state != stateUnlock)
			{
				SetState(stateUnlock);
			}
			else
			{
				stateUnlock.NextUnlock();
			}
		}
	}

	void OnUndo()
	{
		Arena.Instance.UndoLastMove();
	}

	/// <summary>
	/// Ad-free players reset at once; others confirm first.
	/// </summary>
	void OnReset()
	{
		if (IsAdFree)
		{
			DoReset();
		}
		else
		{
			ShowConfirmation("CONFIRM_RESET", "YES", "NO", DoReset, null, null);
		}
	}

	void DoReset() 
	{
		OnPlay();
		Analytics.CustomEvent("Level", new Dictionary<string, object>
		{
			{"Reset", Arena.Instance.CurrentLevel}
		});
		Arena.Instance.ResetLevel(0.0f);
	}

	/// <summary>
	/// Returns to play from the pause overlay before resetting the arena camera.
	/// </summary>
	void OnCamera()
	{
		OnPlay();
		Arena.Instance.ResetCamera();
	}

	/// <summary>
	/// Shown once: the profile flag is set when every level is complete, and the notice with its
	/// sound is then skipped.
	/// </summary>
	public void OnShowCrowningMessage()
	{
		if(ProfileController<Profiles, Profile>.CurrentProfile.AllLevelsComplete && ProfileController<Profiles, Profile>.CurrentProfile.seenCrowningMessage == false)
		{
			ProfileController<Profiles, Profile>.CurrentProfile.seenCrowningMessage = true;
			SoundFactory.Prefetch("sfxCollectCrown").Play();
			stateNotify.Show("START_CROWNING", null);   
		}
	}

	void OnGameMenu()
	{
		SetState(stateMainMenu);
	}

	/// <summary>
	/// The pause menu is the main menu pushed over play; GameInSession stays true, which is how
	/// OnStart knows to pop back.
	/// </summary>
	public void OnPauseMenu()
	{
		PushState(stateMainMenu);
	}

	/// <summary>
	/// Clearing superState ends the session, so GameInSession reads false afterwards.
	/// </summary>
	public void OnMainMenu()
	{
		superState = null;
		SetState(stateMainMenu);
		OnShowCrowningMessage();
	}

	/// <summary>
	/// Counts OnBack calls for the debug log only.
	/// </summary>
	int backCount;

	void OnBack()
	{
		if (debugState)
		{
			Debug.LogFormat("<color=orange>Back:</color> {0}", backCount);
		}
		PopState();
		backCount++;
	}

	void OnConfirmation()
	{
		PushState(stateConfirmation);
	}

	void OnNotify()
	{
		PushState(stateNotify);
	}

	void OnClearProgress()
	{
		stateConfirmation.Show("CONFIRM_CLEAR_PROFILE", "YES", "NO", ProgressClear, null, null);
	}

	public void OnClosePurchaseInteraction()
	{
		if (state is PurchaseInteractionState)
		{
			statePurchaseInteraction.Close();
		}
	}

	public void OnPurchaseInteraction()
	{
		PushState(statePurchaseInteraction);
	}

	public void OnStore()
	{
		PushState(stateStore);
	}

	public bool watchingAd
	{
		get;
		private set;
	}

	public bool showingOutOfLives
	{
		get;
		private set;
	}

    /// <summary>
    /// Opens the video dialog only without infinite lives and with a loaded profile that has zero
    /// or fewer lives left.
    /// </summary>
    public void OnShowOutOfLives()
	{
		if (HasInfiniteLives == false && ProfileController<Profiles, Profile>.HasCurrentProfile && ProfileController<Profiles, Profile>.CurrentProfile.GetPlayerLivesCount() <= 0)
		{
			Debug.Log("Out of lives");
			showingOutOfLives = true;

			PushState(stateWatchVideo);
		}
	}

	/// <summary>
	/// The locked world shown is the current level's world plus one.
	/// </summary>
	void OnShowWorldLock()
	{
		PushState(stateWorldLocked);
		stateWorldLocked.SetWorld(Arena.Instance.CurrentLevelData.world + 1);
	}

	void OnRestorePurchases() 
	{
		PushState(stateRestoringPurchases);
	}

	/// <summary>
	/// A null response or empty type restores with false and a non-empty type with true; both flags
	/// are cleared even without a profile.
	/// </summary>
	void OnRewardFull(PushNotificationRewardResponse rewardResponse)
	{
		if (ProfileController<Profiles, Profile>.HasCurrentProfile)
		{
			if (rewardResponse == null)
			{
				ProfileController<Profiles, Profile>.CurrentProfile.RestorePlayerLife(false);
			}
			else if (string.IsNullOrEmpty(rewardResponse.type))
			{
				ProfileController<Profiles, Profile>.CurrentProfile.RestorePlayerLife(false);
			}
			else if (string.IsNullOrEmpty(rewardResponse.type) == false)
			{
				ProfileController<Profiles, Profile>.CurrentProfile.RestorePlayerLife(true);
			}
		}

		watchingAd = false;
		showingOutOfLives = false;
	}

	/// <summary>
	/// Reward 1 or a null response restores with false, above 1 with true, and 0 or less changes no
	/// lives but still clears the flags.
	/// </summary>
	void OnRewardFull(SpilGames.Unity.Utils.RewardData rewardResponse)
	{
		if (ProfileController<Profiles, Profile>.HasCurrentProfile)
		{
			if (rewardResponse == null)
			{
				ProfileController<Profiles, Profile>.CurrentProfile.RestorePlayerLife(false);
			}
			else if (rewardResponse.reward == 1)
			{
				ProfileController<Profiles, Profile>.CurrentProfile.RestorePlayerLife(false);
			}
			else if (rewardResponse.reward > 1)
			{
				ProfileController<Profiles, Profile>.CurrentProfile.RestorePlayerLife(true);
			}
		}

		watchingAd = false;
		showingOutOfLives = false;
	}

	void OnRewardPartial()
	{
		if (ProfileController<Profiles, Profile>.HasCurrentProfile)
		{
			ProfileController<Profiles, Profile>.CurrentProfile.RestorePlayerLife(false);
		}

		watchingAd = false;
		showingOutOfLives = false;
	}

	/// <summary>
	/// Each purchase clears the ad flags immediately; success and failure both later return to the
	/// main menu through the IAP listeners.
	/// </summary>
	void OnBuyPremium()
	{
		IAPController.BuyPremium();
		watchingAd = false;
		showingOutOfLives = false;
	}

	void OnBuyWorld02()
	{
		IAPController.BuyWorld02();
		watchingAd = false;
		showingOutOfLives = false;
	}

	void OnBuyWorld03()
	{
		IAPController.BuyWorld03();
		watchingAd = false;
		showingOutOfLives = false;
	}

	void OnBuyWorld04()
	{
		IAPController.BuyWorld04();
		watchingAd = false;
		showingOutOfLives = false;
	}

	void OnPurchaseComplete(IAPController.ADITWProduct product)
	{
		OnMainMenu();
	}

	void OnPurchaseFailed(IAPController.ADITWProduct product)
	{
		OnMainMenu();
	}

	void OnAnalyticsOpt()
	{
		stateConfirmation.Show("ANALYTICS_OPT_IN", "ANALYTICS_ACCEPT", "ANALYTICS_DECLINE", AnalyticsOptIn, AnalyticsOptOut, null);
	}

	/// <summary>
	/// Opening and closing the console each adjust the shared input lock count by one.
	/// </summary>
	public void OnConsoleOpen(bool open)
	{
		if(open)
        {
			InputLock();
        }
		else
        {
			InputUnlock();
		}
	}

	public static bool InputLocked
	{
		get { return inputLocks > 0; }
	}

	/// <summary>
	/// With two nested locks only the first sends MessageInputLocked, and only the second matching
	/// unlock sends MessageInputUnlocked.
	/// </summary>
	public static void InputLock()
	{
		if (inputLocks == 0)
		{
			MessageInputLocked.Send();
		}
		++inputLocks;
	}

	/// <summary>
	/// Extra unlocks at zero are ignored, so the count never goes negative.
	/// </summary>
	public static void InputUnlock()
	{
		if (inputLocks > 0)
		{
			--inputLocks;
			if (inputLocks == 0)
			{
				MessageInputUnlocked.Send();
			}
		}
	}

	/// <summary>
	/// Sends the unlocked message only if a lock was held, then drops every lock at once.
	/// </summary>
	public static void InputForceUnlock()
	{
		if (inputLocks > 0)
		{
			MessageInputUnlocked.Send();
		}
		inputLocks = 0;
	}

	void AnalyticsOptIn()
	{
	}

	void AnalyticsOptOut()
	{
	}


	/// <summary>
	/// Runs as the confirmation's accept after the dialog has popped: it resets the profile in
	/// place, reapplies its theme, returns to level 0, restarts the level if one is running, and
	/// pushes a notice whose continue pops it.
	/// </summary>
	public void ProgressClear()
	{
		ProfileController<Profiles, Profile>.CurrentProfile.Initialize(ProfileController<Profiles, Profile>.CurrentProfile.index);
		MessageCustomizeSprite.Send();
		Arena.Instance.SetSeason(ProfileController<Profiles, Profile>.CurrentProfile.theme);
		Arena.Instance.CurrentLevel = 0;

		if (GameInSession)
		{
			Arena.Instance.ResetLevel(0.0f);
		}

		stateNotify.Show("PROGRESS_WAS_CLEARED", OnBack);
	}
}
