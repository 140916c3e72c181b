/*
 * Shows a level-complete toast when the final celebration explosion starts, then dismisses it
 * after m_wait_duration through waiting_coroutine. Its listener is subscribed only in
 * setup_listeners.
 */
using UnityEngine;

public class ToastLevelCelebration : ToastBase
{
	[SerializeField] private UILabel	m_label_complete_perfect = null;

	//--------------------------------------------------
	public void show()
	{
		StopAllCoroutines();
		
		m_remaining_wait = m_wait_duration;
		
		int current_balls = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelBalls);
		// The perfect label shows when at most one ball was used; with 3 starting balls, 2
		// remaining shows it and 1 hides it.
		NGUITools.SetActive(m_label_complete_perfect, current_balls >= MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.StartingBalls - 1);
		
		play_tweens();
	}

	//--------------------------------------------------
	public override void setup_listeners()
	{
		base.setup_listeners();

		LevelCelebrationExplosion.on_level_celebration_explosion_start_event += on_level_celebration_explosion_start_listener;
	}

	//--------------------------------------------------
	protected override void on_show_tweens_finished()
	{
		base.on_show_tweens_finished();
		
		StartCoroutine(waiting_coroutine());
	}
	
	//--------------------------------------------------
	private void on_level_celebration_explosion_start_listener()
	{
		if (LevelCelebration.ExplosionsRemaining == 0)
		{
			show();
		}
	}
}
