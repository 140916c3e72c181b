/*
 * Level-complete popup. On show it resets all stars to inactive and the score to 0, disables
 * input, and waits for the length of the show tweens. It then starts two coroutines at once: one
 * reveals stars one by one from the score tier, and the other counts the score label up from 0.
 * Input returns only when the star coroutine ends. Dismissing quits the level with the
 * LevelComplete source and shows the map screen.
 */
using System.Collections;
using UnityEngine;

/*============================================================================*/
/* PopupLevelComplete                                                         */
/*============================================================================*/

public class PopupLevelComplete : PopupBase
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/

	[SerializeField] private UITweener m_tween_display_facebook;
	[SerializeField] private UIPanel m_panel_display_facebook;
	[SerializeField] private UILabel m_label_title;
	[SerializeField] private UILabel m_score;
	[SerializeField] private GameObject[] m_displays_star_active;
	[SerializeField] private GameObject[] m_displays_star_inactive;
	/// <summary>
	/// Seconds waited before each star is set, including the first.
	/// </summary>
	[SerializeField] private float m_delay;
	/// <summary>
	/// Step passed to UIHelper.incrememnt_text_coroutine for the score count-up.
	/// </summary>
	[SerializeField] private float m_frame_delta;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	public void on_continue_click()
	{
		dismiss();
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		// Facebook
		if(MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn)
		{
            NGUITools.SetActive(m_panel_display_facebook, true);
            // The Facebook panel is shown and tweened in only for a logged-in user; otherwise it
            // is hidden.
            UIHelper.play_tween(m_tween_display_facebook, true);
		}
		else
		{
			NGUITools.SetActive(m_panel_display_facebook, false);
		}

		// Title
		m_label_title.text = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.DisplayName;

		// Star(s)
		for(int i = 0; i < m_displays_star_active.Length; i++)
		{
			NGUITools.SetActive(m_displays_star_active[i], false);
			// The inactive array is indexed by the same i, so it needs at least as many entries as
			// the active array.
			NGUITools.SetActive(m_displays_star_inactive[i], true);
		}

		// Score
		m_score.text = "0";

		// Animations
		GameHelper.wait_to_call(this, play_animations, UIHelper.get_tween_duration(m_show_tweens));

		// Done
		disable_input(this);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Level Manager
		MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelComplete);

		// Screens
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	private void play_animations()
	{
		// The score is read from the LevelScore player resource and mapped to a tier by the
		// current level's score definition.
		int score = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelScore);
		ScoreTier score_tier = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_score_tier(score);

		// The star coroutine is the one that re-enables input, not the score count-up.
		StartCoroutine(animation_coroutine(score_tier));
		StartCoroutine(UIHelper.incrememnt_text_coroutine(m_score, 0.0f, score, m_frame_delta));
	}

	private IEnumerator animation_coroutine(ScoreTier score_tier)
	{
		for(int i = 0; i < m_displays_star_active.Length; i++)
		{
			yield return new WaitForSeconds(m_delay);

			// Star i lights when the tier's numeric value minus one is at least i. A tier whose
			// value is 2 lights stars 0 and 1, and a value of 0 lights none.
			NGUITools.SetActive(m_displays_star_active[i], ((int)score_tier - 1) >= i);
			// Each inactive star mirrors its active star's own flag, so exactly one of the pair
			// shows.
			NGUITools.SetActive(m_displays_star_inactive[i], !m_displays_star_active[i].activeSelf);
		}

		// Done
		enable_input(this);
	}
}
