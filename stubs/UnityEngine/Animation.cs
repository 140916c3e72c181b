// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and WrapMode: state only. A
// playing state's time advances with the frame (EngineHost) and stops at the clip's end (no
// looping). Play of a name with no clip plays a blank clip of that name (length 0).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Loop = 2,
		PingPong = 4,
	}

	public class AnimationClip : Object
	{
		/// <summary>Settable here so the host can give a clip its length.</summary>
		public float length { get; set; }
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; }
		public bool enabled { get; set; }
		public float length { get { return clip.length; } }
	}

	public sealed class Animation : Behaviour
	{
		static List<Animation> s_animations = new List<Animation>();

		public AnimationClip clip;
		List<AnimationState> m_states = new List<AnimationState>();

		public AnimationState this[string name] { get { return state(name, false); } }

		public void AddClip(AnimationClip clip, string name)
		{
			m_states.RemoveAll(s => s.name == name);
			m_states.Add(new AnimationState { name = name, clip = clip, speed = 1f });
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string name)
		{
			AnimationState played = state(name, true);
			foreach (AnimationState s in m_states)
			{
				if (s != played)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			played.enabled = true;
			if (!s_animations.Contains(this))
			{
				s_animations.Add(this);
			}
			return true;
		}

		public void CrossFade(string name) { Play(name); }

		public bool IsPlaying(string name)
		{
			AnimationState s = state(name, false);
			return s != null && s.enabled;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			m_states.ForEach(s => s.time = 0f);
		}

		// Applies the pose of the current time: there is no pose here.
		public void Sample()
		{
		}

		AnimationState state(string name, bool create)
		{
			AnimationState found = m_states.Find(s => s.name == name);
			if (found == null && (create || clip != null && clip.name == name))
			{
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				found = new AnimationState { name = name, clip = c, speed = 1f };
				m_states.Add(found);
			}
			return found;
		}

		internal static void advance_all(float dt)
		{
			foreach (Animation a in s_animations.ToArray())
			{
				if (is_null(a))
				{
					s_animations.Remove(a);
					continue;
				}
				if (!a.isActiveAndEnabled)
				{
					continue;
				}
				foreach (AnimationState s in a.m_states)
				{
					if (!s.enabled)
					{
						continue;
					}
					s.time += dt * s.speed;
					if (s.time >= s.length && s.speed > 0f || s.time <= 0f && s.speed < 0f)
					{
						s.enabled = false;
						s.time = 0f;
					}
				}
			}
		}
	}
}
