/*
 * Displays a player resource amount and animates the count when it changes. Awake subscribes to
 * the change event matching the resource type. Each change starts change_display_coroutine, which
 * steps DisplayValue toward the new amount on each fixed update and calls set_widgets to update
 * the label, impact tween and particles. After counting ends, a tail loop runs down the particle
 * and impact timers. refresh, OnEnable and load-finished jump straight to the manager's amount. A
 * pause-request counter freezes counting. pull_to_foreground and restore_parent move the widget
 * between parents.
 */
using System.Collections;
using UnityEngine;

public class WidgetPlayerResource : MonoBehaviour 
{
	#region Constants

	/// <summary>
	/// Threshold above which the fractional counter is folded into the integer base, so the float
	/// never grows large enough to lose precision.
	/// </summary>
	private const float FLOAT_CLAMP = 100000f;

	#endregion

	#region Private Serialized Variables

	[SerializeField] private PlayerResourceType m_resource_type;
	
	[SerializeField] private GameObject m_display_max 					= null;
	
	[SerializeField] private UIPanel m_panel_foreground					= null;
	
	[SerializeField] private Transform m_flyoff_destination 			= null;
	[SerializeField] private Transform m_flyoff_text_origin 			= null;
	
	[SerializeField] private UITweener m_impact_tween	 				= null;
	[SerializeField] private ParticleSystem[] m_impact_particles 		= null;
	
	[SerializeField] private UILabel m_label 							= null;
	
	[SerializeField] private float m_frame_delta						= 0f;
	[SerializeField] private float m_min_particle_time					= 0f;
	[SerializeField] private float m_min_impact_time					= 0f;
	
	#endregion
	
	#region Private Non-Serialized Variables

	private UIWidget[] m_widgets 				= null;
	
	private Transform m_transform				= null;
	private Transform m_parent				   	= null;
	
	private float m_remaining_particle_time 	= 0f;
	private float m_remaining_impact_time		= 0f;
	/// <summary>
	/// The fractional progress of the current animation; DisplayValue adds it, rounded, to
	/// m_display_value_base.
	/// </summary>
	private float m_display_value_counter   	= 0f;
	
	private int m_display_value_base    		= 0;
	private int m_display_value_target      	= 0;
	private int m_pause_requests				= 0;
	
	/// <summary>
	/// True while change_display_coroutine is counting; it keeps a second coroutine from starting
	/// and makes set_widgets show the animated value.
	/// </summary>
	private bool m_display_updating 			= false;
	
	#endregion
	
	#region Properties	
	
	public bool Paused
	{
		get { return m_pause_requests > 0; }
	}
	
	public PlayerResourceType ResourceType
	{
		get { return m_resource_type; }
	}
	
	public Transform FlyoffDestination
	{
		get { return m_flyoff_destination; }
	}
	
	public Transform FlyoffTextOrigin
	{
		get { return m_flyoff_text_origin; }
	}
	
	public int DisplayValue
	{
		// Example: a base of 100 with a counter of 2.6 displays 103.
		get { return m_display_value_base + Mathf.RoundToInt(m_display_value_counter); }
		// Setting the value folds the animation into the base and clears m_display_updating, which
		// ends the counting loop in change_display_coroutine.
		private set
		{
			m_display_value_base = value;
			m_display_value_counter = 0;
			m_display_updating = false;
		}
	}
	
	public bool IsDisplayUpdating
	{
		get { return m_display_updating; }
	}
	
	#endregion
	
	#region Main Methods

	public void pause(float pull_delay = -1f)
	{
		// Each call adds one request, and counting resumes only after a matching number of unpause
		// calls. A positive delay also schedules a move to the foreground panel.
		m_pause_requests = Mathf.Max(0, m_pause_requests + 1);
		
		if (pull_delay > 0)
		{
			GameHelper.wait_to_call(this, pull_to_foreground, pull_delay);
		}
	}
	
	public void unpause()
	{
		m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
	}
	
	public void pull_to_foreground()
	{
		// Nothing happens when no foreground panel is assigned or the widget is already under it.
		if (m_panel_foreground == null || m_transform.parent == m_panel_foreground.transform)
		{
			return;
		}
		
		m_transform.parent = m_panel_foreground.transform;
		foreach (UIWidget widget_item in m_widgets)
		{
			// Child widgets are told about the reparenting so they pick up the new panel.
			widget_item.ParentHasChanged();
		}
	}
	
	public void restore_parent()
	{
		if (m_transform.parent == m_parent)
		{
			return;
		}
		
		m_transform.parent = m_parent;
		foreach (UIWidget widget_item in m_widgets)
		{
			widget_item.ParentHasChanged();
		}
	}

