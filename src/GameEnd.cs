/*
 * Plays the closing stinger and then hands over to the credits. Awake hides the credits and the
 * granny text, switches on the stinger cameras and starts StartEndSequence. That sequence fades in
 * from black with a door sound, then pops the granny text in and out and plays the attached
 * Animation. Bark fades back out and swaps camera sets before enabling the credits with music, and
 * OnCreditsEnd runs the sequence again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class GameEnd : MonoBehaviour
{
    public TextMesh granny;
    public List<Camera> creditCamera;
	public List<Camera> stingerCamera;
	public Credits credits;

	private float fadeOpacity;

    private void Awake()
    {
        MessageSetSeason.Send(Arena.Season.Summer);
        credits.enabled = false;
        credits.gameObject.SetActive(false);
		stingerCamera.ForEach(c => c.enabled = true);
		creditCamera.ForEach(c => c.enabled = false);
		granny.transform.localScale = Vector3.zero;
		fadeOpacity = 1f;
        // Disabling the component does not stop coroutines started from it, and StartEndSequence
        // turns it back on.
        this.enabled = false;

		credits.transitionLevel = "mainLevel";

		StartCoroutine(StartEndSequence());
    }

    private void OnDestroy()
    {
        credits.onCreditsEnd -= OnCreditsEnd;
    }

    private void OnCreditsEnd()
    {
		StartCoroutine(StartEndSequence());
	}

	private IEnumerator StartEndSequence()
	{
		// Every fade uses stingerCamera[0], so the list needs at least one camera.
		CameraFade.BlockCamera(stingerCamera[0], Color.black);
		granny.transform.localScale = Vector3.zero;
		this.enabled = true;

		yield return new WaitForSeconds(0.75f);

		// The door sound starts here and its LengthFromPitch feeds the fade-in, so changing the
		// pitch changes the value handed to the fade.
		var doorOpenTime = SoundFactory.Prefetch("sfxDebriefDoor").SetPitch(0.72f).Play().LengthFromPitch;
		yield return CameraFade.FadeCameraIn(stingerCamera[0], Color.black, 0.1f, doorOpenTime);

		while (true)
		{
			// Subtracting deltaTime each frame takes fadeOpacity from 1 to 0 in about one second,
			// and the clamp keeps it within 0 to 1.
			fadeOpacity = Mathf.Clamp01(fadeOpacity - (Time.deltaTime / 1f));
			yield return null;
			if (fadeOpacity <= 0f)
			{
				break;
			}
		}
		fadeOpacity = 0f;

		yield return new WaitForSeconds(2f);

		StartCoroutine(SayGranny());
	}

    public IEnumerator Bark()
    {
        SoundFactory.Prefetch("sfxWolfGrowl").SetVolume(0.8f).SetPitch(0.75f).Play();

		yield return CameraFade.FadeCameraOut(stingerCamera[0], Color.black, 1f, 0.65f);

		yield return new WaitForSeconds(3f);

		// The camera sets swap first, then the credits object is activated before its component is
		// enabled.
		stingerCamera.ForEach(c => c.enabled = false);
		creditCamera.ForEach(c => c.enabled = true);
		credits.gameObject.SetActive(true);
		credits.playMusic = true;
		credits.enabled = true;
    }

	public IEnumerator SayGranny()
	{
		SoundFactory.Prefetch("sfxSignDown").Play();
		yield return BBJuice.ScaleTo(granny.gameObject, Vector3.one, 0.15f, BBJuice.Options.TweenElasticOut());

		yield return new WaitForSeconds(2f);

		yield return BBJuice.ScaleTo(granny.gameObject, Vector3.zero, 0.15f, BBJuice.Options.TweenCircOut());

		yield return new WaitForSeconds(1f);

		// Needs an Animation component on this GameObject.
		this.GetComponent<Animation>().Play();
    }
}
