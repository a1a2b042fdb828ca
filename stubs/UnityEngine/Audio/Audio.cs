// Stand-in for the Unity engine's AudioClip, AudioSource, AudioListener and AudioMixer (headless): nothing sounds, playback time runs on the unscaled clock.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A placeholder clip is one second of silence.
		[SerializeField] float m_Length = 1f;

		public float length { get { return m_Length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;
		// Playback: from m_StartedAt (real time, later than now while a delayed play waits) the clip runs on
		// from m_Offset seconds at pitch speed.
		bool m_Playing;
		float m_StartedAt;
		float m_Offset;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		public float pitch
		{
			get { return m_Pitch; }
			set
			{
				// Keeps the playing position when the speed changes.
				if (m_Playing && Now >= m_StartedAt)
				{
					m_Offset = Position;
					m_StartedAt = Now;
				}
				m_Pitch = value;
			}
		}

		static float Now { get { return Time.realtimeSinceStartup; } }

		// Seconds into the clip as if it never stopped by itself.
		float Position { get { return m_Offset + System.Math.Max(0f, Now - m_StartedAt) * m_Pitch; } }

		public bool isPlaying { get { return m_Playing && (m_Loop || Position < (m_Clip != null ? m_Clip.length : 0f)); } }

		public void PlayDelayed(float delay)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (m_Clip == null)
			{
				return;
			}
			m_Playing = true;
			m_Offset = 0f;
			m_StartedAt = Now + delay;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_Parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return m_Parameters.TryGetValue(name, out value);
		}
	}
}
