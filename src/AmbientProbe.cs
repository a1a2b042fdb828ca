/*
 * Keeps a static registry of enabled probes, each of which builds a small ambient cubemap. The map
 * is either copied from an assigned cubemap or rendered through mapRenderer, then optionally
 * shifted in HSV, averaged per face and box-blurred. Receivers call Test every physics step, and
 * Test attaches each receiver to the nearest qualifying probe or to a containing Local probe that
 * outranks it. A probe renders when it gains its first receiver. UpdateMap is the one refresh
 * path: it rebuilds the map, notifies receivers when the map object changed, and for a Global
 * probe publishes the map, its power and six face averages as shader globals.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmbientProbe : MonoBehaviour
{
	/// <summary>
	/// Probes join this list in the order they are enabled. GetGlobalMap and NearestGlobal scan it
	/// front to back, so earlier entries win ties.
	/// </summary>
	public static List<AmbientProbe> probes = new List<AmbientProbe>();
	/// <summary>
	/// Set by a Global probe on enable and on every refresh. GetGlobalMap returns it before
	/// scanning the list, and OnDisable clears it only when it is the probe being disabled.
	/// </summary>
	public static AmbientProbe superGlobalProbe;
	
	/// <summary>
	/// Hue is in degrees, from 0 up to 360, or -1 when the colour has no hue; s and v stay in 0..1
	/// for inputs in that range.
	/// </summary>
	class ColorHSV : Object
	{ 
		public float h;
		public float s;
		public float v;
		public float a;
		public ColorHSV(float h, float s, float v)
		{
			this.h = h;
			this.s = s;
			this.v = v;
			this.a = 1f;
		}	
		public ColorHSV(float h, float s, float v, float a)
		{
			this.h = h;
			this.s = s;
			this.v = v;
			this.a = a;
		}
		public ColorHSV(Color color)
		{
			Set (color);
		}
		public void Set(Color color)
		{
			// Example: (1, 0.5, 0) gives max 1, min 0 and delta 1, so v is 1 and s is 1. Red is
			// the max, so h = (0.5 - 0) / 1 = 0.5, which times 60 is 30 degrees.
			float min = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
			float max = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
			float delta = max - min;
			this.v = max;	
			// For black, saturation and hue are undefined, so h is -1; ToColor still works because
			// s is 0 and it takes the grey path.
			if(!Mathf.Approximately(max, 0f))
			{
				s = (delta / max);
			}
			else
			{
				s = 0f;
				h = -1f;
				return;
			}
			
			if(Mathf.Approximately(min, max))
			{
				v = max;
				s = 0f;
				h = -1f;
				return;
			}

			// Before scaling, red-max colours land in -1..1, green-max in 1..3 and blue-max in
			// 3..5; the negative part of the red range is wrapped by adding 360.
			if(color.r == max)
			{
				h = (color.g - color.b) / delta;
			}
			else if(color.g == max)
			{
				h = 2f + (color.b - color.r) / delta;
			}
			else
			{
				h = 4f + (color.r - color.g) / delta;
			}
						
			h *= 60f;
			if(h < 0f)
				h += 360f;
		}
		
		public Color ToColor()
		{
			// For greys the hue is ignored, so the -1 hue that Set stores never reaches the sector
			// maths.
			if(s == 0f)
			{
				return new Color(v, v, v, a);
			}
			
			// Repeat wraps a hue pushed past 360 or below 0 by hueShift. i picks one of six
			// 60-degree sectors and ff is the position inside it. Example: h 30 with s 1 and v 1
			// gives i 0, ff 0.5, p 0 and t 0.5, which yields (1, 0.5, 0).
			float hh = Mathf.Repeat(h, 360f) / 60f;
			int i = Mathf.FloorToInt(hh);
			float ff = hh - i;
			
			float p = v * (1f - s);
			float q = v * (1f - (s * ff));
			float t = v * (1f - (s * (1f - ff)));
			
			Color color = new Color(0f, 0f, 0f, a);
			
			switch(i)
			{
			case 0:
				color.r = v;
				color.g = t;
				color.b = p;
				break;
			case 1:
				color.r = q;
				color.g = v;
				color.b = p;
				break;
			case 2:
				color.r = p;
				color.g = v;
				color.b = t;
				break;
				
			case 3:
				color.r = p;
				color.g = q;
				color.b = v;
				break;
			case 4:
				color.r = t;
				color.g = p;
				color.b = v;
				break;
			// Covers i == 5, the 300 to 360 degree sector.
			default:
				color.r = v;
				color.g = p;
				color.b = q;
				break;
			}
			
			return color;
		}
		
		public override string ToString()
		{
			return string.Format("h: {0:0.00}, s: {1:0.00}, v: {2:0.00}, a: {3:0.00}", h, s, v, a);
		}
	}

	/// <summary>
	/// Used only when cubemap is null, and then it must be assigned.
	/// </summary>
	public CubeMapRender mapRenderer;
	public LayerMask cullingMask;
	/// <summary>
	/// When set, this cubemap is copied on each refresh instead of rendered, and mapSize follows
	/// its width.
	/// </summary>
	public Cubemap cubemap;
	public float hueShift;
	public AmbientProbeType type = AmbientProbeType.Global;
	/// <summary>
	/// Face edge in pixels. Idx and Blur assume each face array holds mapSize * mapSize colours.
	/// </summary>
	public int mapSize = 16;
	public Color backgroundColor = Color.black;
	/// <summary>
	/// Also passed to SmoothEdges.
	/// </summary>
	public int blurIterations = 4;
	public float saturationScale = 1f;
	public float valueScale = 1f;
	public float superGlobalPower = 0.1f;
	public static float globalPower = 1f;
	
	public Vector3 size = Vector3.zero;
	/// <summary>
	/// Among overlapping Local probes, Test picks the one with the strictly higher priority.
	/// </summary>
	public float priority = -1;
	
	[SerializeField]
	private float _ambientEffect = 1f;
	/// <summary>
	/// The setter pushes the value to the global shader float "Emission"; OnValidate reassigns it
	/// so edits in the inspector reach shaders.
	/// </summary>
	public float AmbientEffect 
	{
		get { return _ambientEffect; }
		set {
			_ambientEffect = value;
			Shader.SetGlobalFloat("Emission", _ambientEffect);
		}
	}
	
	/// <summary>
	/// Returns superGlobalProbe if set; otherwise the first enabled probe whose type converts to 1
	/// or less, or null if there is none.
	/// </summary>
	public static AmbientProbe GetGlobalMap()
	{
		if(superGlobalProbe != null)
			return superGlobalProbe;
			
		for(int i = 0; i < probes.Count; ++i)
		{
			if(!probes[i].enabled) continue;
			
			if((int)probes[i].type <= 1)
				return probes[i];
		}
				
		return null;
	}
	
	/// <summary>
	/// The GetGlobalMap result survives only if no enabled qualifying probe is in the list, because
	/// the first such probe beats the infinite starting distance. Comparison uses squared distance.
	/// </summary>
	public static AmbientProbe NearestGlobal(Vector3 argPos)
	{
		AmbientProbe probe = GetGlobalMap();
		float lastDist = float.PositiveInfinity;
		float dist;
		for(int i = 0; i < probes.Count; ++i)
		{
			if(!probes[i].enabled) continue;
			
			if((int)probes[i].type <= 1)
			{
				
				dist = (probes[i].transform.position - argPos).sqrMagnitude;
				if(dist < lastDist)
				{
					lastDist = dist;
					probe = probes[i];
				}
			}
		}
		
		return probe;
	}
	
	public static AmbientProbe Test(AmbientReceiver argDestination)
	{
		
		// The nearest qualifying probe is the fallback; a containing Local probe may replace it
		// below.
		AmbientProbe probe = NearestGlobal(argDestination.transform.position);
		Vector3 pos = argDestination.transform.position;
		// One Bounds is reused, with its centre and size reset for each Local probe.
		Bounds b = new Bounds(Vector3.zero, Vector3.one);
		
		if(argDestination.useLocal)
		{	
			for(int i = 0; i < probes.Count; ++i)
			{
				if(!probes[i].enabled) continue;
				
				if(probes[i].type == AmbientProbeType.Local)
				{
					b.size = probes[i].size;
					b.center = probes[i].transform.position;
					
					if(b.Contains(pos))
					{
						// A candidate wins if nothing is chosen yet, if its type value is strictly
						// higher, or if its type is at least as high and its priority strictly
						// higher. Example: overlapping Local probes with priorities 2 and 5
						// resolve to 5 in either list order.
						if(probe == null || ((int)probes[i].type >= (int)probe.type && probes[i].priority > probe.priority) || (int)probes[i].type > (int)probe.type)
						{
							probe = probes[i];
						}
					}
				}
			}
		}
		
		// AddReceiver returns at once when the receiver already has this probe, so repeated calls
		// each step do nothing more.
		if(probe != null)
			probe.AddReceiver(argDestination);
		
		return probe;
	}
	
	/// <summary>
	/// Row-major index into a single face array.
	/// </summary>
	int Idx(int x, int y)
	{
		return y * mapSize + x;
	}
	
	/// <summary>
	/// Owned by this probe and destroyed when replaced by a copy or a new allocation.
	/// </summary>
	public Cubemap _ambientCubemap;
	/// <summary>
	/// An 8x1 texture whose pixels 0 to 5 hold the face averages in the order +Z, -Z, +X, -X, +Y,
	/// -Y; pixels 6 and 7 are clear.
	/// </summary>
	public Texture2D _ambientCube;
	public Cubemap ambient { get { return _ambientCubemap; } }
	
	/// <summary>
	/// Position at the last render; PositionDelta measures against it.
	/// </summary>
	private Vector3 _lastPosition;
	public AmbientProbeUpdateMethod updateMethod;
	public RenderingPath renderingPath;
	/// <summary>
	/// A value of zero or less turns off refresh in Update. Otherwise it is a per-axis distance for
	/// PositionDelta or a number of seconds for TimeDelta.
	/// </summary>
	public float updateGrain;
	
	/// <summary>
	/// Stays null until the first receiver is added.
	/// </summary>
	private AmbientReceiver[] receivers;
	
	void OnEnable()
	{
		// A Global probe takes over superGlobalProbe and renders at once; other probes wait for a
		// receiver or for Update.
		if(type == AmbientProbeType.Global)
		{
			superGlobalProbe = this;
			UpdateMap();
		}
		
		if(probes == null) probes = new List<AmbientProbe>();
		probes.Add(this);
	}
	
	void OnDisable()
	{
		// A probe switched off, destroyed or on an inactive object leaves the list; OnEnable adds it
		// again.
		if(superGlobalProbe == this) 
			superGlobalProbe = null;
		
		if(probes != null)
			probes.RemoveAll(p => p == this || p == null );	
	}
	
	private float _timeDelta;
	void Update () 
	{
		// Published every frame, because UpdateMap zeroes it while rendering.
		if(type == AmbientProbeType.Global)
			Shader.SetGlobalFloat("_AAGlobalPower", superGlobalPower);
		
		if(updateGrain <= 0) return;
		
		switch(updateMethod)
		{
			case AmbientProbeUpdateMethod.PositionDelta:
				Vector3 pos = transform.position - _lastPosition;
				// Refreshes once any axis has moved at least updateGrain. Example: with
				// updateGrain 2, a move of (1.5, 0, 2.1) triggers a render.
				if(Mathf.Abs(pos.x) >= updateGrain || Mathf.Abs(pos.y) >= updateGrain || Mathf.Abs(pos.z) >= updateGrain)
				{
					UpdateMap();
				}
				break;
			case AmbientProbeUpdateMethod.TimeDelta:
				// Countdown that starts at zero, so the first frame refreshes; after that it
				// refreshes about every updateGrain seconds of frame time.
				if(_timeDelta <= 0)
				{
					UpdateMap();
					_timeDelta = updateGrain;
				}
				else
				{
					_timeDelta -= Time.deltaTime;
				}
				break;
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, 1);
		
		if(type == AmbientProbeType.Local)
		{
			Gizmos.DrawWireCube(transform.position, size);
		}
	}
	
	void AddReceiver(AmbientReceiver argDestination)
	{
		if(argDestination.source == this) return;
		
		// Detaching from the old probe first keeps the receiver in only one probe's array.
		if(argDestination.source != null)
		{
			argDestination.source.RemoveReceiver(argDestination);
		}
		
		receivers = bbArrayUtility<AmbientReceiver>.AppendedUniqueReference(receivers, argDestination);
		
		// The first receiver triggers a render so it starts with a fresh map.
		if(receivers.Length == 1)
			UpdateMap();
		
		// Assigned last: the receiver's setter reads this probe's maps, and it fades only when the
		// receiver already had a source.
		argDestination.source = this;
	}
	
	void RemoveReceiver(AmbientReceiver argDestination)
	{
		receivers = bbArrayUtility<AmbientReceiver>.RemovedReferences(receivers, argDestination);
	}
	
	public void UpdateMap()
	{
		// Used after processing to decide whether receivers need to hear about a different map
		// object.
		Cubemap previous = _ambientCubemap;
		if(cubemap != null)
		{
			if(_ambientCubemap != null)
				Object.Destroy(_ambientCubemap);
			
			// Processing then works on a copy rather than on the assigned asset.
			_ambientCubemap = Object.Instantiate(cubemap);
			mapSize = cubemap.width;
		}
		else
		{
			// The map is reallocated only when it is missing or mapSize has changed.
			if(_ambientCubemap == null || _ambientCubemap.width != mapSize)
			{
				if(_ambientCubemap != null)
					Object.Destroy(_ambientCubemap);
				_ambientCubemap = new Cubemap(mapSize, TextureFormat.ARGB32, false);
				_ambientCubemap.name = "Generated CubeMap";
			}

			// Both ambient powers are zero during the render and are restored afterwards.
			if(type == AmbientProbeType.Global)
				Shader.SetGlobalFloat("_AAGlobalPower", 0);
			
			Shader.SetGlobalFloat("_globalPower", 0);
			
			mapRenderer.cube = _ambientCubemap;
			mapRenderer.size = mapSize;
			mapRenderer.cullingMask = cullingMask;
			mapRenderer.backgroundColor = backgroundColor;
			mapRenderer.renderingPath = renderingPath;
			// The renderer's return value replaces the map reference.
			_ambientCubemap = mapRenderer.OnRender();
			
			Shader.SetGlobalFloat("_globalPower", globalPower);
				
			_lastPosition = transform.position;
		}
		
		ProcessCubeMap();
		
		// Receivers of a replaced map take the new one outright.
		if(_ambientCubemap != previous && receivers != null)
			foreach(AmbientReceiver receiver in receivers)
				if(receiver != null)
					receiver.gameObject.SendMessage("UpdateMap");
		
		if(type == AmbientProbeType.Global)
		{
			Shader.SetGlobalFloat("_AAGlobalPower", superGlobalPower);
			
			if(_ambientCubemap != null)
				Shader.SetGlobalTexture("_AAGlobalAmbient", _ambientCubemap);
			
			if(_ambientCube != null)
			{
				// The pixel order follows ProcessCubeMap's averages, so pixel 0 is the +Z face
				// published as back.
				Color[] c = _ambientCube.GetPixels();
				Shader.SetGlobalColor("_APGlobalBack", c[0]);
				Shader.SetGlobalColor("_APGlobalFront", c[1]);
				Shader.SetGlobalColor("_APGlobalLeft", c[2]);
				Shader.SetGlobalColor("_APGlobalRight", c[3]);
				Shader.SetGlobalColor("_APGlobalBottom", c[4]);
				Shader.SetGlobalColor("_APGlobalTop", c[5]);
			}
			
			superGlobalProbe = this;
		}
	}
	
	/// <summary>
	/// HSV changes run only when a setting differs from neutral. Face averages are taken after
	/// those changes but before blurring, and the blurred faces are written back in place.
	/// </summary>
	void ProcessCubeMap()
	{
		if(_ambientCubemap == null) { return; }
		int i;
		Color[] positiveZ = _ambientCubemap.GetPixels(CubemapFace.PositiveZ);
		Color[] negativeZ = _ambientCubemap.GetPixels(CubemapFace.NegativeZ);
		Color[] positiveX = _ambientCubemap.GetPixels(CubemapFace.PositiveX);
		Color[] negativeX = _ambientCubemap.GetPixels(CubemapFace.NegativeX);
		Color[] positiveY = _ambientCubemap.GetPixels(CubemapFace.PositiveY);
		Color[] negativeY = _ambientCubemap.GetPixels(CubemapFace.NegativeY);

		if(!Mathf.Approximately(hueShift, 0) || !Mathf.Approximately(saturationScale, 1) || !Mathf.Approximately(valueScale, 1))
		{
			positiveZ = Saturate(positiveZ);
			negativeZ = Saturate(negativeZ);
			positiveX = Saturate(positiveX);
			negativeX = Saturate(negativeX);
			positiveY = Saturate(positiveY);
			negativeY = Saturate(negativeY);
		}
		
		if(_ambientCube == null)
			_ambientCube = new Texture2D(8, 1, TextureFormat.RGB24, false);

		Color[] colors = new Color[8]{
			Average(positiveZ),
			Average(negativeZ),
			Average(positiveX),
			Average(negativeX),
			Average(positiveY),
			Average(negativeY),
			Color.clear,
			Color.clear,
		};

		_ambientCube.SetPixels(colors);
		_ambientCube.Apply();

		// Runs Max(2, blurIterations) times but blurs only while i < blurIterations, so the faces
		// are blurred blurIterations times and not at all when it is zero or less.
		for(i = 0; i < Mathf.Max(2, blurIterations); i++)
		{
			if(blurIterations > i)
			{
				positiveZ = Blur(positiveZ);
				negativeZ = Blur(negativeZ);
				positiveX = Blur(positiveX);
				negativeX = Blur(negativeX);
				positiveY = Blur(positiveY);
				negativeY = Blur(negativeY);
			}
		}

		_ambientCubemap.SetPixels(positiveZ, CubemapFace.PositiveZ);
		_ambientCubemap.SetPixels(negativeZ, CubemapFace.NegativeZ);
		_ambientCubemap.SetPixels(positiveX, CubemapFace.PositiveX);
		_ambientCubemap.SetPixels(negativeX, CubemapFace.NegativeX);
		_ambientCubemap.SetPixels(positiveY, CubemapFace.PositiveY);
		_ambientCubemap.SetPixels(negativeY, CubemapFace.NegativeY);
		
		_ambientCubemap.SmoothEdges(blurIterations);
		
		_ambientCubemap.Apply();
	}
	
	/// <summary>
	/// Moves each colour toward the other by argFactor; a factor of 0.5 leaves both at their
	/// midpoint.
	/// </summary>
	void BlendColors(ref Color argColor1, ref Color argColor2, float argFactor)
	{
		Color c1 = argColor1;
		Color c2 = argColor2;
		argColor1 = Color.Lerp(c1, c2, argFactor);
		argColor2 = Color.Lerp(c2, c1, argFactor);
	}
	
	/// <summary>
	/// Plain mean of every channel, alpha included.
	/// </summary>
	Color Average(Color[] argColor)
	{
		Color c = Color.black;
		for(int i = 0; i < argColor.Length; ++i)
		{
			c += argColor[i];
		}
		return c / (float)argColor.Length;
	}
	
	/// <summary>
	/// A 3x3 box blur that clamps at the edges, so a corner pixel counts itself four times among
	/// the nine samples. The result is also copied into argColor, so the input array ends up
	/// blurred too.
	/// </summary>
	Color[] Blur(Color[] argColor)
	{
		Color[] c = new Color[argColor.Length];
		int left, right, up, down;
		int max = mapSize - 1;
		float div = 9f;
		for(int y = 0; y < mapSize; y++)
		{
			up = y > 0 ? y - 1 : y;
			down = y < max ? y + 1 : y;
			for(int x = 0; x < mapSize; x++)
			{
				left = x > 0 ? x - 1 : x;
				right = x < max ? x + 1: x;
				
				c[Idx(x, y)]  = argColor[Idx(left,  up)];
				c[Idx(x, y)] += argColor[Idx(left,   y)];
				c[Idx(x, y)] += argColor[Idx(left,  down)];
				
				c[Idx(x, y)] += argColor[Idx(x,    up)];
				c[Idx(x, y)] += argColor[Idx(x,     y)];
				c[Idx(x, y)] += argColor[Idx(x,    down)];

				c[Idx(x, y)] += argColor[Idx(right, up)];
				c[Idx(x, y)] += argColor[Idx(right,  y)];
				c[Idx(x, y)] += argColor[Idx(right, down)];
				
				c[Idx(x, y)] /= div;
			}
		}
		
		for(int i = 0; i < argColor.Length; i++)
		{
			argColor[i] = c[i];
		}
		
		return c;
	}
	
	/// <summary>
	/// Works in place with a single reused ColorHSV; hueShift is in degrees, and scaled values are
	/// not clamped here.
	/// </summary>
	Color[] Saturate(Color[] argColor)
	{
		ColorHSV c = new ColorHSV(0, 0, 0, 1);
		
		for(int i = 0; i < argColor.Length; ++i)
		{
			c.Set(argColor[i]);
			
			c.h += hueShift;
			c.s *= saturationScale;
			c.v *= valueScale;
			
			argColor[i] = c.ToColor();
		}
		
		return argColor;
	}

	void OnValidate()
	{
		AmbientEffect = _ambientEffect;
	}
	
}
