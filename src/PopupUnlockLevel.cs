/*
 * Offers to unlock the locked level with premium currency while a countdown runs. Clicking unlock
 * opens the premium currency popup when the player can't afford LevelLock.Price; otherwise it
 * dismisses and unlocks. The timer reads the lock's remaining seconds, or zero when there is no
 * lock.
 */
using UnityEngine;

public class PopupUnlockLevel : PopupBase
{
	[SerializeField]		private UILabel			m_label_price	= null;

	//Event Handlers
	public void on_unlock_click()
	{
		if (!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.CurrencyPremium, MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.Price))
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();
			return;
		}

		dismiss();
		MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.unlock();
	}

	//Overrides
	protected override void on_show_start()
	{
		base.on_show_start();

		m_label_price.text = MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.Price.ToString("N0");
		StartCoroutine(timer_coroutine());
	}

	protected override void fetch_seconds()
	{
		if (MonoBehaviourSingleton<LevelManager>.Instance.LevelLock == null)
		{
			m_seconds							= 0;
			return;
		}

		m_seconds							= MonoBehaviourSingleton<LevelManager>.Instance.LevelLock.TimeRemainingSeconds;
	}

	protected override void on_timer_changed()
	{
		base.on_timer_changed();

		// Shifts left by width/16 per character, e.g. width 160 and 5 characters gives 160/8*0.5*5
		// = 50.
		float	off_center_x				= m_label_timer.width / 8f * 0.5f * m_label_timer.text.Length;
		m_label_timer.transform.localPosition = new Vector3(-off_center_x, 0, 0);
	}
}
