// Stand-in for the Unity engine's Animator, AnimatorStateInfo, Animation, animator controllers, clips, animation events and StateMachineBehaviour (headless): parameters and current state kept, nothing animated; a playing clip's events are sent.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const string BaseLayer = "Base Layer.";

		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] float m_Speed = 1f;
		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		// No state graph: the current state is the one last played (none yet: the empty name).
		string m_State = string.Empty;
		float m_StateStart;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

		// A trigger is a bool parameter that stays set until reset (no transition consumes it headless).
		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void ResetTrigger(string name) { m_Parameters[name] = false; }
		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }

		T Get<T>(string name)
		{
			object value;
			return m_Parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
		}

		// The state name may be short ("Idle") or the full path ("Base Layer.Idle").
		public void Play(string stateName)
		{
			m_State = stateName.StartsWith(BaseLayer) ? stateName.Substring(BaseLayer.Length) : stateName;
			m_StateStart = Time.time;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			Play(stateName);
		}

		// Only the base layer exists. fullPathHash is the hash of "Base Layer." + the state's name.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(StringToHash(BaseLayer + m_State), StringToHash(m_State), (Time.time - m_StateStart) * m_Speed, 1f);
		}

		// The engine's hash: the CRC-32 of the UTF-8 bytes.
		public static int StringToHash(string name)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(name ?? string.Empty);
			return (int)Crc32.Compute(bytes, 0, bytes.Length);
		}
	}

	internal static class Crc32
	{
		internal static uint Compute(byte[] data, int start, int count)
		{
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return ~crc;
		}
	}

	public struct AnimatorStateInfo
	{
		int m_FullPath;
		int m_Name;
		float m_NormalizedTime;
		float m_Length;

		internal AnimatorStateInfo(int fullPath, int shortName, float normalizedTime, float length)
		{
			m_FullPath = fullPath;
			m_Name = shortName;
			m_NormalizedTime = normalizedTime;
			m_Length = length;
		}

		public int fullPathHash { get { return m_FullPath; } }
		public int shortNameHash { get { return m_Name; } }
		// Whole part: loops done; the state's clip is taken as one second long.
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_FullPath || hash == m_Name;
		}
	}

	public class Animation : Behaviour
	{
		static readonly List<Animation> s_Playing = new List<Animation>();
		[SerializeField] AnimationClip m_Clip;
		float m_Started = float.NegativeInfinity;
		float m_Fired;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		// Plays the default clip; false when there is none.
		public bool Play()
		{
			if (m_Clip == null)
			{
				return false;
			}
			m_Started = Time.time;
			m_Fired = -1f;
			if (!s_Playing.Contains(this))
			{
				s_Playing.Add(this);
			}
			return true;
		}

		public void Stop()
		{
			m_Started = float.NegativeInfinity;
			s_Playing.Remove(this);
		}

		// The animation update after the scripts' Update: each playing clip's events whose time has
		// come are sent to the scripts of its object, as SendMessage does.
		internal static void Step()
		{
			foreach (Animation a in s_Playing.ToArray())
			{
				if (a == null || !a.isActiveAndEnabled)
				{
					s_Playing.Remove(a);
					continue;
				}
				float now = Time.time - a.m_Started;
				foreach (AnimationEvent e in a.m_Clip.events)
				{
					if (e.time > a.m_Fired && e.time <= now)
					{
						a.gameObject.SendMessage(e.functionName);
					}
				}
				a.m_Fired = now;
				if (now >= a.m_Clip.length)
				{
					s_Playing.Remove(a);
				}
			}
		}

		public bool isPlaying { get { return m_Clip != null && Time.time - m_Started < m_Clip.length; } }
	}

	public class AnimationClip : Object
	{
		// A placeholder clip lasts one second.
		[SerializeField] float m_Length = 1f;

		[SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public float length { get { return m_Length; } set { m_Length = value; } }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } }

		public void AddEvent(AnimationEvent evt)
		{
			m_Events.Add(evt);
			m_Events.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	// A call by name to the scripts of the animated object at a time of the clip.
	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] AnimationClipPair[] m_Clips = new AnimationClipPair[0];

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public AnimationClipPair[] clips { get { return (AnimationClipPair[])m_Clips.Clone(); } set { m_Clips = value == null ? new AnimationClipPair[0] : (AnimationClipPair[])value.Clone(); } }
	}

	[System.Serializable]
	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
