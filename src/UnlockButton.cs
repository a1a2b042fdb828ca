/*
 * Shows one sprite part or theme entry either as locked, with its star cost, or as unlocked, with
 * a toggle that marks whether it is in use. Set stores the entry and calls Validate. Validate also
 * runs on enable and on each MessageCustomizeSprite, so every enabled button redraws when any
 * sprite part changes. Turning an unlocked toggle on applies the choice, and clicking a locked
 * entry opens the store.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UnlockButton : MonoBehaviour, IPointerClickHandler
{
	[InspectorNote("Locked", "")]
	public GameObject locked;
	public Text stars;
	[InspectorNote("Unlocked", "")]
	public GameObject unlocked;
	public GameObject newUnlock;
	public Text unlockName;
	public Toggle toggle;

	public UnlockableDock dock;

	string _unlockName;
	string _unlockSubType;
	int _unlockIndex;
	public Unlockable type { get; set; }

	bool _isUnlocked;


	void OnEnable()
	{
		Messenger.AddListener<MessageCustomizeSprite>( HandleCustomizeSprite);
		Validate();
	}

	void OnDisable()
	{
		Messenger.RemoveListener<MessageCustomizeSprite>( HandleCustomizeSprite);
	}

	void HandleCustomizeSprite( MessageCustomizeSprite message )
	{
		Validate();
	}

	public void Set( string unlockName, int unlockIndex, Unlockable type, string unlockSubType )
	{
		_unlockName = unlockName;
		_unlockIndex = unlockIndex;
		_unlockSubType = unlockSubType;
		this.type = type;
		Validate();
	}

	void Validate()
	{
		// The listener is removed first so that setting toggle.isOn below does not trigger Press
		// and write back to the profile.
		toggle.onValueChanged.RemoveListener( Press );
		unlockName.text = _unlockName;

		_isUnlocked = UnlockManager.Instance.IsUnlocked( type, _unlockIndex );
		if( type == Unlockable.Sprite )
		{
			newUnlock.SetActive(ProfileController<Profiles,Profile>.CurrentProfile.IsNewSprite( _unlockIndex, _unlockSubType));
			if(!string.IsNullOrEmpty(_unlockSubType))
			{
				// Only entries with a subtype get their toggle synced. The stored part for that
				// subtype defaults to -1 when none is set.
				toggle.isOn = (_unlockIndex == ProfileController<Profiles,Profile>.CurrentProfile.spriteParts.MetricGet(_unlockSubType, -1));
			}
		}
		else if ( type == Unlockable.Theme )
		{
			newUnlock.SetActive(ProfileController<Profiles,Profile>.CurrentProfile.IsNewTheme( _unlockIndex ));
			toggle.isOn = ( _unlockIndex == ProfileController<Profiles,Profile>.CurrentProfile.theme );
		}

		toggle.interactable = _isUnlocked;
		locked.SetActive( !_isUnlocked );
		unlocked.SetActive( _isUnlocked );
		if ( _isUnlocked )
		{
			toggle.onValueChanged.AddListener( Press );
		}
		else
		{
			toggle.onValueChanged.RemoveListener( Press );
			// A locked entry shows its star cost, for example "x5".
			stars.text = string.Format( "x{0}", UnlockManager.Instance.GetLockStars( type, _unlockIndex ) );
		}
	}

	void Press( bool value )
	{
		// Only switching on acts; a toggle turning off does nothing.
		if ( value )
		{
			if(type == Unlockable.Sprite)
			{
				ProfileController<Profiles,Profile>.CurrentProfile.SetSpritePart(_unlockSubType, _unlockIndex);
				// This message makes every enabled UnlockButton, this one included, run Validate
				// again.
				MessageCustomizeSprite.Send();
				Analytics.CustomEvent("Customize", new Dictionary<string, object>
				{
					{_unlockSubType, _unlockName}
				});
			}
			else
			{
				// Anything other than a sprite part is applied as a season.
				Arena.Instance.SetSeason( _unlockIndex );
				Analytics.CustomEvent("Customize", new Dictionary<string, object>
				{
					{type.ToString(), Arena.CurrentSeason}
				});
			}
			
			dock.OnSelectionChanged( true );
		}
	}

	public void OnPointerClick( PointerEventData eventData )
	{
		if ( !_isUnlocked )
		{
			// Only locked entries open the store; clicks on unlocked entries are left to the
			// toggle.
			GameController.Instance.OnStore();
		}
	}
}
