/*
 * Pools and plays animated flyoff objects, sorted into three depth panels, and ties resource
 * flyoffs to the HUD widget they fly to. show_flyoff takes an instance from the per-type pool or
 * creates one, records it as active under its type and, if mapped, under its player resource, then
 * plays it. The static dismiss event sends finished flyoffs back through
 * on_flyoff_dismiss_listener, which removes them from both active lists and returns them to the
 * pool. Durations, resource mappings and bonus flags are filled per type through the register_
 * methods, and a lookup that finds no entry first creates one flyoff of that type and retries.
 * Awake must run first, because every parenting step indexes the depth-to-panel map it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlyoffManager : MonoBehaviourSingleton<FlyoffManager>
{
#region Constants

	/// <summary>
	/// Near-zero scale that toggle_depth uses to hide a panel while its objects stay active.
	/// </summary>
	public static readonly Vector3 HIDDEN_SCALE = new Vector3(0.0001F, 0.0001F, 0.0001F);

#endregion

#region Properties

	/// <summary>
	/// Gap in seconds between consecutive flyoffs of one batch; get_flyoff_duration also adds it
	/// once per flyoff.
	/// </summary>
	public float SpawnDelay
	{
		get { return m_spawn_delay; }
	}
	
#endregion

#region Fields
	
	[SerializeField] private Transform m_panel_transform_popups;
	[SerializeField] private Transform m_panel_transform_screens;
	[SerializeField] private Transform m_panel_transform_world;
	
	[SerializeField] private float m_spawn_delay;
	/// <summary>
	/// Extra seconds added to the text flyoff's show delay when the resource flyoff type was
	/// registered as a bonus.
	/// </summary>
	[SerializeField] private float m_bonus_text_delay;
	
	/// <summary>
	/// Tuning for get_flyoff_count: amounts up to the linear cap give one flyoff each, the excess
	/// over the cap is raised to the exponent, and the result is capped at m_count_max.
	/// </summary>
	[SerializeField] private float m_count_exponent;
	[SerializeField] private int m_count_max;
	[SerializeField] private int m_count_linear_cap;
	
	/// <summary>
	/// Limit on flyoffs active across all types when a resource batch is sized; a batch still gets
	/// at least one.
	/// </summary>
	[SerializeField] private int m_total_resource_max;
	
	/// <summary>
	/// Filled in Awake with the three serialized panels; every parenting and toggle call indexes
	/// it.
	/// </summary>
	private Dictionary<FlyoffDepth, Transform> m_panel_transforms = new Dictionary<FlyoffDepth, Transform>();
	
	/// <summary>
	/// Active flyoffs per player resource; each flyoff here is also in m_active_flyoffs under its
	/// type.
	/// </summary>
	private Dictionary<PlayerResourceType, List<FlyoffBase>> m_active_flyoffs_resource = new Dictionary<PlayerResourceType, List<FlyoffBase>>();
	private Dictionary<Type, List<FlyoffBase>> m_active_flyoffs = new Dictionary<Type, List<FlyoffBase>>();
	/// <summary>
	/// Inactive instances per type: show_flyoff draws from them, and dismissal and preloading add
	/// to them.
	/// </summary>
	private Dictionary<Type, List<FlyoffBase>> m_flyoff_pool = new Dictionary<Type, List<FlyoffBase>>();
	
	private Dictionary<Type, PlayerResourceType> m_flyoff_to_player_resource = new Dictionary<Type, PlayerResourceType>();
	private Dictionary<Type, float> m_durations = new Dictionary<Type, float>();
	/// <summary>
	/// Types whose resource text uses the bonus string and the extra bonus delay.
	/// </summary>
	private List<Type> m_bonus_types = new List<Type>(20);
	
	/// <summary>
	/// Makes preloading happen only on the first level setup.
	/// </summary>
	private bool m_preload_complete;
	
#endregion

#region Public

	/// <summary>
	/// Hides by scaling the panel instead of deactivating it; the depth must be one of the three
	/// mapped in Awake.
	/// </summary>
	public void toggle_depth(FlyoffDepth depth, bool visible)
	{
		m_panel_transforms[depth].localScale = visible ? Vector3.one : HIDDEN_SCALE;
	}
	
	public void toggle_all_depths(bool visible)
	{
		toggle_depth(FlyoffDepth.Popups, visible);
		toggle_depth(FlyoffDepth.Screens, visible);
		toggle_depth(FlyoffDepth.World, visible);
	}
	
	public void register_duration(Type type, float duration)
	{
		m_durations[type] = duration;
	}
	
	public void register_resource(Type type, PlayerResourceType resource)
	{
		m_flyoff_to_player_resource[type] = resource;
	}
	
	public void register_bonus(Type type)
	{
		m_bonus_types.Add(type);
	}
	
	/// <summary>
	/// True only while a flyoff tracked under exactly type T is active; subclasses are tracked
	/// under their own type.
	/// </summary>
	public bool is_active<T>() where T : FlyoffBase
	{
		List<FlyoffBase> flyoffs = null;
		if (m_active_flyoffs.TryGetValue(typeof(T), out flyoffs))
		{
			return flyoffs.Count > 0;
		}
		return false;
	}
	
	/// <summary>
	/// Types in exclusions are skipped; null excludes nothing.
	/// </summary>
	public bool is_any_active(List<Type> exclusions = null)
	{
		foreach (var pair in m_active_flyoffs)
		{
			if (exclusions != null && exclusions.Contains(pair.Key))
			{
				continue;
			}
			
			if (pair.Value.Count > 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool is_any_active(PlayerResourceType resource_type)
	{
		// Invalid short-circuits to false without a lookup.
		if (resource_type == PlayerResourceType.Invalid)
		{
			return false;
		}
		
		List<FlyoffBase> flyoffs = null;
		if (m_active_flyoffs_resource.TryGetValue(resource_type, out flyoffs))
		{
			return flyoffs.Count > 0;
		}
		return false;
	}
	
	/// <summary>
	/// Sums only the per-type lists; the resource lists hold the same flyoffs again.
	/// </summary>
	public int num_active_flyoffs()
	{
		int num_active_flyoffs = 0;
		
		foreach (var pair in m_active_flyoffs)
		{
			num_active_flyoffs += pair.Value.Count;
		}
		
		return num_active_flyoffs;
	}
	
	/// <summary>
	/// Returns total duration, in seconds.
	/// </summary>
	public float show_flyoffs<T>(Choreography.Options options_template, int flyoff_count, float delay = 0.0F) where T : FlyoffBase
	{
		// ShowDelay starts at delay and grows by m_spawn_delay per flyoff: with delay 0, a gap of
		// 0.1 and three flyoffs, they show at 0, 0.1 and 0.2.
		for (int i = 0; i < flyoff_count; i++)
		{
			Choreography.Options options = options_template;
			options.ShowDelay = delay;
			show_flyoff<T>(options);
			delay += m_spawn_delay;
		}
		return get_flyoff_duration<T>(flyoff_count);
	}
	
	/// <summary>
	/// T should be the concrete class: entries are keyed by typeof(T) here but by GetType() on
	/// dismissal, so pool and active lists only line up when the two match.
	/// </summary>
	public T show_flyoff<T>(Choreography.Options options) where T : FlyoffBase
	{
		T flyoff = null;
		
		List<FlyoffBase> flyoffs = null;
		if (m_flyoff_pool.TryGetValue(typeof(T), out flyoffs))
		{
			flyoff = GameHelper.pop(flyoffs) as T;
		}
		
		// An empty pool, or no pool yet, means a new instance parented to its depth panel.
		if (flyoff == null)
		{
			flyoff = UIPrefabReferences.instantiate<T>(false);
			GameHelper.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth], true);
		}
		
		PlayerResourceType player_resource_type = PlayerResourceType.Invalid;
		// Resource tracking is added only for types mapped by register_resource; lists are made on
		// first use with room for 20.
		if (m_flyoff_to_player_resource.TryGetValue(typeof(T), out player_resource_type))
		{
			if (!m_active_flyoffs_resource.TryGetValue(player_resource_type, out flyoffs))
			{
				flyoffs = new List<FlyoffBase>(20);
				m_active_flyoffs_resource[player_resource_type] = flyoffs;
			}
			flyoffs.Add(flyoff);
		}
		
		if (!m_active_flyoffs.TryGetValue(typeof(T), out flyoffs))
		{
			flyoffs = new List<FlyoffBase>(20);
			m_active_flyoffs[typeof(T)] = flyoffs;
		}
		flyoffs.Add(flyoff);
		
		// Play comes after both registrations, so the is_active checks already count this flyoff
		// while it plays.
		flyoff.play(options);
		
		return flyoff;
	}
	
	public float show_popup_resource_flyoffs(MonoBehaviour requestor, PlayerResourceType resource_type, int amount, float delay = 0.0F, Transform start = null)
	{
		// The UI that loses input is the requestor itself if it is a UIBase, otherwise the nearest
		// UIBase above it.
		UIBase ui_base = requestor as UIBase ?? NGUITools.FindInParents<UIBase>(requestor.transform);
		UIManager.HUDTop.disable_input(ui_base);
		float duration = 0.0F;
		
		// Only premium currency gets flyoffs here; any other resource leaves duration at 0 and
		// only blocks input for delay plus the text flyoff's duration.
		if (resource_type == PlayerResourceType.CurrencyPremium)
		{
			// With a screen open, the 00 variant is used and its widget is pulled to the
			// foreground; otherwise the 01 variant is used without pulling.
			if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active())
			{
				duration = show_resource_flyoffs<FlyoffPopupCurrencyPremium00>(amount, delay, start, true);
			}
			else
			{
				duration = show_resource_flyoffs<FlyoffPopupCurrencyPremium01>(amount, delay, start, false);
			}
		}
		
		UIManager.HUDTop.enable_input(ui_base, delay + duration + get_flyoff_duration<FlyoffTextUp>());
		return duration;
	}
	
	/// <summary>
	/// Returns total duration, in seconds.
	/// </summary>
	public float show_resource_flyoffs<T>(int amount, float delay = 0.0F, object start = null, bool pull_widget = false) where T : FlyoffPlayerResource
	{
		// Returns -1 with nothing shown if the type still has no resource mapping after one
		// instance is registered, or if neither the HUD nor the toaster has a widget.
		if (!m_flyoff_to_player_resource.ContainsKey(typeof(T)))
		{
			register_flyoff<T>();
		}
		
		PlayerResourceType player_resource_type = PlayerResourceType.Invalid;
		if (!m_flyoff_to_player_resource.TryGetValue(typeof(T), out player_resource_type))
		{
			return -1.0F;
		}
		
		bool toast = false;
		// The top HUD widget comes first; the toaster widget is the fallback, and using it sets
		// IsEndMoving on every path.
		var resource_widget = UIManager.HUDTop.get_widget(player_resource_type);
		if (resource_widget == null)
		{
			resource_widget = UIManager.Toaster.get_widget(player_resource_type);
			toast = true;
		}
		if (resource_widget == null)
		{
			return -1.0F;
		}
		// Only a batch that starts with no flyoffs of this resource active pauses the widget; the
		// first flyoff of each batch unpauses it when its path ends.
		if (!is_any_active(player_resource_type) && !resource_widget.Paused)
		{
			resource_widget.pause();
		}
		if (pull_widget)
		{
			GameHelper.wait_to_call(this, resource_widget.pull_to_foreground, delay, false);
		}
		
		// The curve count is limited to the room left under m_total_resource_max, but never below
		// 1: with a max of 30 and 28 active, an amount needing 10 gets 2, and with 31 active it
		// still gets 1.
		int count_flyoff = Mathf.Max(1, Mathf.Min(get_flyoff_count(amount), m_total_resource_max - num_active_flyoffs()));
		float flyoff_duration = get_flyoff_duration<T>(count_flyoff);
		
		// The text appears after the whole batch has spawned and flown: the incoming delay plus
		// the batch duration.
		float text_delay = flyoff_duration + delay;
		show_flyoff<FlyoffTextUp>(get_resource_text_options<T>(resource_widget, amount, text_delay));
		
		for (int i = 0; i < count_flyoff; i++)
		{
			var options = new Choreography.Options();
			options.ShowDelay = delay;
			options.BezierOptions.Start = start;
			options.BezierOptions.End = resource_widget.FlyoffDestination;
			options.BezierOptions.IsEndMoving = toast;
			if (i == 0)
			{
				options.BezierOptions.OnFinishedEvent += resource_widget.unpause;
			}
			show_flyoff<T>(options);
			delay += m_spawn_delay;
		}
		
		if (pull_widget)
		{
			// The pulled widget gets its parent back once the text flyoff has finished.
			GameHelper.wait_to_call(this, resource_widget.restore_parent, text_delay + get_flyoff_duration<FlyoffTextUp>(), false);
		}
		
		// Excludes the incoming delay and the trailing text flyoff.
		return flyoff_duration;
	}
	
	/// <summary>
	/// Registered single-flyoff time plus one spawn gap per flyoff: 1.0 s with a gap of 0.1 and an
	/// amount of 5 gives 1.5 s; a type that can't be registered gives -1.
	/// </summary>
	public float get_flyoff_duration<T>(int amount = 1) where T : FlyoffBase
	{
		if (!m_durations.ContainsKey(typeof(T)))
		{
			register_flyoff<T>();
		}
		float duration = 0.0F;
		if (!m_durations.TryGetValue(typeof(T), out duration))
		{
			return -1.0F;
		}
		return duration + amount * m_spawn_delay;
	}
	
	private int get_flyoff_count(int amount)
	{
		// With a cap of 10, an exponent of 0.5 and a max of 20: an amount of 5 gives 5, 26 gives
		// ceil(16^0.5)+10 = 14, and 110 gives ceil(100^0.5)+10 = 20.
		return (amount <= m_count_linear_cap) ? 
							amount : 
							Mathf.Min(Mathf.CeilToInt(Mathf.Pow(amount - m_count_linear_cap, m_count_exponent)) + m_count_linear_cap, m_count_max);
	}
	
	private Choreography.Options get_resource_text_options<T>(WidgetPlayerResource widget, int amount, float delay) where T : FlyoffPlayerResource
	{
		var options = new Choreography.Options();
		options.ShowDelay = delay;
		options.ChoreographyOrigin = widget.FlyoffTextOrigin;
		// Bonus types get the bonus wording and start m_bonus_text_delay later.
		if (m_bonus_types.Contains(typeof(T)))
		{
			options.Text = StringDefinitions.build_bonus_string(widget.ResourceType, amount);
			options.ShowDelay += m_bonus_text_delay;
		}
		else
		{
			options.Text = StringDefinitions.build_string(widget.ResourceType, amount);
		}
		return options;
	}
	
	/// <summary>
	/// Used when a type's maps have no entry: the instance is created, hidden and passed through
	/// the dismiss handler, so it ends up in the pool.
	/// </summary>
	private T register_flyoff<T>() where T : FlyoffBase
	{
		T flyoff = UIPrefabReferences.instantiate<T>();
		GameHelper.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth], true);
		NGUITools.SetActive(flyoff, false);
		
		on_flyoff_dismiss_listener(flyoff);
		
		return flyoff;
	}
	
#endregion

#region Handlers
	
	private void on_flyoff_dismiss_listener(FlyoffBase flyoff)
	{
		// Flyoffs not parented under their own depth panel are ignored: they are neither untracked
		// nor pooled.
		if (flyoff.transform.parent != m_panel_transforms[flyoff.Depth])
		{
			return;
		}
		
		Type type = flyoff.GetType();
		List<FlyoffBase> list = null;
		
		PlayerResourceType player_resource_type = PlayerResourceType.Invalid;
		if (m_flyoff_to_player_resource.TryGetValue(type, out player_resource_type) &&
			m_active_flyoffs_resource.TryGetValue(player_resource_type, out list) &&
			list.Contains(flyoff))
		{
			list.Remove(flyoff);
		}
		
		if (m_active_flyoffs.TryGetValue(type, out list) &&
			list.Contains(flyoff))
		{
			list.Remove(flyoff);
		}
		
		// Every dismissal that passes the check ends in the pool, which is made on first use.
		if (!m_flyoff_pool.TryGetValue(type, out list))
		{
			list = new List<FlyoffBase>(20);
			m_flyoff_pool[type] = list;
		}
		list.Add(flyoff);
	}
	
	private void on_level_setup_start_listener()
	{
		// Runs only on the first level setup; later setups reuse what dismissals have pooled.
		if (m_preload_complete)
		{
			return;
		}
		preload_flyoff<FlyoffScreenLevelBall>(3);
		preload_flyoff<FlyoffPopupCurrencyPremium00>(1);
		preload_flyoff<FlyoffPopupCurrencyPremium01>(1);
		preload_flyoff<FlyoffTextDown>(1);
		preload_flyoff<FlyoffTextDownPaddle>(10);
		preload_flyoff<FlyoffTextUp>(2);
		m_preload_complete = true;
	}
	
	/// <summary>
	/// Adds count hidden instances, parented to their depth panel, to T's pool before they are
	/// needed.
	/// </summary>
	private void preload_flyoff<T>(int count) where T : FlyoffBase
	{
		List<FlyoffBase> list = null;
		if (!m_flyoff_pool.TryGetValue(typeof(T), out list))
		{
			list = new List<FlyoffBase>(20);
			m_flyoff_pool[typeof(T)] = list;
		}
		
		for (int i = 0; i < count; i++)
		{
			FlyoffBase flyoff = UIPrefabReferences.instantiate<T>();
			GameHelper.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth], true);
			NGUITools.SetActive(flyoff, false);
			list.Add(flyoff);
		}
	}
		
#endregion

#region Unity Lifecycle

	/// <summary>
	/// Sets the singleton, hooks dismissal and level-setup events, and fills the depth map before
	/// any flyoff can be shown.
	/// </summary>
	private void Awake()
	{
		MonoBehaviourSingleton<FlyoffManager>.Instance = this;
		FlyoffBase.on_dismiss_event += on_flyoff_dismiss_listener;
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		
		m_panel_transforms[FlyoffDepth.Popups] = m_panel_transform_popups;
		m_panel_transforms[FlyoffDepth.Screens] = m_panel_transform_screens;
		m_panel_transforms[FlyoffDepth.World] = m_panel_transform_world;
	}
	
#endregion
}
