/*
 * Shows the pre-level popup for the level LevelManager holds as pending. When shown, it fills in
 * the title, the objective text, whether the level is complete, the star rating and the pre-level
 * power-up widgets. It then either loads that level or goes back to the map. Awake caches the
 * power-up widgets in sorted order, and on_show_start depends on that array being filled. If no
 * level is pending when the popup is shown, it dismisses itself straight away.
 */
using UnityEngine;

public class PopupLevelReady : PopupBase
{
	[SerializeField] private UITweener m_tween_display_facebook			= null;
	[SerializeField] private UIPanel   m_panel_display_facebook			= null;
	[SerializeField] private UILabel   m_label_title					= null;
	[SerializeField] private UILabel[] m_label_objective				= null;
	[SerializeField] private GameObject m_display_complete				= null;
	[SerializeField] private GameObject m_display_incomplete			= null;
	[SerializeField] private GameObject[] m_displays_star_active		= null;
	[SerializeField] private GameObject[] m_displays_star_inactive		= null;

	private WidgetPowerUp[]	m_widgets_power_up							= null;

	public static event System.Action on_play_click_event;

	public void on_play_click()
	{
		dismiss();
		// The popup is dismissed first and the level load is scheduled 0.1 seconds later on
		// LevelManager. on_play_click_event is raised at once, so its listeners run before the
		// level has loaded.
		GameHelper.wait_to_call(MonoBehaviourSingleton<LevelManager>.Instance, MonoBehaviourSingleton<LevelManager>.Instance.load_pending_level, 0.1f);
		if (null != on_play_click_event) {
			on_play_click_event();
		}
	}

	public void on_cancel_click()
	{
		dismiss();
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
	}

	protected override void on_show_start ()
	{
		base.on_show_start ();

		// Every later line reads PendingLevelDefinition, so without a pending level they would
		// dereference null.
		if(null == MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition)
		{
			dismiss();
			return;
		}
		
		// The Facebook panel is shown and its tween played only for logged-in players.
		if(MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn)
		{
			NGUITools.SetActive(m_panel_display_facebook, true);	
			UIHelper.play_tween(m_tween_display_facebook, true, true);
		}
		else
		{
			NGUITools.SetActive(m_panel_display_facebook, false);	
		}
		
		// A level counts as complete when its index is below the current progression index. For
		// example, level index 3 with progression 5 shows the complete display. The incomplete
		// display then mirrors it by reading back activeSelf, so these two lines must stay in this
		// order.
		NGUITools.SetActive(m_display_complete, (MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition.Index < MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex));
		NGUITools.SetActive(m_display_incomplete, !m_display_complete.gameObject.activeSelf);
		
		ScoreTier score_tier = MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition.ScoreTier;
		for(int i = 0; i < m_displays_star_active.Length; ++i)
		{
			// Star i is lit when (int)score_tier - 1 >= i, so a tier value of 2 lights stars 0 and
			// 1. Each inactive star is the inverse of its active one, so m_displays_star_inactive
			// must be at least as long as m_displays_star_active.
			NGUITools.SetActive(m_displays_star_active[i], ((int)score_tier-1) >= i);
			NGUITools.SetActive(m_displays_star_inactive[i], !m_displays_star_active[i].activeSelf);
		}
		
		m_label_title.text = MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition.DisplayName;
		UIHelper.set_text(m_label_objective, StringDefinitions.build_description(MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition.LevelType, MonoBehaviourSingleton<KingdomManager>.Instance.get_kingdom_type(MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition.Index)));

		{
			// Only PreLevel power-ups are listed, sorted by ascending required progression index.
			// Widget i gets the i-th entry, widgets without a matching entry are hidden, and
			// entries beyond the widget count are not shown.
			System.Collections.Generic.List<PowerUpBase> power_ups = MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUps.FindAll(x => (x.PowerUpActivationType == PowerUpActivationType.PreLevel)); // meh, assume no locked power ups.
			power_ups.Sort((x,y) => x.RequiredProgressionIndex.CompareTo(y.RequiredProgressionIndex));
			for(int i = 0; i < m_widgets_power_up.Length; ++i)
			{
				if(power_ups.is_index_valid(i))
				{
					m_widgets_power_up[i].populate(power_ups[i]);
				}
				else
				{
					NGUITools.SetActive(m_widgets_power_up[i], false);
				}
			}
		}
	}
	
	public override bool navigate_backwards ()
	{
		// The map is shown only when the base class accepted the back navigation.
		if(!base.navigate_backwards())
		{
			return false;
		}
		
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
		
		return true;
	}

	// finds child objects within parent
	protected override void Awake ()
	{
		base.Awake();
		// The widget array's order decides which power-up each widget receives in on_show_start.
		m_widgets_power_up = SortingHelper.get_sorted_component_list<WidgetPowerUp>(this);
	}
}
