/*
 * Keeps a checked state, shows it by scaling the checked graphic in and out, and flips it on each
 * click of a Button found on the same object. Awake applies startChecked before it marks itself
 * initialized, so onChecked fires for every later change but not for that first one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckButton : MonoBehaviour
{
	public GameObject checkedGraphic;
	public GameObject uncheckedGraphic;
	public bool startChecked;

	public System.Action<bool> onChecked;

	bool _checked;

	public float animationDuration = 0.25f;
	public Vector3 checkedScale = Vector3.one;
	public Vector3 uncheckedScale = Vector3.one;

	public bool keepUncheckedVisible = true;

	public bool isChecked
	{
		set
		{
			_checked = value;
			if( _checked )
			{
				// An inactive graphic is shrunk to zero and then switched on, so the 0.1 second
				// scale below grows it from nothing.
				if( !checkedGraphic.activeSelf )
				{
					checkedGraphic.transform.localScale = Vector3.zero;
					if( uncheckedGraphic != null )
					{
						checkedGraphic.SetActive( _checked );
					}
					else
					{
						checkedGraphic.SetActive( true );
					}
				}
				BBJuice.ScaleTo( checkedGraphic, checkedScale, 0.1f );
			}
			else
			{
				BBJuice.ScaleTo( checkedGraphic, uncheckedScale, 0.1f, BBJuice.Options.CallbackEnd( delegate(object o) {
					// Runs when the shrink ends and reads _checked at that moment, so a recheck
					// during the animation keeps the graphic active. With no unchecked graphic it
					// also stays active, shown at uncheckedScale.
					checkedGraphic.SetActive( _checked || uncheckedGraphic == null );
				} ) );
			}

			if( uncheckedGraphic != null )
			{
				uncheckedGraphic.SetActive( keepUncheckedVisible || !_checked );
			}

			if( _initialized && onChecked != null )
			{
				onChecked( _checked );
			}
		}
		get
		{
			return _checked;
		}
	}

	bool _initialized;

	public Button button { get; private set; }

	// Use this for initialization
	void Awake()
	{
		_initialized = false;
		if( button == null )
		{
			button = GetComponent<Button>();
		}
		if( button != null )
		{
			button.onClick.AddListener( CheckPressed );
		}
		isChecked = startChecked;
		_initialized = true;
	}

	void OnDestroy()
	{
		if( button != null )
		{
			button.onClick.RemoveListener( CheckPressed );
		}
	}

	void CheckPressed()
	{
		isChecked = !isChecked;
	}
}
