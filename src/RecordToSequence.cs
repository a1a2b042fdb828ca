/*
 * Writes the game view to PNG files. While record is set, one image is captured per frame under a
 * prefix fixed when recording starts, and the capture frame rate is set. Sound cues that
 * SoundFactoryEvent logs during the take are written to a text file when record is cleared.
 * Setting screenshot takes one image and clears the flag. A screen-space-camera canvas is switched
 * to world space for any capture and switched back afterwards.
 */
using System;
using UnityEngine;

public class RecordToSequence : MonoBehaviour
{
	public Camera camera;

	public bool record;

	public bool screenshot;

	public int frameRate = 24;

	public int scale = 2;

	public Canvas canvas;

	public bool capture = true;

	[ReadOnly]
	public int lastFrame;

	private bool _correctCanvas;

	private bool _wasRecording;

	private string _suffix = string.Empty;

	private string soundCues = string.Empty;

	private void Start()
	{
		// A captureFramerate of 0 restores real-time stepping, while a positive value advances
		// game time by a fixed 1/frameRate per frame, e.g. 1/24 s at 24.
		Time.captureFramerate = record ? frameRate : 0;
		lastFrame = 0;
		// Not recording yet, so the first Update with record set counts as the start of a
		// recording.
		_wasRecording = false;
	}

	private void OnEnable()
	{
		if (canvas == null)
		{
			canvas = FindObjectOfType<Canvas>();
		}
	}

	private void Update()
	{
		if (record)
		{
			if (!_wasRecording)
			{
				// Computed only on the first recording frame, so every image and the cue file of
				// one take share this prefix.
				_suffix = DateTime.Now.ToString("yyyyMMdd-HHmm");
				Time.captureFramerate = frameRate;
				lastFrame = 0;
				soundCues = string.Empty;
				_correctCanvas = false;
				// _correctCanvas remembers whether this take changed the canvas, so the render
				// mode is restored at the end only in that case.
				if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
				{
					canvas.renderMode = RenderMode.WorldSpace;
					_correctCanvas = true;
				}
				else
				{
					_correctCanvas = false;
				}
			}
			_wasRecording = record;
			if (capture)
			{
				// lastFrame is padded to four digits, e.g. frame 7 gives record-<suffix>-0007.png,
				// and scale multiplies the captured resolution.
				CaptureScreenshot($"C:/tmp/record-{_suffix}-{lastFrame:0000}.png", scale);
				lastFrame++;
			}
		}
		else if (_wasRecording)
		{
			Time.captureFramerate = 0;
			_wasRecording = false;
			// The cue file holds space-separated entries of the form frame-clipname.
			System.IO.File.WriteAllText($"C:/tmp/record-{_suffix}-audio.txt", soundCues);
			if (_correctCanvas)
			{
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
			}
		}
		if (screenshot)
		{
			bool correctCanvas = false;
			if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
			{
				canvas.renderMode = RenderMode.WorldSpace;
				correctCanvas = true;
			}
			else
			{
				correctCanvas = false;
			}
			string suffix = DateTime.Now.ToString("yyyyMMdd-HHmm");
			// The name reuses lastFrame, so it carries the frame count left over from the last
			// recording.
			CaptureScreenshot($"C:/tmp/screenshot-{suffix}-{lastFrame:0000}.png", scale);
			screenshot = false;
			if (correctCanvas)
			{
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
			}
		}
	}

	public void SoundFactoryEvent(AudioClip clip)
	{
		if (!record || clip == null)
		{
			return;
		}
		// Tags the clip with the number of the next image to be captured, e.g. "12-<clip name> "
		// after frames 0 to 11.
		soundCues += $"{lastFrame}-{clip.name} ";
	}

	private void SaveTexture(Texture2D argTexture, string argPath)
	{
		byte[] bytes = argTexture.EncodeToPNG();
		System.IO.FileStream fileStream = new System.IO.FileStream(argPath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
		System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(fileStream);
		for (int i = 0; i < bytes.Length; i++)
		{
			binaryWriter.Write(bytes[i]);
		}
		binaryWriter.Close();
	}

	private void CaptureScreenshot(string name, int superSize)
	{
		Application.CaptureScreenshot(name, superSize);
	}
}
