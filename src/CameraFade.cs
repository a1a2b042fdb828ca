/*
 * Static helpers get or add the component on a camera and set it to Managed, so Start takes no
 * action, then block or tween the overlay colour. Otherwise awakeAction chooses a block in Awake
 * and a fade in Start, both using initColour. FadeIn and FadeOut lerp between a colour and its
 * transparent copy through BBJuice on unscaled time.
 */
using System;
using UnityEngine;

/// <summary>
/// Attached to a Camera; fades the screen by drawing a coloured quad with GL in OnPostRender.
/// </summary>
[ExecuteInEditMode]
public class CameraFade : MonoBehaviour {

	[SerializeField]
	private Color _fadeColour;
	private Color fadeColour { get { return _fadeColour; } set { _fadeColour = value; } }

	public CameraFadeAction awakeAction;

	public float initDelay;
	
	[InspectorNote("Action Settings", "These settings will be used when action is set to fade or block")]
	public Color initColour = Color.black;
	public float initDuration = 1;

	/// <summary>
	/// Shared by every instance and created on the first draw. HideAndDontSave keeps it out of the
	/// hierarchy and stops it being saved.
	/// </summary>
	private static Material fadeMaterial;

	private static void CreateFadeMaterial()
	{
		if (fadeMaterial == null)
		{
			fadeMaterial = new Material(Shader.Find("Hidden/SolidShader"))
			{
				hideFlags = HideFlags.HideAndDontSave
			};
		}
	}

	public static CameraFade GetFade(Component component)
	{
		CameraFade fade = component.gameObject.GetComponent<CameraFade>();
		if (fade == null) fade = component.gameObject.AddComponent<CameraFade>();
		return fade;
	}

	public static void BlockCamera(Camera camera, Color colour)
	{
		CameraFade fade = GetFade(camera);
		fade.awakeAction = CameraFadeAction.Managed;
		fade.Block(colour);
	}

	public static Coroutine FadeCameraOut(Camera camera, Color endColour, float delay, float duration, Action callback = null, BBJuice.JuiceFunction fadeJuice = null)
	{
		CameraFade fade = GetFade(camera);
		fade.awakeAction = CameraFadeAction.Managed;
		return fade.FadeOut(endColour, delay, duration, callback, fadeJuice);
	}

	public static Coroutine FadeCameraIn(Camera camera, Color startColour, float delay, float duration, Action callback = null, BBJuice.JuiceFunction fadeJuice = null)
	{
		CameraFade fade = GetFade(camera);
		fade.awakeAction = CameraFadeAction.Managed;
		return fade.FadeIn(startColour, delay, duration, callback, fadeJuice);
	}
	

	void Awake()
	{
		switch (awakeAction)
		{
			case CameraFadeAction.BlockOnAwake:
				Block(initColour); break;
			case CameraFadeAction.FadeInOnAwake:
				// Blocks first, so the screen starts covered until Start begins the fade from that
				// colour.
				Block(initColour); break;
			case CameraFadeAction.Managed:
				break; // nothing do do, manually managed
			default:
				// Every other action, FadeOutOnAwake and None included, starts transparent.
				_fadeColour.a = 0; break;
		}
	}

	void Start()
	{
		switch (awakeAction)
		{
			case CameraFadeAction.FadeInOnAwake:
				FadeIn(initColour, initDelay, initDuration, null); break;
			case CameraFadeAction.FadeOutOnAwake:
				FadeOut(initColour, initDelay, initDuration, null); break;
			case CameraFadeAction.Managed:
				break; // nothing do do, manually managed	
			case CameraFadeAction.None:
				break; // render transparent	
			default:
				_fadeColour.a = 0; break;
		}
	}

	void OnPostRender()
	{
		// A fully transparent colour draws nothing, so a finished fade-in costs no draw call.
		if (fadeColour.a > 0f)
		{
			CreateFadeMaterial();
			fadeMaterial.SetPass(0);
			GL.PushMatrix();
			// LoadOrtho maps 0..1 on x and y to the viewport, so the quad below covers the whole
			// camera view.
			GL.LoadOrtho();
			GL.Begin(GL.QUADS);
			GL.Color(fadeColour);
			GL.Vertex3(0, 0, 0);
			GL.Vertex3(1, 0, 0);
			GL.Vertex3(1, 1, 0);
			GL.Vertex3(0, 1, 0);
			GL.End();
			GL.PopMatrix();
		}
	}

	public void Block(Color colour)
	{
		fadeColour = colour;
	}

	public Coroutine FadeOut(Color endColour, float delay, float duration, Action callback, BBJuice.JuiceFunction fadeJuice = null)
	{
		// Example: FadeOut with opaque black runs from (0,0,0,0) to (0,0,0,1). FadeIn is the
		// mirror, going from the given colour down to alpha 0.
		Color startColour = endColour; startColour.a = 0;
		return Fade(startColour, endColour, delay, duration, callback, fadeJuice);
	}

	public Coroutine FadeIn(Color startColour, float delay, float duration, Action callback, BBJuice.JuiceFunction fadeJuice = null)
	{
		Color endColour = startColour; endColour.a = 0;
		return Fade(startColour, endColour, delay, duration, callback, fadeJuice);
	}

	private Coroutine Fade(Color startColour, Color endColour, float delay, float duration, Action callback, BBJuice.JuiceFunction fadeJuice = null)
	{
		// After the delay, the tween writes the lerped colour at each step. Unscaled time keeps
		// fades running while the time scale is zero, and the callback runs only if it is
		// non-null.
		return BBJuice.Juice(gameObject, t => fadeColour = Color.Lerp(startColour, endColour, t), duration, BBJuice.Options
			.CallbackEnd(go => { if (callback != null) callback(); })
			.Delay(delay)
			.Single("fade")
			.UnscaledTime()
			.ExtraJuice(fadeJuice)
		);
	}
}
