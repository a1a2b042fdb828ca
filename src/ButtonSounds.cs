/*
 * Plays a configured sound when the pointer enters, leaves, presses, releases or clicks the
 * selectable this sits on. Each handler checks its own sound name and, when the name is non-empty,
 * gets the sound through SoundFactory.Prefetch and plays it at once. An empty or null name keeps
 * that event silent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Selectable))]
public class ButtonSounds : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	[SoundPrototype] public string overSound = "sfxButtonOver";
	/// <summary>
	/// Exit, press and release start empty, so by default only hover and click make a sound.
	/// </summary>
	[SoundPrototype] public string outSound = string.Empty;
	[SoundPrototype] public string clickSound = "sfxButtonDown";
	[SoundPrototype] public string pressSound = string.Empty;
	[SoundPrototype] public string releaseSound = string.Empty;


	public void OnPointerClick( PointerEventData eventData )
	{
		if( !string.IsNullOrEmpty( clickSound ) )
		{
			SoundFactory.Prefetch( clickSound ).Play();
		}
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		if( !string.IsNullOrEmpty( overSound ) )
		{
			SoundFactory.Prefetch( overSound ).Play();
		}
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		if( !string.IsNullOrEmpty( outSound ) )
		{
			SoundFactory.Prefetch( outSound ).Play();
		}
	}

	public void OnPointerUp( PointerEventData eventData )
	{
		if( !string.IsNullOrEmpty( releaseSound ) )
		{
			SoundFactory.Prefetch( releaseSound ).Play();
		}
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		if( !string.IsNullOrEmpty( pressSound ) )
		{
			SoundFactory.Prefetch( pressSound ).Play();
		}
	}
}
