/*
 * Replaces the audio passing through this filter with noise. Each sample is a random value in [-1,
 * 1), raised to _power and multiplied by _gain.
 */
using System;
using UnityEngine;

public class AudioGenerator : MonoBehaviour
{

	private System.Random random;
	[SerializeField] private float _gain = 5f;
	[SerializeField] private double _power = 2f;

	private void Awake()
	{
		random = new System.Random();
	}

	void OnAudioFilterRead(float[] data, int channels)
	{
		for (var i = 0; i < data.Length; ++i)
		{
			var v = random.NextDouble() * 2 - 1;
			v = Math.Pow(v, _power);
			data[i] = (float)v * _gain;
		}
	}

}
