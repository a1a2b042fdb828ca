/*
 * Shows a coloured trim and a matching shadow on two renderers, chosen by a HexTile.Trim value.
 * Setting trim picks a colour and a texture offset for each case. Setting color either applies it
 * at once or fades both materials over 0.2 seconds through BBJuice, then hides any renderer whose
 * alpha ends below 0.01. Materials are copied from the renderers on first use and destroyed
 * together with the object.
 */
using UnityEngine;

public class TileTrim : MonoBehaviour
{
	#region Variables, Get/Set

	[SerializeField]
	private bool _debug;

	[SerializeField]
	private Renderer _trimRenderer;
	[SerializeField]
	private Renderer _shadowRenderer;

	private Vector2 _uvOffset;

	[SerializeField]
	private Color _shadowColor;

	[SerializeField]
	private Color _color;

	private Material _trimMaterial;
	/// <summary>
	/// Renderer.material gives this renderer its own material instance, so recolouring it leaves
	/// other objects alone; OnDestroy frees these instances.
	/// </summary>
	private Material TrimMaterial {
		get {
			if (_trimMaterial == null)
			{
				_trimMaterial = _trimRenderer.material;
			}
			return _trimMaterial;
		}
	}
	
	private Material _shadowMaterial;
	private Material ShadowMaterial {
		get {
			if (_shadowMaterial == null)
			{
				_shadowMaterial = _shadowRenderer.material;
			}
			return _shadowMaterial;
		}
	}
	private Quaternion _rotation;
	public Quaternion rotation
	{
		get {
			return _rotation;
		}
		set {
			_rotation = value;
			transform.rotation = _rotation;
		}
	}

	public Color color
	{
		get
		{
			return _color;
		}
		set
		{
			// The fade starts from the colours the materials currently show, so a fade that is
			// replaced midway carries on from what is visible.
			Color lastColor = TrimMaterial.color;
			Color lastShadowColor = ShadowMaterial.color;

			_color = value;
			// The shadow stays near-black and only takes the alpha: a value with alpha 0.4 gives
			// (0.01, 0.01, 0.02, 0.4).
			_shadowColor = new Color(0.01f, 0.01f, 0.02f, value.a);
			// Renderers are switched on before any fade so a fade-in can be seen; they are
			// switched off only after the colour is applied or the fade ends.
			if (_color.a > 0.01f)
			{
				_trimRenderer.enabled = true;
			}
			if (_shadowColor.a > 0.01f)
			{
				_shadowRenderer.enabled = true;
			}
			if (!_animated)
			{
				// Stops the "Trim" fade so it cannot overwrite the colour applied immediately
				// here.
				BBJuice.StopAll(gameObject, "Trim");

				TrimMaterial.color = _color;
				ShadowMaterial.color = _shadowColor;

				TrimMaterial.mainTextureOffset = ShadowMaterial.mainTextureOffset = _uvOffset;

				if (_color.a < 0.01f)
				{
                    _trimRenderer.enabled = false;
				}
				if (_shadowColor.a < 0.01f)
				{
                    _shadowRenderer.enabled = false;
				}
			}
			else
			{
				BBJuice.Juice(gameObject, (t)=>
				{
					TrimMaterial.color = bbMath.Lerp(lastColor, _color, t);
					ShadowMaterial.color = bbMath.Lerp(lastShadowColor, _shadowColor, t);
				}, 0.2f, BBJuice.Options.CallbackEnd((o)=>
					{
						if(_debug){
							Debug.Log(_color);
							Debug.Log(_shadowColor);
						}
						TrimMaterial.mainTextureOffset = ShadowMaterial.mainTextureOffset = _uvOffset;

						if (_color.a < 0.01f)
						{
							_trimRenderer.enabled = false;
						}
						if (_shadowColor.a < 0.01f)
						{
							_shadowRenderer.enabled = false;
						}
					}).Single("Trim"));
			}
		}
	}

	[SerializeField]
	private float _alpha = 0.4f;

	[SerializeField]
	private bool _animated = true;

	private HexTile.Trim _trim;
	public HexTile.Trim trim
	{
		set {
			if (_trim == value) 
				return;
			_trim = value;
			if(_debug)
				Debug.Log(_trim);

			switch (_trim)
			{
			// None keeps the previous _uvOffset; its alpha of 0 hides both renderers once the
			// colour is applied.
			case HexTile.Trim.None:
				color = new Color(0, 0, 0, 0);
				break;
			case HexTile.Trim.Edit:
				color = new Color(0, 1, 0, _alpha);
				_uvOffset = new Vector2(0, 0f);
				break;
			case HexTile.Trim.Conflict:
				color = new Color(0.5f, 0, 0, _alpha);
				_uvOffset = new Vector2(0, 0.5f);
				break;
			case HexTile.Trim.ConflictOver:
				color = new Color(0.95f, 0.01f, 0f, _alpha);
				_uvOffset = new Vector2(0, 0f);
				break;
			case HexTile.Trim.Valid:
				color = new Color(0.3f, 0.6f, 1f, _alpha);
				_uvOffset = new Vector2(0.5f, 0.5f);
				break;
			case HexTile.Trim.ValidOver:
				color = new Color(1, 0.5f, 0, _alpha);
				_uvOffset = new Vector2(0, 0f);
				break;
			}

			// Each case sets color before _uvOffset, so the non-animated path in the color setter
			// still uses the old offset; this line applies the new one.
			TrimMaterial.mainTextureOffset = ShadowMaterial.mainTextureOffset =  _uvOffset;
		}
	}

	#endregion

	private void OnEnable()
	{
		// Reapplies the stored colours and visibility each time the object is enabled again, for
		// example after SetActive(false) and then SetActive(true).
		_trimRenderer.enabled = _color.a > 0.01f;
		_shadowRenderer.enabled = _shadowColor.a > 0.01f;
		TrimMaterial.color = _color;
		ShadowMaterial.color = _shadowColor;
	}

	private void OnDestroy()
	{
		Destroy(_trimMaterial);
		Destroy(_shadowMaterial);
	}

	private void Update () 
	{
		// Sets the world rotation every frame, so rotating a parent does not turn the trim.
		transform.rotation = _rotation;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
