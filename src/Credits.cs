/*
 * Builds and plays a scrolling credits screen. Start sorts the credit list, starts the music or
 * builds a silent handle, and fades the camera in. It then clones the template texts into a roll
 * grouped by creditGroups, waits out a congratulations pause and scrolls the roll. When the scroll
 * ends, Thanks shows a message and calls GotoCreditsEnd, which the back button and Escape also
 * reach; the stored coroutine keeps two endings from running at once. EndCredits fades camera,
 * music and UI out, resets the time scale, fires onCreditsEnd and loads transitionLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class Credits : MonoBehaviour {

	[Serializable]
	public class Credit {
		public string surname;
		public string name;
		/// <summary>
		/// Index into creditGroups; a credit whose group number has no entry there is never placed
		/// on the roll.
		/// </summary>
		[CreditGroup]
		public int group;
		public string additional;

		/// <summary>
		/// Given name first, then surname: name "X" with surname "Y" gives "X Y", the form the roll
		/// shows.
		/// </summary>
		public string FullName { get { return name + " " + surname; } }
		public string FullNameInv { get { return surname + " " + name; } }
	}

	[InspectorNote("Credits")] public List<Credit> credits;
	public List<string> creditGroups;
	public RectTransform creditRoll;
	public Text titleText;
	public Text creditText;
	public Text additionalText;
	public RectTransform spacer;
	public float delayCreditRoll = 1.0f;

	[InspectorNote("Thanks")] public Text thanks;
	public string thanksMessageId = "CREDITS_THANKS";
	/// <summary>
	/// Looked up on every read, so it follows the current language.
	/// </summary>
	[HideInInspector] public string thanksMessage { get { return GameLocalization.GetString(thanksMessageId); } }
	public string transitionLevel;
	public GameLocalization localization;

	[InspectorNote("Congrats")] public float congratulationsTimeout = 10.0f;
	public Text congrats;
	public string congratsMessageId = "CONGRATS_TEXT";
	[HideInInspector] public string congratsMessage { get { return GameLocalization.GetString(congratsMessageId); } }

	[InspectorNote("References")] public GameObject transitionReceiver;
	public string transitionMessage;
	public Animator defocusAnimator;
	public Button backButton;
	/// <summary>
	/// Anchor the back button sits at while hidden; Start snaps it here and EndCredits tweens it
	/// back here.
	/// </summary>
	public Vector2 backHidden = new Vector2(-0.5f, 1f);
	public CanvasGroup group;
	/// <summary>
	/// Reset to false in Awake, so it has to be set after Awake and before Start for the track to
	/// play.
	/// </summary>
	public bool playMusic { get; set; }

	/// <summary>
	/// Holds the roll back; cleared by HideCongrats after the timeout or by a key press and release
	/// in Update.
	/// </summary>
	private bool showCongrats = true;
	/// <summary>
	/// Records that a key went down during the congratulations pause, so the pause ends on release
	/// rather than on press.
	/// </summary>
	private bool anyKeyUp = false;
	public Action onCreditsEnd;
	/// <summary>
	/// Set in Start in both branches, so the volume callbacks in the fades always have a handle to
	/// call.
	/// </summary>
	private SoundFactoryHandle musicHandle;

	void Awake() {
		playMusic = false;
		// Stays hidden until the roll finishes and Thanks fades it in.
		thanks.gameObject.SetActive(false);
		GameLocalization.GetString(thanks, thanksMessageId);
		GameLocalization.GetString(congrats, congratsMessageId);
		showCongrats = true;
		anyKeyUp = false;
	}

	/// <summary>
	/// Ends the congratulations pause after congratulationsTimeout seconds of scaled time, unless a
	/// key press has already ended it.
	/// </summary>
	IEnumerator HideCongrats() {
		yield return new WaitForSeconds(congratulationsTimeout);
		showCongrats = false;
	}

	IEnumerator Start() {
		var back = backButton.transform as RectTransform;
		// Snaps the back button to its hidden anchor so it can slide in later.
		back.anchorMax = back.anchorMin = backHidden;
		group.alpha = 1f;

		// Sorting first fixes the in-group order the population loop relies on: surname, then
		// name.
		Sort();

		if (playMusic) {
			musicHandle = SoundFactory.Prefetch("MusicTrack01").Play();
		} else {
			musicHandle = new SoundFactoryHandle(null, "DUMMY", string.Empty);
		}

		// Fades from black over one second while the same progress value is fed to the music
		// volume.
		yield return CameraFade.FadeCameraIn(GetComponent<Camera>(), Color.black, 0.1f, 1.0f, null, t => musicHandle.SetVolume(t));

		// Both delays are scheduled together, so the back button slides in at 2.75 s and the
		// defocus trigger fires at 5.75 s.
		BBJuice.NextThink(5.75f, () => defocusAnimator.SetTrigger("Defocus"));

		// The click listener is added only when the button slides in, so earlier clicks don't end
		// the credits; EndCredits removes it again.
		BBJuice.NextThink(2.75f, () => {
			var tm = backButton.transform as RectTransform;
			backButton.onClick.AddListener(HandleBackClicked);
			var startBack = tm.anchorMax;
			BBJuice.Juice(tm, t => tm.anchorMax = tm.anchorMin = Vector2.Lerp(startBack, Vector2.up, t), 0.5f, BBJuice.Options.TweenCubicOut().Single("Back"));
		});

		// populate credits
		List<Credit> credits = null;
		// One pass per entry in creditGroups; j is the group number matched against Credit.group.
		for (int j = 0; j < creditGroups.Count; j++) {

			// FindAll keeps list order, so the names in a group come out sorted by surname, then
			// name.
			credits = this.credits.FindAll(c => c.group == j);

			// spacer
			if (j > 0) {
				var spacerRect = Instantiate(spacer);
				spacerRect.SetParent(spacer.parent);
				spacerRect.localPosition = spacer.localPosition;
				spacerRect.localRotation = spacer.localRotation;
				spacerRect.localScale = spacer.localScale;
			}

			// group title
			Text tokenTitle;
			// An empty group name adds no title, so its names follow the spacer directly.
			if (!string.IsNullOrEmpty(creditGroups[j])) {
				tokenTitle = Instantiate(titleText);
				tokenTitle.text = GameLocalization.GetString(creditGroups[j]);
				tokenTitle.transform.SetParent(creditText.transform.parent);
				tokenTitle.transform.localPosition = Vector3.zero;
				tokenTitle.transform.localRotation = Quaternion.identity;
				tokenTitle.transform.localScale = Vector3.one;
			}

			for (int i = 0; i < credits.Count; i++) {
				var token = Instantiate(creditText);
				token.text = credits[i].FullName;
				// Each clone is put under the template's parent with zero offset, identity
				// rotation and unit scale, so it doesn't inherit the template's local transform.
				token.transform.SetParent(creditText.transform.parent);
				token.transform.localPosition = Vector3.zero;
				token.transform.localRotation = Quaternion.identity;
				token.transform.localScale = Vector3.one;

				// The additional line is a localization key and is placed right after its name.
				if (!string.IsNullOrEmpty(credits[i].additional)) {
					token = Instantiate(additionalText);
					token.text = GameLocalization.GetString(credits[i].additional);
					token.transform.SetParent(creditText.transform.parent);
					token.transform.localPosition = Vector3.zero;
					token.transform.localRotation = Quaternion.identity;
					token.transform.localScale = Vector3.one;
				}
			}
		}
		// The templates are hidden only after cloning, since Instantiate copies their active state
		// to the clones.
		creditText.gameObject.SetActive(false);
		additionalText.gameObject.SetActive(false);
		titleText.gameObject.SetActive(false);
		spacer.gameObject.SetActive(false);

		// The roll waits here until the congratulations pause ends by timeout or key press.
		StartCoroutine(HideCongrats());
		while (showCongrats) yield return null;

		// At t = 0 the roll's top edge sits on the parent's bottom, hidden below. At t = 1 a point
		// 5% of its height below its bottom edge sits on the parent's top, so it has fully left
		// through the top.
		Vector2 top = new Vector2(0.5f, 1f);
		Vector2 bottom = new Vector2(0.5f, 0f);
		Vector2 pivotTop = new Vector2(0.5f, 1f);
		Vector2 pivotBottom = new Vector2(0.5f, -0.05f);
		// Scroll time is the music length minus 18 s, so a 200 s track scrolls for 182 s; with no
		// valid handle it takes 50 s. When it ends, Thanks starts.
		BBJuice.Juice(creditRoll, t => {
			creditRoll.pivot = bbMath.Lerp(pivotTop, pivotBottom, t);
			creditRoll.anchorMin = creditRoll.anchorMax = bbMath.Lerp(bottom, top, t);
		}, musicHandle.Valid() ? (musicHandle.LengthFromPitch - 18.0f) : (50.0f), BBJuice.Options.UseLocalSpace().CallbackEnd(go => StartCoroutine(Thanks())));
	}

	/// <summary>
	/// Fades the thanks text in over 1 s, holds it for 15 s and fades it out over 1 s, all in
	/// scaled time, then ends the credits.
	/// </summary>
	IEnumerator Thanks() {
		thanks.gameObject.SetActive(true);
		Color hidden = thanks.color = new Color(1f, 1f, 1f, 0f);
		yield return BBJuice.Juice(gameObject, t => thanks.color = bbMath.Lerp(hidden, Color.white, t), 1.0f);
		yield return new WaitForSeconds(15.0f);
		yield return BBJuice.Juice(gameObject, t => thanks.color = bbMath.Lerp(Color.white, hidden, t), 1.0f);
		thanks.gameObject.SetActive(false);

		if (musicHandle == null) {
			musicHandle = new SoundFactoryHandle(null, "DUMMY", string.Empty);
		}

		GotoCreditsEnd();
	}

	private void HandleBackClicked() {
		GotoCreditsEnd();
	}
	/// <summary>
	/// _endCredits doubles as a running flag: a call from the button, Escape or Thanks while the
	/// ending runs returns null and starts nothing.
	/// </summary>
	private Coroutine GotoCreditsEnd() {
		if (_endCredits == null) {
			_endCredits = EndCredits();
			return StartCoroutine(_endCredits);
		} else {
			return null;
		}
	}

	private IEnumerator _endCredits = null;
	private IEnumerator EndCredits() {
		var back = backButton.transform as RectTransform;
		backButton.onClick.RemoveListener(HandleBackClicked);
		var startBack = back.anchorMax;
		BBJuice.Juice(back, t => back.anchorMax = back.anchorMin = Vector2.Lerp(startBack, backHidden, t), 0.5f, BBJuice.Options.TweenCubicIn().Single("Back"));

		// With no handle the music fade is null, and combining null with fadeUiOut yields just
		// fadeUiOut, so only the UI dims.
		BBJuice.JuiceFunction fadeMusicOut = musicHandle == null ? (BBJuice.JuiceFunction)null : t => musicHandle.SetVolume(1f - t);
		BBJuice.JuiceFunction fadeUiOut = t => group.alpha = 1f - t;
		
		yield return CameraFade.FadeCameraOut(GetComponent<Camera>(), Color.black, 0f, 1.0f, null, fadeMusicOut + fadeUiOut);

		// Undoes any fast-forward from Update so the next scene runs at normal speed.
		Time.timeScale = 1f;
		if (null != onCreditsEnd) {
			onCreditsEnd();
		}
		// When transitionLevel is empty, no scene is loaded and only onCreditsEnd reacts.
		if (transitionLevel != string.Empty) {
			SceneManager.LoadScene(transitionLevel);
		}
		// Clearing the field lets GotoCreditsEnd start the ending again.
		_endCredits = null;
	}

	void Update() {
		// Escape is checked first, so it ends the credits even during the congratulations pause.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GotoCreditsEnd();
		} else if (showCongrats == true && (Input.anyKey || anyKeyUp)) {
			if (!anyKeyUp) anyKeyUp = true;
			if (!Input.anyKey && anyKeyUp) {
				showCongrats = false;
				anyKeyUp = false;
			}
		/** fast forward credits **/
		} else if (Input.anyKey) {
			Time.timeScale = 10f;
		} else {
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Quick sorter for the Credits (List of Credit)
	/// </summary>
	[ContextMenu("Sort credits")]
	private void Sort() {
		credits.Sort((a, b) =>
		{
			// Orders by group first so each group stays together; string.Compare is
			// culture-sensitive.
			int result = a.group - b.group;
			if (result == 0) {
				result = string.Compare(a.surname, b.surname);
				if (result == 0) {
					result = string.Compare(a.name, b.name);
				}
			}
			return result;
		});
	}
}
