using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every popup, screen and HUD. show() activates the UI and runs on_show_start then
/// on_show_complete; dismiss() runs on_dismiss_start, deactivates it, then runs on_dismiss_complete.
/// A manager may tombstone a covered UI: it is hidden without the dismiss steps and a later show()
/// brings it back. Input is off while any requester holds a disable request.
/// </summary>
public abstract class UIBase : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField] protected UILabel m_label_timer;
	#endregion

	#region Attributes
	/// <summary>
	/// Seconds left on the countdown; subclasses set it in fetch_seconds.
	/// </summary>
	protected float m_seconds;
	protected ParticleSystem[] m_particle_systems;
	/// <summary>
	/// Objects currently holding input off; each requester is counted once.
	/// </summary>
	protected List<MonoBehaviour> m_disable_input_requests = new List<MonoBehaviour>();
	bool m_shown;
	bool m_tombstoned;
	bool m_show_starting;
	bool m_dismiss_pending;
	#endregion

	#region Properties
	public bool IsShowing { get { return m_shown && !m_tombstoned; } }
	/// <summary>
	/// Stale requesters are pruned first, so destroyed or inactive objects cannot hold input off.
	/// </summary>
	public bool InputDisabled { get { validate_disable_input_requests(); return m_disable_input_requests.Count > 0; } }
	#endregion

	#region Public Methods
	/// <summary>
	/// Showing a UI that is already up does nothing. A dismiss asked for during on_show_start runs
	/// once the show has completed, so the show and dismiss events stay paired.
	/// </summary>
	public void show()
	{
		if (IsShowing)
		{
			return;
		}

		m_shown = true;
		m_tombstoned = false;
		NGUITools.SetActive(gameObject, true);

		m_show_starting = true;
		try
		{
			on_show_start();
		}
		finally
		{
			m_show_starting = false;
		}

		on_show_complete();

		if (m_dismiss_pending)
		{
			m_dismiss_pending = false;
			dismiss();
		}
	}

	/// <summary>
	/// Also closes a tombstoned UI. The UI is inactive before on_dismiss_complete, so listeners of
	/// the dismiss events no longer count it as active.
	/// </summary>
	public void dismiss()
	{
		if (!m_shown)
		{
			return;
		}

		if (m_show_starting)
		{
			m_dismiss_pending = true;
			return;
		}

		m_shown = false;
		m_tombstoned = false;
		on_dismiss_start();

		// A listener may have shown this UI again during on_dismiss_start.
		if (!m_shown)
		{
			NGUITools.SetActive(gameObject, false);
		}

		on_dismiss_complete();
	}

	/// <summary>
	/// Hides a showing UI without the dismiss steps, if the requester is allowed to.
	/// </summary>
	public void tombstone(MonoBehaviour requester)
	{
		if (!IsShowing || !verify_tombstone_request(requester))
		{
			return;
		}

		m_tombstoned = true;
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Back is refused while input is off; otherwise the UI closes.
	/// </summary>
	public virtual bool navigate_backwards()
	{
		if (!IsShowing || InputDisabled)
		{
			return false;
		}

		dismiss();
		return true;
	}

	public void disable_input(MonoBehaviour requester)
	{
		if (requester == null || m_disable_input_requests.Contains(requester))
		{
			return;
		}

		m_disable_input_requests.Add(requester);
		if (m_disable_input_requests.Count == 1)
		{
			toggle_input(false);
		}
	}

	/// <summary>
	/// With a delay the request is released that many seconds later.
	/// </summary>
	public void enable_input(MonoBehaviour requester, float delay = 0f)
	{
		if (delay > 0f && gameObject.activeInHierarchy)
		{
			GameHelper.wait_to_call(this, () => enable_input(requester), delay);
			return;
		}

		if (requester == null || !m_disable_input_requests.Remove(requester))
		{
			return;
		}

		if (m_disable_input_requests.Count == 0)
		{
			toggle_input(true);
		}
	}

	/// <summary>
	/// Answers a web redirect this UI asked for; true when it used the result.
	/// </summary>
	public virtual bool on_web_redirect_complete(int points)
	{
		return false;
	}
	#endregion

	#region Protected Methods
	protected abstract bool verify_tombstone_request(MonoBehaviour requester);

	protected virtual void on_show_start()
	{
		UIHelper.play_particles(m_particle_systems);
	}

	protected virtual void on_show_complete()
	{
	}

	protected virtual void on_dismiss_start()
	{
	}

	protected virtual void on_dismiss_complete()
	{
	}

	protected virtual void setup_listeners()
	{
		Main.on_login_event += on_login_listener;
		SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
	}

	/// <summary>
	/// Login brings the confirmed date, so a running countdown is read again.
	/// </summary>
	protected virtual void on_login_listener()
	{
		if (IsShowing && m_seconds > 0f)
		{
			fetch_seconds();
			on_timer_changed();
		}
	}

	protected virtual void on_load_game_state_finished_listener(bool success)
	{
	}

	/// <summary>
	/// Told when input becomes available or unavailable, for input beyond the UI's buttons.
	/// </summary>
	protected virtual void toggle_additional_input(bool available)
	{
	}

	protected void validate_disable_input_requests()
	{
		if (m_disable_input_requests.Count == 0)
		{
			return;
		}

		m_disable_input_requests.RemoveAll(x => x == null);
		// Runs after the null removal so gameObject is never read from a destroyed requester.
		m_disable_input_requests.RemoveAll(x => !x.gameObject.activeInHierarchy);

		if (m_disable_input_requests.Count == 0)
		{
			toggle_input(true);
		}
	}

	protected virtual void post_to_feed(string picture_name, string post_name, string description, FeedPostType type)
	{
		MonoBehaviourSingleton<SocialManager>.Instance.post_to_feed(picture_name, post_name, description, type);
	}

	/// <summary>
	/// Counts m_seconds down, reading it again every second, and completes at zero.
	/// </summary>
	protected IEnumerator timer_coroutine()
	{
		fetch_seconds();
		while (m_seconds > 0f)
		{
			on_timer_changed();
			yield return new WaitForSeconds(1f);
			fetch_seconds();
		}

		m_seconds = 0f;
		on_timer_changed();
		on_timer_complete();
	}

	protected virtual void fetch_seconds()
	{
	}

	/// <summary>
	/// Writes the time left as hours:minutes:seconds.
	/// </summary>
	protected virtual void on_timer_changed()
	{
		if (m_label_timer == null)
		{
			return;
		}

		TimeSpan time = TimeSpan.FromSeconds(Mathf.CeilToInt(m_seconds));
		m_label_timer.text = string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}

	protected virtual void on_timer_complete()
	{
	}
	#endregion

	#region Private Methods
	void toggle_input(bool available)
	{
		foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
		{
			button.enabled = available;
		}

		toggle_additional_input(available);
	}
	#endregion

	#region Unity Methods
	protected virtual void Awake()
	{
		setup_listeners();
	}

	/// <summary>
	/// A UI that was created but not shown stays hidden.
	/// </summary>
	void Start()
	{
		if (!m_shown)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}
	#endregion
}
