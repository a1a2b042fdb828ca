using UnityEngine;

public class BatterySaver : MonoBehaviour
{
	/*
	 * 0 - nothing
	 * 1 - finish at 30 frames / 85% fill rate
	 * 2 - finish at 30 frames / 75% fill rate
	 * 3 - finish at 30 frames / 50% fill rate
	 */

	[SerializeField]
	[Range(0, 3)]
	private int _stage = 1;

	public int Stage
	{
		get
		{
			return _stage;
		}

		set
		{
			// Out-of-range stages are clamped, then applied at once.
			_stage = Mathf.Clamp(value, 0, 3);

			UpdateSaver();
		}
	}

	private void Awake()
	{
		UpdateSaver();
	}

	private void UpdateSaver()
	{
		if (_stage > 0)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 0;
		}

		var resolutions = Screen.resolutions;
		// With no reported resolutions only the frame rate changes.
		if (resolutions.Length > 0)
		{
			float scale = 1;

			switch (_stage)
			{
				case 1:
					scale = 0.85f;
					break;

				case 2:
					scale = 0.75f;
					break;

				case 3:
					scale = 0.5f;
					break;
			}

			// Scales from the last listed, largest resolution in the current window mode, e.g.
			// 1920x1080 at stage 2 gives 1440x810; stage 0 keeps full size.
			var native = resolutions[resolutions.Length - 1];
			Screen.SetResolution(Mathf.FloorToInt(native.width * scale), Mathf.FloorToInt(native.height * scale), Screen.fullScreen);
		}
	}
}
