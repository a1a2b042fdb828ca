// Stand-in for the Unity engine's Animator, AnimatorStateInfo, Animation, animator controllers, clips, animation events and StateMachineBehaviour (headless): parameters and current state kept, nothing animated; a playing clip's events are sent (an Animator's clips start from their bool parameters).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const string BaseLayer = "Base Layer.";

		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] float m_Speed = 1f;
		readonly Dictionary<string, bool> m_Parameters = new Dictionary<string, bool>();
		// The controller's clips by the bool parameter that starts them.
		readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
		// No state graph: the current state is the one last played (none yet: the empty name).
		string m_State = string.Empty;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

		// A trigger is a bool parameter that stays set (no transition consumes it headless).
		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void SetClip(string parameter, AnimationClip clip) { m_Clips[parameter] = clip; }

		// Setting a parameter true plays the clip bound to it; the current state stays.
		public void SetBool(string name, bool value)
		{
			AnimationClip clip;
			if (value && !GetBool(name) && m_Clips.TryGetValue(name, out clip))
			{
				ClipPlayback.Play(this, clip);
			}
			m_Parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			m_Parameters.TryGetValue(name, out value);
			return value;
		}

		// The state name may be short ("Idle") or the full path ("Base Layer.Idle").
		public void Play(string stateName)
		{
			m_State = stateName.StartsWith(BaseLayer) ? stateName.Substring(BaseLayer.Length) : stateName;
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
			Play(stateName);
		}

		// Only the base layer exists. fullPathHash is the hash of "Base Layer." + the state's name.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(StringToHash(BaseLayer + m_State));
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
		internal AnimatorStateInfo(int fullPath)
		{
			fullPathHash = fullPath;
		}

		public int fullPathHash { get; }
	}

	public class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Clip;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		// Plays the default clip; false when there is none.
		public bool Play()
		{
			if (m_Clip == null)
			{
				return false;
			}
			ClipPlayback.Play(this, m_Clip);
			return true;
		}
	}

	// A clip playing on an Animation or an Animator.
	internal sealed class ClipPlayback
	{
		static readonly List<ClipPlayback> s_Playing = new List<ClipPlayback>();
		Behaviour m_Player;
		AnimationClip m_Clip;
		float m_Started;
		float m_Fired = -1f;

		// Starts the clip again from its beginning.
		internal static void Play(Behaviour player, AnimationClip clip)
		{
			s_Playing.RemoveAll(p => p.m_Player == player);
			s_Playing.Add(new ClipPlayback { m_Player = player, m_Clip = clip, m_Started = Time.time });
		}

		// The animation update after the scripts' Update: each playing clip's events whose time has
		// come are sent to the scripts of its object, as SendMessage does.
		internal static void Step()
		{
			foreach (ClipPlayback a in s_Playing.ToArray())
			{
				if (a.m_Player == null || !a.m_Player.isActiveAndEnabled)
				{
					s_Playing.Remove(a);
					continue;
				}
				float now = Time.time - a.m_Started;
				foreach (AnimationEvent e in a.m_Clip.events)
				{
					if (e.time > a.m_Fired && e.time <= now)
					{
						a.m_Player.gameObject.SendMessage(e.functionName);
					}
				}
				a.m_Fired = now;
				if (now >= a.m_Clip.length)
				{
					s_Playing.Remove(a);
				}
			}
		}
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
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClipPair[] clips { get; set; }
	}

	public class AnimationClipPair
	{
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
