/*
 * Runs a watch-videos popup that builds a points total toward a premium currency reward, with a
 * multiplier that rises by one per watched video and falls again after a timeout. Watching
 * dismisses the popup and hands off to PopupManager's web redirect. When the redirect reports
 * back, the popup shows again and add_points starts update_progress_coroutine, which plays point
 * flyoffs, animates two sliders, grants the reward when the bar fills, then raises the multiplier
 * and calls refresh. refresh restarts the decay timer, which runs on a separate child object of
 * PopupManager and lowers the multiplier through the same refresh.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

using Soomla.Profile;

public class PopupWatchVideos : PopupBase {
	private const float DELTA_THRESHOLD = 0.001f;

	[SerializeField] private GameObject m_display_get_started;

	[SerializeField] private GameObject m_display_in_progress;

	[SerializeField] private GameObject m_display_button;

	[SerializeField] private GameObject[] m_displays_multiplier;

	[SerializeField] private UITweener m_impact_tween;

	[SerializeField] private ParticleSystem m_particle_system_slider;

	[SerializeField] private Transform m_flyoff_destination_points;

	[SerializeField] private Transform m_flyoff_destination_points_bonus;

	[SerializeField] private Transform m_flyoff_origin_currency_premium;

	[SerializeField] private UILabel m_label_amount;

	[SerializeField] private UILabel m_label_progress;

	[SerializeField] private UISlider m_slider_points;

	[SerializeField] private UISlider m_slider_bonus;

	[SerializeField] private UISlider m_slider_timer;

	[SerializeField] private float m_flyoff_points_delay;

	[SerializeField] private float m_speed_slider;

	[SerializeField] private float m_time_out;

	[SerializeField] private int m_base_points;

	[SerializeField] private int m_points_per_currency_premium;

	private MonoBehaviour m_timer_object;

	private float m_remaining_multiplier_time;

	private int m_current_points;

	private int m_current_multiplier = 1;

	private int m_pre_request_multiplier = 1;

	/// <summary>
	/// A positive value only decides whether to reward; the points added come from the multiplier
	/// saved in on_watch_click times m_base_points, not from this argument.
	/// </summary>
	public override bool on_web_redirect_complete(int points)
	{
		if (points <= 0)
		{
			return false;
		}
		show();
		add_points();
		return true;
	}

	public void on_watch_click()
	{
		dismiss();
		// Saved before leaving because the decay timer keeps running during the video and may
		// lower m_current_multiplier; add_points restores this value.
		m_pre_request_multiplier = m_current_multiplier;
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.FreeCurrencyPremium);
	}

	public void on_dismiss_click()
	{
		dismiss();
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		refresh();
	}

	private void refresh()
	{
		NGUITools.SetActive(m_display_get_started, m_current_multiplier == 0);
		NGUITools.SetActive(m_display_in_progress, m_current_multiplier != 0);
		int count = count_num_to_watch();
		m_label_progress.text = count > 1 ? $"{count} videos to go!" : "1 video to go!";
		m_label_amount.text = StringDefinitions.build_string(PlayerResourceType.CurrencyPremium, ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value, 0);
		for (int i = 0; i < m_displays_multiplier.Length; i++)
		{
			NGUITools.SetActive(m_displays_multiplier[i], false);
		}
		// The multiplier itself is the index into m_displays_multiplier, so the array needs more
		// entries than the highest multiplier; update_progress_coroutine caps the multiplier at
		// Length - 1 for this. The button is then moved under the shown display and its local
		// transform is reset.
		NGUITools.SetActive(m_displays_multiplier[m_current_multiplier], true);
		m_display_button.transform.parent = m_displays_multiplier[m_current_multiplier].transform;
		GameHelper.reset_locals(m_display_button.transform);
		if (m_current_multiplier > 1)
		{
			// Timer coroutines run on m_timer_object, a child of PopupManager, so they keep
			// counting after this popup is dismissed for a video; only one runs at a time.
			m_timer_object.StopAllCoroutines();
			m_timer_object.StartCoroutine(time_out_coroutine());
		}
	}

	/// <summary>
	/// Simulates the coming videos, each adding one more multiple of m_base_points than the last.
	/// Example: 0 points, multiplier 1, base 10 and 60 per reward give totals of 10, 30 and 60, so
	/// the result is 3.
	/// </summary>
	private int count_num_to_watch()
	{
		int count = 0;
		int points = m_current_points;
		int multiplier = m_current_multiplier;
		while (points < m_points_per_currency_premium)
		{
			points += multiplier * m_base_points;
			count++;
			multiplier++;
		}
		return count;
	}

	private void reset_system()
	{
		m_remaining_multiplier_time = 0f;
		m_pre_request_multiplier = 1;
		m_current_multiplier = 1;
		m_current_points = 0;
		m_slider_points.value = 0f;
		m_slider_bonus.value = 0f;
		m_slider_timer.value = 0f;
	}

	private void add_points()
	{
		// Stops the decay timer so it cannot change the multiplier while the reward animates;
		// refresh restarts it with the full m_time_out set here.
		m_timer_object.StopAllCoroutines();
		m_current_multiplier = m_pre_request_multiplier;
		m_current_points += m_current_multiplier * m_base_points;
		m_remaining_multiplier_time = m_time_out;
		StartCoroutine(update_progress_coroutine());
	}

	private IEnumerator update_progress_coroutine()
	{
		disable_input(this);
		NGUITools.SetActive(m_slider_timer, false);
		float flyoff_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffPowerUp>(1);
		StartCoroutine(flyoff_points_coroutine(m_base_points, false));
		yield return new WaitForSeconds(flyoff_duration);
		m_particle_system_slider.Play();
		// The main slider moves by the base share only; bonus points go on the second slider
		// below. Example: value 0.9, base 10 and 60 per reward give a target of about 1.067 and a
		// remainder of about 0.067, so the bar fills, the reward empties it, then it refills to
		// 0.067.
		float target = m_slider_points.value + (float)m_base_points / m_points_per_currency_premium;
		float remainder = Mathf.Max(0f, target - 1f);
		yield return StartCoroutine(update_slider_coroutine(m_slider_points, target));
		if (target >= 1f)
		{
			yield return StartCoroutine(reward_coroutine());
			yield return StartCoroutine(update_slider_coroutine(m_slider_points, remainder));
		}
		int bonus_points = (m_current_multiplier - 1) * m_base_points;
		if (bonus_points > 0)
		{
			// The bonus slider starts where the main one stands and runs ahead; the main slider
			// catches up to it at the end.
			m_slider_bonus.value = m_slider_points.value;
			StartCoroutine(flyoff_points_coroutine(bonus_points, true));
			yield return new WaitForSeconds(flyoff_duration);
			target = m_slider_points.value + (float)bonus_points / m_points_per_currency_premium;
			remainder = Mathf.Max(0f, target - 1f);
			yield return StartCoroutine(update_slider_coroutine(m_slider_bonus, target));
			if (target >= 1f)
			{
				yield return StartCoroutine(reward_coroutine());
				yield return StartCoroutine(update_slider_coroutine(m_slider_bonus, remainder));
			}
			yield return StartCoroutine(update_slider_coroutine(m_slider_points, m_slider_bonus.value));
		}
		m_current_multiplier = Mathf.Min(m_current_multiplier + 1, m_displays_multiplier.Length - 1);
		m_particle_system_slider.Stop();
		enable_input(this);
		refresh();
	}

	private IEnumerator update_slider_coroutine(UISlider slider, float target)
	{
		// Steps by m_speed_slider on each fixed update until it reaches the target, which is
		// clamped to a full bar; a slider already at or past the target returns at once.
		target = Mathf.Min(target, 1f);
		m_impact_tween.enabled = true;
		while (slider.value < target)
		{
			yield return new WaitForFixedUpdate();
			slider.value = Mathf.Min(slider.value + m_speed_slider, target);
		}
		m_impact_tween.enabled = false;
	}

	private IEnumerator flyoff_points_coroutine(int amount, bool bonus)
	{
		// Sends one flyoff per point, each after m_flyoff_points_delay; callers don't wait on this
		// coroutine but wait the flyoff duration instead.
		for (int i = 0; i < amount; i++)
		{
			yield return new WaitForSeconds(m_flyoff_points_delay);
			BezierPath.Options bezier_options = new BezierPath.Options
			{
				Start = m_display_button.transform,
				End = bonus ? m_flyoff_destination_points_bonus : m_flyoff_destination_points,
				IsEndMoving = true
			};
			Choreography.Options choreography_options = new Choreography.Options
			{
				BezierOptions = bezier_options
			};
			if (bonus)
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffPopupPointsBonus>(choreography_options);
			}
			else
			{
				MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffPopupPoints>(choreography_options);
			}
		}
	}

	private IEnumerator reward_coroutine()
	{
		int amount = ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value;
		// Currency is granted before the flyoffs finish; points and both sliders drop only after
		// the returned delay, so the remainder animation starts from zero.
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, amount, PlayerResourceSource.AdVideo);
		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, amount, 0f, m_flyoff_origin_currency_premium);
		yield return new WaitForSeconds(delay);
		m_current_points -= m_points_per_currency_premium;
		m_slider_points.value = 0f;
		m_slider_bonus.value = 0f;
	}

	private IEnumerator time_out_coroutine()
	{
		NGUITools.SetActive(m_slider_timer, true);
		m_slider_timer.value = 1f;
		// Drains the timer bar from 1 to 0 over m_time_out; at the end the multiplier drops by
		// one, never below 1.
		while (m_remaining_multiplier_time > 0f)
		{
			m_remaining_multiplier_time -= Time.deltaTime;
			m_slider_timer.value = m_remaining_multiplier_time / m_time_out;
			yield return new WaitForFixedUpdate();
		}
		m_current_multiplier = Mathf.Max(1, m_current_multiplier - 1);
		NGUITools.SetActive(m_slider_timer, false);
		// Calling refresh again restarts this coroutine while the multiplier is still above 1,
		// with a full timeout before it lowers once more.
		m_remaining_multiplier_time = m_time_out;
		refresh();
	}

	protected override void Awake()
	{
		base.Awake();
		// Creates the separate timer host once, then puts all counters and sliders in their
		// starting state with a multiplier of 1.
		m_timer_object = GameHelper.add_child<MonoBehaviour>(MonoBehaviourSingleton<PopupManager>.Instance, "PopupWatchVideos::TimerObject");
		reset_system();
	}
}
