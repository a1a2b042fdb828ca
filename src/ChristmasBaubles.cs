using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class ChristmasBaubles : MonoBehaviour
{

	public BaubleSet[] baubles;
	public Flare ledFlare;
	public float phaseDuration = 0.5f;
	public float baubleSize = 0.05f;
	public float brightness = 1f;


	// No set is lit before the first phase of Lights, which lights set 0.
	private int currentSet = -1;
	private int baubleCount;

	[System.Serializable]
	public class BaubleSet {
		public string name;
		public Transform[] points;
		public Color color;
	}

	private void Awake()
	{
		baubleCount = 0;
		// The particle array size is fixed here, so points added after Awake are not counted.
		foreach (BaubleSet b in baubles) baubleCount += b.points.Length;

	}

	private void SetSeasonMessage(MessageSetSeason message)
	{
		// Lights is started with an IEnumerator, so it cannot be stopped by name; it is this
		// behaviour's only coroutine.
		StopAllCoroutines();
		StartLights();
	}

	private void Start() {
		StartLights();
	}

	private void StartLights()
	{
		if (Arena.CurrentSeason == Arena.Season.Christmas)
		{
			StartCoroutine(Lights());
		}
	}

	private IEnumerator Lights() {
		while (true) {
			// Each phase lights the next set; UpdateBaubles colours it.
			currentSet = (currentSet + 1)%baubles.Length;
			UpdateBaubles();
			yield return new WaitForSeconds(phaseDuration);
		}
	}

	private void Update() {
		// Rebuilt every frame so the lights follow moving points, in edit mode as well.
		UpdateBaubles();
	}

	private void UpdateBaubles() {
		Particle[] particles = new Particle[baubleCount];

		int index = 0;
		foreach (var b in baubles) {
			foreach (var t in b.points) {
				particles[index] = new Particle();
				particles[index].position = t.position;
				// The current set shines at brightness; the others are drawn at half brightness,
				// blended halfway toward black.
				particles[index].color = Color.Lerp (b.color, Color.black, currentSet >= 0 && b == baubles[currentSet] ? 1f - brightness : 0.5f);
				particles[index].energy = 1f;
				particles[index].size = baubleSize;
                index++;
            }
		}

		ParticleEmitter emitter = GetComponent<ParticleEmitter>();
		emitter.particles = particles;
	}
}
