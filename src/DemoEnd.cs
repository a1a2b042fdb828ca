using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class DemoEnd : MonoBehaviour {

	public ObjectRegistry objectRegistry;
	public Vector3[] origins;
	public Texture2D fadeTex;

	/// <summary>
	/// Mirrors a point across the X axis; each hop lands at the mirrored copy of its starting
	/// origin.
	/// </summary>
	private static Vector3 flipX;
	private string nextTile = "Wolf";
	private static string[] tiles = new string[]{ "Bear", "Girl", "Rabbit", "Wolf", "WoodCutter" };
	private float fadeOpacity;

	void ShowNagScreen() {
		GameObject go = ObjectRegistry.Spawn("NagScreen");
		NagScreen ns = go.GetComponent<NagScreen>();
		ns.backgroundOpacity = 0;
	}

	/// <summary>
	/// Starts one hop, waits for the nag screen to close, then fades to black over 2 s before
	/// loading mainLevel.
	/// </summary>
	IEnumerator Start() {
		flipX = new Vector3(-1, 1, 1);
		StartAnimation ();

		ShowNagScreen();
		while (true) {
			if (NagScreen.Visible == true)
				yield return null;
			else break;
		}

		fadeOpacity = 0;
		while (true) {
			// Adding deltaTime/2 each frame reaches full opacity after about 2 seconds.
			fadeOpacity = Mathf.Clamp01(fadeOpacity + (Time.deltaTime/2));
			yield return null;
			if (fadeOpacity >= 1) break;
		}
		SceneManager.LoadScene("mainLevel");
	}

	void OnDrawGizmos() {
		flipX = new Vector3(-1, 1, 1);
		foreach (Vector3 i in origins) {
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(i, 0.2f);
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(Vector3.Scale(i, flipX), 0.2f);
		}
	}

	void OnGUI() {
		GUI.color = Color.black * fadeOpacity;
		// The texture is drawn 10 pixels past every edge so no border shows at the screen sides.
		GUI.DrawTexture(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), fadeTex);
	}

	void GoToBuyNow() {
		Application.OpenURL("http://store.example/a-day-in-the-woods/#buynow");
	}

	void StartAnimation() {
		// The first animation always uses "Wolf", and later tiles are chosen at random.
		string tile = nextTile;

		float min = 0;
		float max = 0;
		float min2 = 0;
		float max2 = 0;
		float height = 0;

		switch (tile) {
		case "Bear":
			height = 0.5f;
			min = 0.3f;
			max = 0.4f;
			min2 = 0.4f;
			max2 = 0.5f;
			break;
		case "Girl":
			height = 0.5f;
			min = 0.5f;
			max = 0.6f;
			min2 = 0.3f;
			max2 = 0.45f;
			break;
		case "Rabbit":
			height = 0.3f;
			min = 0;
			max = 1.4f;
			min2 = 0.3f;
			// For Rabbit min2 is larger than max2, so the hop time range runs backward.
			max2 = 0.2f;
			break;
		case "Wolf":
			height = 0.4f;
			min = 0.3f;
			max = 0.5f;
			min2 = 0.4f;
			max2 = 0.5f;
			break;
		case "WoodCutter":
			height = 0.5f;
			min = 0.1f;
			max = 0.2f;
			min2 = 0.4f;
			max2 = 0.65f;
			break;
		}

		GameObject tileObj = ObjectRegistry.Spawn(tile);
		Hop hop = tileObj.AddComponent<Hop>() as Hop;
		// origins must not be empty, or the index throws.
		tileObj.transform.position = origins[Random.Range(0, origins.Length)];
		hop.targetPosition = Vector3.Scale(tileObj.transform.position, flipX);
		hop.end = this;
		hop.hopDelayMax = max;
		hop.hopDelayMin = min;
		hop.hopTimeMax = max2;
		hop.hopTimeMin = min2;
		hop.hopHeight = height;

		nextTile = tiles[Random.Range(0, tiles.Length)];
	}
}
