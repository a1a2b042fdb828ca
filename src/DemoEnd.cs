/*
 * Plays the demo's closing scene: the tile named in nextTile is spawned at a random origin and
 * given a Hop toward that origin's mirror across the x axis. A nag screen is shown, and once it
 * closes the screen fades to black over two seconds before mainLevel loads. OnGUI draws the fade
 * every frame from fadeOpacity, and OnDrawGizmos marks each origin in white and its mirror in red.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class DemoEnd : MonoBehaviour {

	public ObjectRegistry objectRegistry;
	public Vector3[] origins;
	public Texture2D fadeTex;

	private static Vector3 flipX;
	/// <summary>
	/// First tile spawned; each StartAnimation call then picks the next one at random from tiles.
	/// </summary>
	private string nextTile = "Wolf";
	private static string[] tiles = new string[]{ "Bear", "Girl", "Rabbit", "Wolf", "WoodCutter" };
	private float fadeOpacity;

	void ShowNagScreen() {
		GameObject go = ObjectRegistry.Spawn("NagScreen");
		NagScreen ns = go.GetComponent<NagScreen>();
		ns.backgroundOpacity = 0;
	}

	IEnumerator Start() {
		flipX = new Vector3(-1, 1, 1);
		StartAnimation ();

		ShowNagScreen();
		// Waits frame by frame until the nag screen reports it is no longer visible.
		while (true) {
			if (NagScreen.Visible == true)
				yield return null;
			else break;
		}

		fadeOpacity = 0;
		while (true) {
			// Adds half of each frame's time, so opacity reaches 1 after about two seconds.
			fadeOpacity = Mathf.Clamp01(fadeOpacity + (Time.deltaTime/2));
			yield return null;
			if (fadeOpacity >= 1) break;
		}
		SceneManager.LoadScene("mainLevel");
	}

	void OnDrawGizmos() {
		flipX = new Vector3(-1, 1, 1);
		foreach (Vector3 origin in origins) {
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(origin, 0.2f);
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(Vector3.Scale(origin, flipX), 0.2f);
		}
	}

	void OnGUI() {
		// Multiplying black by fadeOpacity scales its alpha, so the texture is clear at 0 and
		// opaque at 1; the rectangle overhangs the screen by 10 pixels on each side.
		GUI.color = Color.black * fadeOpacity;
		GUI.DrawTexture(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), fadeTex);
	}

	void GoToBuyNow() {
		Application.OpenURL("http://store.example/a-day-in-the-woods/#buynow");
	}

	void StartAnimation() {
		string tile = nextTile;

		float delayMin = 0;
		float delayMax = 0;
		float timeMin = 0;
		float timeMax = 0;
		float height = 0;

		// A tile name not listed here leaves every hop value at zero.
		switch (tile) {
		case "Bear":
			height = 0.5f;
			delayMin = 0.3f;
			delayMax = 0.4f;
			timeMin = 0.4f;
			timeMax = 0.5f;
			break;
		case "Girl":
			height = 0.5f;
			delayMin = 0.5f;
			delayMax = 0.6f;
			timeMin = 0.3f;
			timeMax = 0.45f;
			break;
		case "Rabbit":
			height = 0.3f;
			delayMin = 0;
			delayMax = 1.4f;
			timeMin = 0.3f;
			// For Rabbit timeMin is larger than timeMax, so the hop time range runs backward.
			timeMax = 0.2f;
			break;
		case "Wolf":
			height = 0.4f;
			delayMin = 0.3f;
			delayMax = 0.5f;
			timeMin = 0.4f;
			timeMax = 0.5f;
			break;
		case "WoodCutter":
			height = 0.5f;
			delayMin = 0.1f;
			delayMax = 0.2f;
			timeMin = 0.4f;
			timeMax = 0.65f;
			break;
		}

		GameObject tileObj = ObjectRegistry.Spawn(tile);
		Hop hop = tileObj.AddComponent<Hop>();
		tileObj.transform.position = origins[Random.Range(0, origins.Length)];
		// The target mirrors the start across x: an origin at (2, 0, 1) hops to (-2, 0, 1).
		hop.targetPosition = Vector3.Scale(tileObj.transform.position, flipX);
		hop.end = this;
		hop.hopDelayMax = delayMax;
		hop.hopDelayMin = delayMin;
		hop.hopTimeMax = timeMax;
		hop.hopTimeMin = timeMin;
		hop.hopHeight = height;

		nextTile = tiles[Random.Range(0, tiles.Length)];
	}
}
