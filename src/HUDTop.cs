using System;
using UnityEngine;

/// <summary>
/// Top bar with the player resource counters, the landing spots of resource flyoffs, and the
/// buttons that open the stores.
/// </summary>
public class HUDTop : UIBase
{
	#region Events
	public static event Action on_add_currency_premium_click_event;
	#endregion

	#region Editor Serialized Fields
	/// <summary>
	/// The level's score and balls counters, objective and boss widgets, shown only while a level is on.
	/// </summary>
	[SerializeField] GameObject m_display_level;
	[SerializeField] WidgetObjectiveBoss m_widget_objective_boss;
	#endregion

	#region Public Methods
	public void on_add_currency_premium_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupCurrencyPremium>().show();

		if (on_add_currency_premium_click_event != null)
		{
			on_add_currency_premium_click_event();
		}
	}

	public void on_add_lives_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLives>().show();
	}

	/// <summary>
	/// The shown counter of that resource, or null when the bar does not show one.
	/// </summary>
	public WidgetPlayerResource get_widget(PlayerResourceType type)
	{
		foreach (WidgetPlayerResource widget in GetComponentsInChildren<WidgetPlayerResource>())
		{
			if (widget.ResourceType == type && widget.gameObject.activeInHierarchy)
			{
				return widget;
			}
		}
		return null;
	}
	#endregion

	#region Protected Methods
	protected override void setup_listeners()
	{
		base.setup_listeners();
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
	}

	protected sealed override bool verify_tombstone_request(MonoBehaviour requester)
	{
		// Only UIManager may tombstone this bar.
		return requester is UIManager;
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// The counters that a set or a video reward paused show their amounts at once and count on from
	/// there. The level's part comes up: its score and balls counters, hidden while the level set them
	/// (a set is no loss to fly off), show the set amounts, and its objective and boss widgets start.
	/// </summary>
	void on_level_setup_complete_listener()
	{
		foreach (WidgetPlayerResource widget in GetComponentsInChildren<WidgetPlayerResource>())
		{
			widget.refresh();
			widget.unpause();
		}

		NGUITools.SetActive(m_display_level, true);
		m_widget_objective_boss.init();
	}

	void on_level_quit_listener(LevelQuitSource source)
	{
		NGUITools.SetActive(m_display_level, false);
	}

	/// <summary>
	/// The score a destroyed object gives flies from it to the score counter, in bigger flyoffs for
	/// bigger scores.
	/// </summary>
	void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
	{
		WorldObjectBase world_object = (WorldObjectBase)damage_event_data.Victim;
		int score = world_object.Score;
		if (damage_event_data.DamageType == DamageType.FriendlyFire || score <= 0)
		{
			return;
		}

		FlyoffManager flyoffs = MonoBehaviourSingleton<FlyoffManager>.Instance;
		Vector3 start = world_object.Center;
		if (score < FlyoffScreenLevelScore00.LIMIT)
		{
			flyoffs.show_resource_flyoffs<FlyoffScreenLevelScore00>(score, 0f, start);
		}
		else if (score < FlyoffScreenLevelScore01.LIMIT)
		{
			flyoffs.show_resource_flyoffs<FlyoffScreenLevelScore01>(score, 0f, start);
		}
		else
		{
			flyoffs.show_resource_flyoffs<FlyoffScreenLevelScore02>(score, 0f, start);
		}
	}
	#endregion
}
