// Stand-in for UnityEngine.AudioSource and AudioClip: no sound, only state. A
// playing source's time advances with the frame and stops at the clip's end unless it loops.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Settable here so the host can give a clip its length.</summary>
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		static List<AudioSource> s_playing = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public float time;
		bool m_playing;
		bool m_paused;
		float m_one_shot_left;

		public bool isPlaying { get { return m_playing || m_one_shot_left > 0f; } }

		/// <summary>Plays from the start, or on from where Pause left it.</summary>
		public void Play()
		{
			if (!m_paused)
			{
				time = 0f;
			}
			m_paused = false;
			m_playing = clip != null;
			if (m_playing && !s_playing.Contains(this))
			{
				s_playing.Add(this);
			}
		}

		public void PlayOneShot(AudioClip clip, float volume_scale)
		{
			if (clip != null && clip.length > m_one_shot_left)
			{
				m_one_shot_left = clip.length;
				if (!s_playing.Contains(this))
				{
					s_playing.Add(this);
				}
			}
		}

		public void Stop()
		{
			m_playing = m_paused = false;
			m_one_shot_left = 0f;
			time = 0f;
		}

		public void Pause()
		{
			m_paused = m_playing;
			m_playing = false;
		}

		internal static void advance_all(float dt)
		{
			foreach (AudioSource s in s_playing.ToArray())
			{
				if (is_null(s) || !s.isPlaying)
				{
					s_playing.Remove(s);
					continue;
				}
				if (!s.isActiveAndEnabled)
				{
					continue;
				}
				s.m_one_shot_left -= dt;
				if (!s.m_playing)
				{
					continue;
				}
				s.time += dt;
				if (s.loop)
				{
					s.time = s.clip.length > 0f ? s.time % s.clip.length : 0f;
				}
				else if (s.time >= s.clip.length)
				{
					s.Stop();
				}
			}
		}
	}
}
