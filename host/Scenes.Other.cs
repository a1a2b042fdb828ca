// The host's part of the scene files of the other scenes of the build.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	// The credits on their own camera and canvas. On their own they go back to mainLevel and hold
	// the congratulations hidden; embedded in the end scene, that scene sets where they go.
	static global::Credits Credits(bool embedded)
	{
		Camera camera = Build.Add<Camera>("CreditsCamera", null);
		GameObject canvas = Build.Object("Canvas", camera.transform, typeof(Canvas), typeof(CanvasGroup));
		var roll = (RectTransform)Build.Object("creditRoll", canvas.transform, typeof(RectTransform)).transform;
		var credits = camera.gameObject.AddComponent<global::Credits>();
		credits.creditRoll = roll;
		credits.titleText = Build.Add<Text>("titleText", roll);
		credits.creditText = Build.Add<Text>("creditText", roll);
		credits.additionalText = Build.Add<Text>("additionalText", roll);
		credits.spacer = (RectTransform)Build.Object("spacer", roll, typeof(RectTransform)).transform;
		credits.backButton = Build.Object("backButton", canvas.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
		credits.group = canvas.GetComponent<CanvasGroup>();
		credits.creditGroups = new List<string> { "CREDITS_DESIGN", "CREDITS_PROGRAMMING" };
		credits.credits = new List<global::Credits.Credit>
		{
			new global::Credits.Credit { name = "Tobias", surname = "Wendt", group = 0 },
			new global::Credits.Credit { name = "Mira", surname = "Holloway", group = 0, additional = "CREDITS_ROLE_LEVELS" },
			new global::Credits.Credit { name = "Olek", surname = "Brandauer", group = 1 },
			new global::Credits.Credit { name = "Ines", surname = "Varga", group = 1 },
		};
		Build.Fill(credits, canvas.transform);
		if (!embedded)
		{
			credits.transitionLevel = "mainLevel";
			credits.congrats.gameObject.SetActive(false);
		}
		return credits;
	}

	// The end of the full game: the stinger cameras on granny, then the credits with their own
	// camera.
	static void EndGameCredits()
	{
		Camera stinger = Build.Add<Camera>("StingerCamera", null);
		stinger.tag = "MainCamera";
		global::Credits credits = Credits(true);
		var end = new GameObject("GameEnd").AddComponent<GameEnd>();
		end.granny = Build.Add<TextMesh>("granny", end.transform);
		end.granny.text = "Oh, there you are, dear!";
		end.stingerCamera = new List<Camera> { stinger };
		end.creditCamera = new List<Camera> { credits.GetComponent<Camera>() };
		end.credits = credits;
		var clip = new AnimationClip { length = 2f };
		clip.AddEvent(new AnimationEvent { time = 2f, functionName = "Bark" });
		end.gameObject.AddComponent<Animation>().clip = clip;
	}

	// The demo's end: figures hop across from the origins while the nag screen shows.
	static void DemoEnd()
	{
		Build.Add<Camera>("Camera", null).tag = "MainCamera";
		var end = Build.Add<global::DemoEnd>("DemoEnd", null);
		end.objectRegistry = Prefabs.registry;
		end.origins = new[] { new Vector3(-4, 0, -1), new Vector3(-4, 0, 1), new Vector3(-3, 0, 0) };
		end.fadeTex = new Texture2D(1, 1);
	}

	// The language picker: the flag and name of the language, an arrow either side.
	static void LanguagePicker()
	{
		Camera camera = Build.Add<Camera>("Camera", null);
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		var picker = new GameObject("LocalizationPicker").AddComponent<LocalizationPicker>();
		picker.localizationData = GameLocalization.Instance;
		picker.flag = Build.Rendered("flag", picker.transform);
		picker.languageLabel = Build.Add<TextMesh>("languageLabel", picker.transform);
		Build.Object("title", picker.transform, typeof(TextMesh), typeof(LocalizedTextMesh)).GetComponent<LocalizedTextMesh>().stringId = "LANGUAGE_TITLE";
		picker.left = Arrow("left", picker.transform, -3);
		picker.right = Arrow("right", picker.transform, 3);
		picker.level = "mainLevel";
	}

	static Collider Arrow(string name, Transform parent, float x)
	{
		MeshRenderer arrow = Build.Rendered(name, parent, typeof(BoxCollider));
		arrow.transform.position = new Vector3(x, 0, 0);
		return arrow.GetComponent<BoxCollider>();
	}

	// The notice a web player shows away from the site it is locked to.
	static void SiteLockNotice()
	{
		Build.Add<Camera>("Camera", null).tag = "MainCamera";
		var message = Build.Add<SiteLockMessage>("SiteLockMessage", null);
		message.productName = "This game";
	}
}
