/*
 * Shows the pre-launch power-up widgets when a ball is pending launch in a level, and dismisses
 * them otherwise. The power-up list is built lazily on the first show.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToastPowerUpPreLaunch : ToastBase
{
	private List<PowerUpBase> 	m_power_ups				= null;
	private WidgetPowerUp[]		m_widgets_power_up		= null;

	//--------------------------------------------------
	public void show()
	{
		// The list is built once, so power-ups added to the manager later are not seen.
		if (m_widgets_power_up == null)
		{
			init();
		}
		
		// Nothing is shown unless the first power-up, the one with the lowest progression index,
		// is unlocked. This needs at least one pre-launch power-up.
		if (!m_power_ups[0].IsUnlocked)
		{
			return;
		}

		NGUITools.SetActive(gameObject, true);
		
		for (int i = 0; i < m_widgets_power_up.Length; i++)
		{
			// Widgets beyond the number of power-ups are hidden.
			if (GameHelper.is_index_valid(m_power_ups, i))
			{
				m_widgets_power_up[i].populate(m_power_ups[i]);
			}
			else
			{
				NGUITools.SetActive(m_widgets_power_up[i], false);
			}
		}
		
		StopAllCoroutines();
		play_tweens();
	}

	//--------------------------------------------------
	private void init()
	{
		m_widgets_power_up	= SortingHelper.get_sorted_component_list<WidgetPowerUp>(this);
		m_power_ups			= MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUps.FindAll(delegate(PowerUpBase x)
		{
			return (x.PowerUpActivationType == PowerUpActivationType.PreLaunch);
		});

		// Sorting by ascending RequiredProgressionIndex puts the earliest power-up in the first
		// widget.
		m_power_ups.Sort(delegate(PowerUpBase x, PowerUpBase y)
		{
			return (x.RequiredProgressionIndex.CompareTo(y.RequiredProgressionIndex));
		});
	}

	//--------------------------------------------------
	private void on_ball_state_changed_listener(BallState state)
	{
		if (state == BallState.PendingLaunch && MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel != null)
		{
			show();
		}
		else
		{
			dismiss();
		}
	}

	//--------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		BallManager.on_ball_state_changed_event	+= on_ball_state_changed_listener;
	}
}
