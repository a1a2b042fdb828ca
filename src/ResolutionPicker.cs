/*
 * Left and right buttons step through the display's supported resolutions, wrapping at both ends.
 * Each choice is applied at once, keeping the current full-screen setting, and the label shows
 * width, height and refresh rate. The mode list is copied on the first enable that finds modes,
 * and the current mode is located on every enable. Click handlers are added on enable and removed
 * on disable, so repeated enables do not stack them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResolutionPicker : MonoBehaviour
{
	public Button leftButton;

	public Button rightButton;

	public Text label;

	private List<Resolution> resolutions;

	private int currentResolution;

	private void OnEnable()
	{
		// With no modes to offer, the component turns itself off before any list or handler is set
		// up.
		if (Screen.resolutions.Length == 0)
		{
			base.enabled = false;
			return;
		}
		if (resolutions == null)
		{
			resolutions = new List<Resolution>(Screen.resolutions);
		}
		// If no entry matches the current mode exactly, FindIndex returns -1: the mode is kept and
		// shown, and the right arrow goes to the first entry.
		currentResolution = resolutions.FindIndex((Resolution r) => r.width == Screen.currentResolution.width && r.height == Screen.currentResolution.height && r.refreshRate == Screen.currentResolution.refreshRate);
		// A matched index is passed through SetResolution, which applies the mode already in use
		// and fills the label.
		if (currentResolution >= 0)
			SetResolution(currentResolution);
		else
			label.text = $"{Screen.currentResolution.width}x{Screen.currentResolution.height} @{Screen.currentResolution.refreshRate}hz";
		leftButton.onClick.AddListener(PreviousResolution);
		rightButton.onClick.AddListener(NextResolution);
	}

	private void OnDisable()
	{
		leftButton.onClick.RemoveListener(PreviousResolution);
		rightButton.onClick.RemoveListener(NextResolution);
	}

	private void NextResolution()
	{
		SetResolution(currentResolution + 1);
	}

	private void PreviousResolution()
	{
		SetResolution(currentResolution - 1);
	}

	private void SetResolution(int resolution)
	{
		// The double modulo wraps negative steps as well. With 5 entries, -1 gives (-1 % 5 + 5) %
		// 5 = 4, and 5 gives 0.
		currentResolution = (resolution % resolutions.Count + resolutions.Count) % resolutions.Count;
		Screen.SetResolution(resolutions[currentResolution].width, resolutions[currentResolution].height, Screen.fullScreen, resolutions[currentResolution].refreshRate);
		label.text = $"{resolutions[currentResolution].width}x{resolutions[currentResolution].height} @{resolutions[currentResolution].refreshRate}hz";
	}
}
