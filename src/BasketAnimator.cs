/*
 * Plays a level-end sound with a camera-move animation trigger, and passes fade-out to the game
 * controller to close the purchase interaction.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class BasketAnimator : MonoBehaviour
{
	public Camera basketCamera;
	public Animator cameraAnimator;
	public OnFadedEvent onFadedEvent;

	[Serializable]
	public class OnFadedEvent : UnityEvent { }

	public void GoCloseUp()
	{
		// With no animator assigned, the sound is skipped too.
		if (cameraAnimator)
		{
			SoundFactory.Prefetch("sfxLevelEnd").Play();
			cameraAnimator.SetTrigger("MoveCamera");
		}
	}

	public void FadeOut()
	{
		GameController.Instance.OnClosePurchaseInteraction();
	}
}
