// Stand-in for the Unity engine's AudioClip, AudioSource, AudioListener, AudioMixer and AudioMixerGroup (headless): nothing sounds, playback time runs on the unscaled clock.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A placeholder clip is one second of silence.
		[SerializeField] int m_Samples = 44100;
		[SerializeField] int m_Channels = 1;
		[SerializeField] int m_Frequency = 44100;

		public int samples { get { return m_Samples; } }
		public int channels { get { return m_Channels; } }
		public int frequency { get { return m_Frequency; } }
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_Samples = lengthSamples;
			clip.m_Channels = channels;
			clip.m_Frequency = frequency;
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
		[SerializeField] float m_SpatialBlend;
		[SerializeField] AudioMixerGroup m_OutputGroup;
		// Playback: from m_StartedAt (real time, later than now while a delayed play waits) the clip runs on
		// from m_Offset seconds at pitch speed; paused, it holds m_Offset.
		bool m_Playing;
		bool m_Paused;
		float m_StartedAt;
		float m_Offset;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputGroup; } set { m_OutputGroup = value; } }

		public float pitch
		{
			get { return m_Pitch; }
			set
			{
				Rebase();
				m_Pitch = value;
			}
		}

		static float Now { get { return Time.realtimeSinceStartup; } }

		float ClipLength { get { return m_Clip != null ? m_Clip.length : 0f; } }

		// Seconds into the clip as if it never stopped by itself.
		float Position
		{
			get
			{
				if (m_Paused)
				{
					return m_Offset;
				}
				return m_Offset + System.Math.Max(0f, Now - m_StartedAt) * m_Pitch;
			}
		}

		bool Finished { get { return !m_Loop && Position >= ClipLength; } }

		public bool isPlaying { get { return m_Playing && !m_Paused && !Finished; } }

		public float time
		{
			get
			{
				if (!m_Playing || Finished)
				{
					return m_Playing ? 0f : m_Offset;
				}
				float length = ClipLength;
				float position = Position;
				return m_Loop && length > 0f ? position % length : position;
			}
			set
			{
				m_Offset = value;
				m_StartedAt = Now;
			}
		}

		// Keeps the playing position when the speed changes.
		void Rebase()
		{
			if (m_Playing && !m_Paused && Now >= m_StartedAt)
			{
				m_Offset = Position;
				m_StartedAt = Now;
			}
		}

		public void Play()
		{
			PlayDelayed(0f);
		}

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
			m_Paused = false;
			m_Offset = 0f;
			m_StartedAt = Now + delay;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Offset = 0f;
		}

		public void Pause()
		{
			if (isPlaying)
			{
				m_Offset = Position;
				m_Paused = true;
			}
		}

		public void UnPause()
		{
			if (m_Paused)
			{
				m_Paused = false;
				m_StartedAt = Now;
			}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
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

	public class AudioMixerGroup : Object
	{
		[SerializeField] AudioMixer m_Mixer;

		public AudioMixer audioMixer { get { return m_Mixer; } set { m_Mixer = value; } }
	}
}
