/*
 * Renders the scene around this object into a cubemap on demand. OnRender borrows or adds a
 * Camera, renders six 90-degree views into one temporary render texture, copies each view into its
 * own Texture2D through CopyTexture, then flips each one vertically with FlipImage and writes it
 * into the cached Cubemap. The face textures and the cubemap are kept between calls and rebuilt
 * only when size changes.
 */
using UnityEngine;

// ReSharper disable InconsistentNaming
public enum AmbientProbeUpdateMethod
{
	None,
	PositionDelta,
	TimeDelta
}

public enum AmbientReceiverUpdateMode
{
	Off,
	Simple,
	Full
}

public enum AmbientProbeType
{
	SuperGlobal,
	Global,
	Local
}

[AddComponentMenu("Rendering/CubeMapRender")]
public class CubeMapRender : MonoBehaviour
{
	// -------------------------------------------------------------------------
	// Properties
	// -------------------------------------------------------------------------

	// How accurate is the cube map, high number results in a more detailed cube map (min is 0)
	public int size = 64;

	public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

	// Culling mask to be used
	public LayerMask cullingMask;

	// Background color of the capture camera
	public Color backgroundColor;

	private Texture2D top;
	private Texture2D bottom;
	private Texture2D left;
	private Texture2D right;
	private Texture2D front;
	private Texture2D back;
	private Camera _cam;
	public float blur;
	public Cubemap cube;

	// -------------------------------------------------------------------------
	// Methods
	// -------------------------------------------------------------------------

	private void OnEnable()
	{
	}

	public Cubemap OnRender()
	{
		// Returns null while the component is disabled, so callers must handle a missing cubemap.
		if (!enabled)
		{
			return null;
		}

		if (_cam == null)
		{
			if (GetComponent<Camera>() == null)
			{
				gameObject.AddComponent<Camera>();
			}
			_cam = GetComponent<Camera>();
		}

		// Disabling the camera stops Unity rendering it every frame; it draws only on the explicit
		// Render calls below.
		_cam.enabled = false;
		// Widens the view by half of 90/size degrees; with size 64 that is 90 + 0.703, about 90.70
		// degrees.
		_cam.fieldOfView = 90f + ((90f / size) * 0.5f);
		_cam.cullingMask = cullingMask;
		_cam.backgroundColor = backgroundColor;

		// All six views share this one texture, so each view must be copied out before the next
		// Render overwrites it.
		RenderTexture tempRT = RenderTexture.GetTemporary(size, size, 32, RenderTextureFormat.ARGB32);
		_cam.targetTexture = tempRT;
		// Saved so the camera's own rotation can be restored after the six captures.
		Quaternion rotation = _cam.transform.rotation;
		// capture
		_cam.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		_cam.Render();

		CopyTexture(tempRT, ref front);

		_cam.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		_cam.Render();

		CopyTexture(tempRT, ref back);

		_cam.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		_cam.Render();

		CopyTexture(tempRT, ref left);

		_cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		_cam.Render();

		CopyTexture(tempRT, ref right);

		_cam.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
		_cam.Render();

		CopyTexture(tempRT, ref top);

		_cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		_cam.Render();

		CopyTexture(tempRT, ref bottom);

		_cam.transform.rotation = rotation;
		_cam.targetTexture = null;
		RenderTexture.ReleaseTemporary(tempRT);

		// The cubemap is reused unless it is missing or its width no longer matches size; the true
		// argument gives it mipmaps.
		if (cube == null || cube.width != size)
		{
			cube = new Cubemap(size, TextureFormat.ARGB32, true);
		}

		// Yaw 90 is +X and yaw -90 is -X; pitch -90 looks up and fills +Y; the unrotated view
		// fills +Z.
		cube.SetPixels(FlipImage(right.GetPixels(), size), CubemapFace.PositiveX);
		cube.SetPixels(FlipImage(left.GetPixels(), size), CubemapFace.NegativeX);
		cube.SetPixels(FlipImage(top.GetPixels(), size), CubemapFace.PositiveY);
		cube.SetPixels(FlipImage(bottom.GetPixels(), size), CubemapFace.NegativeY);
		cube.SetPixels(FlipImage(front.GetPixels(), size), CubemapFace.PositiveZ);
		cube.SetPixels(FlipImage(back.GetPixels(), size), CubemapFace.NegativeZ);
		// Uploads all six faces at once, so it must come after every SetPixels call.
		cube.Apply();
		return cube;
	}

	// Flips the capture image
	private Color[] FlipImage(Color[] colors, int size)
	{
		Color[] flipped = new Color[colors.Length];

		for (int i = 0; i < size; i++)
		{
			for (int v = 0; v < size; v++)
			{
				// Row i moves to row size-1-i; with size 4, row 0 lands in row 3 and row 3 in row
				// 0. This assumes colors holds size*size entries.
				flipped[v + (size - (i + 1)) * size] = colors[v + (i * size)];
			}
		}
		return flipped;
	}

	// Converts RenderTexture to Texture2D
	private void CopyTexture(RenderTexture renderTexture, ref Texture2D texture)
	{
		// ReadPixels reads from the active render texture, so it must be set first.
		RenderTexture.active = renderTexture;
		if (texture == null || texture.width != size)
		{
			if (Application.isPlaying)
			{
				// Destroy is deferred and used only in play mode; outside play mode the old
				// texture is freed with DestroyImmediate.
				Destroy(texture);
			}
			else
			{
				DestroyImmediate(texture);
			}
			texture = new Texture2D(size, size);
		}
		texture.ReadPixels(new Rect(0, 0, size, size), 0, 0);
		texture.Apply();
		RenderTexture.active = null;
	}
}
