using System;
using UnityEngine;

/// <summary>
/// Passes on the engine's application pause, resume and quit. A resume after a pause of at least
/// NEW_SESSION_SECONDS counts as a new session. A hidden listener object hears the engine; it is made
/// when the first handler subscribes.
/// </summary>
public static class SessionManager
{
	#region Constants
	public const float NEW_SESSION_SECONDS = 30f * 60f;
	#endregion

	#region Attributes
	static Action<bool> s_on_pause;
	static Action<bool> s_on_resume;
	static Action s_on_quit;
	static ApplicationListener s_listener;
	#endregion

	#region Events
	public static event Action<bool> OnApplicationPauseEvent { add { ensure_listener(); s_on_pause += value; } remove { s_on_pause -= value; } }
	public static event Action<bool> OnApplicationResumeEvent { add { ensure_listener(); s_on_resume += value; } remove { s_on_resume -= value; } }
	public static event Action OnApplicationQuitEvent { add { ensure_listener(); s_on_quit += value; } remove { s_on_quit -= value; } }
	#endregion

	#region Private Methods
	static void ensure_listener()
	{
		if (s_listener == null)
			s_listener = new GameObject("SessionManager").AddComponent<ApplicationListener>();
	}
	#endregion

	class ApplicationListener : MonoBehaviour
	{
		float m_pause_time = -1f;

		void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				m_pause_time = Time.realtimeSinceStartup;
				if (s_on_pause != null)
					s_on_pause(false);
				return;
			}

			// A resume without a pause before it (some platforms send one at launch) is not passed on.
			if (m_pause_time < 0f)
				return;

			bool is_new_session = Time.realtimeSinceStartup - m_pause_time >= NEW_SESSION_SECONDS;
			m_pause_time = -1f;
			if (s_on_resume != null)
				s_on_resume(is_new_session);
		}
		void OnApplicationQuit()
		{
			if (s_on_quit != null)
				s_on_quit();
		}
	}
}
