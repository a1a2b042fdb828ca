/*
 * Shows a collectable slot. The base sprite swaps between its default and lost versions, the
 * collectable and shadow graphics are switched on and off, and a click raises onClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CollectableButton : MonoBehaviour, IPointerClickHandler
{
	public GameObject baseGraphic;
	public Image baseImage;
	public Sprite baseSpriteDefault;
	public Sprite baseSpriteLost;
	public GameObject collectableGraphic;
	public GameObject shadowGraphic;

	[System.Serializable]
	public class CollectableButtonEvent : UnityEvent {}

	public CollectableButtonEvent onClicked;

	bool _collected;
	public bool isLost
	{
		set
		{
			_lost = value;
			if( _lost)
				baseImage.sprite = baseSpriteLost;
			else
				baseImage.sprite = baseSpriteDefault;
		}
		get
		{
			return _lost;
		}
	}
	bool _lost;

	public bool isCollected
	{
		set
		{
			collectableGraphic.SetActive( value );
			_collected = value;
			// Clearing the collected flag also hides the shadow. Setting it leaves the shadow as
			// it was, so the shadow is only turned on through shadowVisible.
			if( !value )
			{
				// if we are setting to false, also turn the shadow off
				shadowVisible = value;
			}
		}
		get
		{
			return _collected;
		}
	}

	public bool shadowVisible
	{
		set
		{
			shadowGraphic.SetActive( value );
		}
		get
		{
			// Reads the shadow object's own active flag, not whether it is visible in the
			// hierarchy.
			return shadowGraphic.activeSelf;
		}
	}

	bool _initialized;

	public void OnPointerClick( PointerEventData eventData )
	{
		if( onClicked != null )
		{
			onClicked.Invoke();
		}
	}
}