	public void refresh()
	{
		update_display(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type), true);
	}

	protected virtual void set_widgets()
	{
		if (m_display_updating)
		{
			// While animating, the label shows the intermediate value; otherwise it shows the
			// manager's true amount and the max badge.
			m_label.text = DisplayValue.ToString("N0");
			
			if (m_impact_tween != null)
			{
				m_impact_tween.enabled = MonoBehaviourSingleton<FlyoffManager>.Instance.is_any_active(m_resource_type);
			}
			
			// Particles start only on the first step of an animation, while the timer still equals
			// its starting value, and only when counting up.
			if (m_remaining_particle_time == m_min_particle_time && // Reset back to initial value
				m_display_value_target > DisplayValue &&
				m_impact_particles.Length > 0 && !m_impact_particles[0].gameObject.activeSelf)
			{
				NGUITools.SetActive(m_impact_particles, true);
			}
			
			m_remaining_particle_time -= Time.deltaTime;
			m_remaining_impact_time -= Time.deltaTime;
		}
		else
		{
			m_label.text = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type).ToString("N0");
			NGUITools.SetActive(m_display_max, MonoBehaviourSingleton<PlayerResourceManager>.Instance.is_amount_maxed(m_resource_type));
		}
	}
	
	private void update_display(int new_value, bool immediate)
	{
		if (immediate)
		{
			DisplayValue = new_value;
			set_widgets();
		}
		else
		{
			StartCoroutine(change_display_coroutine(new_value));
		}
	}
	
	private IEnumerator change_display_coroutine(int new_value)
	{
		// The target is stored before the early exit, so a loop that is already running picks up
		// the newest amount.
		m_display_value_target = new_value;
		
		if (m_display_updating)
		{
			// If this method is called multiple times and the value keeps changing this should prevent the coroutine from being fired again
			yield break;
		}
		
		m_display_updating = true;
		m_remaining_impact_time = m_min_impact_time;
		m_remaining_particle_time = m_min_particle_time;
		
		while (m_display_updating)
		{
			yield return new WaitForFixedUpdate();
			
			if (Paused) 
			{
				continue;
			}
			
			// When the target is reached, the setter folds the counter into the base and clears
			// the flag, so the loop exits after this step's set_widgets.
			if (DisplayValue == m_display_value_target)
			{
				DisplayValue = m_display_value_target;
			}
			else
			{
				int delta = m_display_value_target - DisplayValue;
				// Each step covers m_frame_delta of the remaining gap and is capped at the gap.
				// With 0.1, going from 100 to 200 adds 10, then 9, and so on, easing toward the
				// target without overshooting.
				m_display_value_counter += Mathf.Sign(delta) * Mathf.Min(m_frame_delta * Mathf.Abs(delta), Mathf.Abs(delta)); 
				
				if (m_display_value_counter > FLOAT_CLAMP)
				{
					DisplayValue = DisplayValue; // Reset m_display_value_counter, doesn't reset m_display_updating.
					// The setter just cleared the flag, so it is set back to keep the loop
					// counting.
					m_display_updating = true;   // And it just did!
				}
			}
			
			set_widgets();
		}
		
		// Runs at least once after counting ends, and keeps going until both timers expire. It
		// turns off the particles and resets the impact tween.
		do
		{
			m_remaining_particle_time -= Time.deltaTime;
			if (m_remaining_particle_time <= 0)
			{
				NGUITools.SetActive(m_impact_particles, false);
			}
			
			m_remaining_impact_time -= Time.deltaTime;
			if (m_remaining_impact_time <= 0 && m_impact_tween != null && m_impact_tween.enabled)
			{
				m_impact_tween.ResetToBeginning();
				m_impact_tween.enabled = false;
			}
			
			yield return new WaitForFixedUpdate();
		} while(m_remaining_particle_time > 0 || m_remaining_impact_time > 0);
	}
	
	#endregion
	
	#region Listener

	private void on_player_resource_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		// Inactive objects cannot start coroutines, so changes made while hidden are picked up by
		// OnEnable instead.
		if (!gameObject.activeInHierarchy) { return; }
		update_display(amount, false);
		
		// disable the floating text if the source is a power up
		if (source >= PlayerResourceSource.PowerUpBounceBall && source <= PlayerResourceSource.PowerUpBumperPenalty)
		{
			return;
		}
		
		if (delta < 0)
		{
			Choreography.Options default_options;
				default_options = new Choreography.Options();
				default_options.ChoreographyOrigin = m_flyoff_text_origin;
				default_options.Text = StringDefinitions.build_string(m_resource_type, delta);
			default_options.BezierOptions.End = m_flyoff_text_origin;
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffTextDown>(default_options);
			
			NGUITools.SetActive(m_impact_particles, false);
		}
		
		if (!Paused) 
		{ 
			// These sources add a pause request, so the count holds until unpause is called; each
			// such event adds one more request.
			if (source == PlayerResourceSource.SetBase || source == PlayerResourceSource.AdVideo)
			{
				pause(); // In case refresh is called
			}
		}
	}
	
	private void on_load_game_state_finished_listener(bool success)
	{
		refresh();
	}
	
	#endregion
	
	#region Monobehaviour Methods
	
	protected virtual void OnEnable()
	{
		NGUITools.SetActive(m_impact_particles, false);
		
		if (m_impact_tween != null)
		{
			m_impact_tween.ResetToBeginning();
			m_impact_tween.enabled = false;
		}
		
		update_display(MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type), true);
	}
	
	protected virtual void Awake()
	{
		m_transform = transform;
		// The starting parent is saved so restore_parent can move the widget back after
		// pull_to_foreground.
		m_parent = m_transform.parent;
	
		m_widgets = GetComponentsInChildren<UIWidget>(true);

		// Only these four resource types get live updates; any other type changes only through
		// refresh, OnEnable or a finished load.
		switch(m_resource_type)
		{
		case PlayerResourceType.CurrencyPremium:
			PlayerResource.on_currency_premium_changed_event += on_player_resource_changed_listener;
			break;
		case PlayerResourceType.LevelBalls:
			PlayerResource.on_level_balls_changed_event += on_player_resource_changed_listener;
			break;
		case PlayerResourceType.LevelScore:
			PlayerResource.on_level_score_changed_event += on_player_resource_changed_listener;
			break;
		case PlayerResourceType.Lives:
			PlayerResource.on_lives_changed_event += on_player_resource_changed_listener;
			break;
		}
		
		SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
	}

	#endregion
}
