/*
 * Shows the current level's ball sockets and remaining balls. It appears on PendingLaunch, on
 * world pause, on an extra-ball power-up and at the final celebration explosion, and is dismissed
 * on most other ball states. During the celebration, each remaining ball flies off, then the toast
 * dismisses and raises on_celebration_flyoffs_complete_event. Listeners are subscribed in Awake.
 */
using UnityEngine;

public class ToastLevelBalls : ToastBase
{
	[SerializeField] private GameObject		m_display_power_up_extra_ball	= null;
	[SerializeField] private UISprite		m_background					= null;
	[SerializeField] private UIGrid			m_grid_balls					= null;
	[SerializeField] private UIGrid			m_grid_sockets					= null;
	[SerializeField] private float			m_flyoff_delay					= 0.0f;
	[SerializeField] private Transform[]	m_flyoff_ends					= null;
	/// <summary>
	/// Indexed by starting balls minus one.
	/// </summary>
	[SerializeField] private int[]			m_background_widths				= null;
	
	private UISprite[]	m_sprites_ball					= null;
	private UISprite[]	m_sprites_socket				= null;
	/// <summary>
	/// Set by listeners and consumed once in on_show_tweens_finished.
	/// </summary>
	private bool		m_show_power_up_extra_ball		= false;
	private bool		m_ready_to_celebrate			= false;

	public static event System.Action on_celebration_flyoffs_complete_event;
	
	//--------------------------------------------------
	public void show()
	{
		// Restarting cancels any pending show_coroutine or running flyoffs.
		StopAllCoroutines();
		gameObject.SetActive(true);
		StartCoroutine(show_coroutine());
	}

	//--------------------------------------------------
	protected override void on_show_tweens_finished()
	{
		base.on_show_tweens_finished();
		
		if (m_show_power_up_extra_ball)
		{
			// The indicator sits on ball index StartingBalls - 1, so 3 starting balls uses index
			// 2.
			Transform ball = m_sprites_ball[MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.StartingBalls - 1].transform;

			m_display_power_up_extra_ball.transform.position = ball.position;
			
			NGUITools.SetActive(m_display_power_up_extra_ball, true);
			
			Choreography.Options options = new Choreography.Options()
			{
				ChoreographyOrigin	= ball,
				Text				= StringDefinitions.build_string(PlayerResourceType.LevelBalls, 1, 1)
			};
			
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffTextUp>(options);
			
			m_show_power_up_extra_ball = false;
		}
		
		if (m_ready_to_celebrate)
		{
			m_ready_to_celebrate = false;
			StartCoroutine(flyoffs_coroutine());
		}
	}

	//--------------------------------------------------
	protected override void on_dismiss_tweens_finished()
	{
		base.on_dismiss_tweens_finished();
		
		// Clearing the flags keeps a pending indicator or celebration from firing on a later show.
		NGUITools.SetActive(m_display_power_up_extra_ball, false);

		m_show_power_up_extra_ball		= false;
		m_ready_to_celebrate			= false;
	}

	//--------------------------------------------------
	private System.Collections.IEnumerator show_coroutine()
	{
		//wait until menu transition and preLaunch power ups show in PowerUpManager before populating
		do
		{
			// Always waits at least one physics step, then keeps waiting while a popup is active
			// or more than one pre-level power-up is pending.
			yield return new WaitForFixedUpdate();
		} while (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() ||
				 MonoBehaviourSingleton<PowerUpManager>.Instance.NumPendingPreLevelPowerUps > 1);

		//  Sometimes this value is null
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
		{
			yield break;
		}

		int starting_balls	= MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.StartingBalls;
		int current_balls	= MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelBalls);
		
		// Socket i shows when i is below starting balls, and ball i when i is below current balls;
		// for example, 3 and 2 show sockets 0 to 2 and balls 0 and 1. The socket array must be at
		// least as long as the ball array.
		for (int i = 0; i < m_sprites_ball.Length; i++)
		{
			NGUITools.SetActive(m_sprites_socket[i], i < starting_balls);
			NGUITools.SetActive(m_sprites_ball[i], i < current_balls);
		}
		
		m_background.width = m_background_widths[starting_balls - 1];
		
		play_tweens();
	}

	//--------------------------------------------------
	private System.Collections.IEnumerator flyoffs_coroutine()
	{
		int current_balls = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelBalls);
		
		// Flies balls from the last to the first, hiding each sprite one physics step after its
		// flyoff starts. It then waits one flyoff duration so the last flyoff can finish before
		// dismissing.
		for (int i = current_balls - 1; i >= 0; i--)
		{
			Choreography.Options options = new Choreography.Options()
			{
				BezierOptions = new BezierPath.Options()
				{
					Start	= m_sprites_ball[i].transform,
					End		= m_flyoff_ends[i]
				}
			};
			
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_flyoff<FlyoffScreenLevelBall>(options);
			
			yield return new WaitForFixedUpdate();
			
			NGUITools.SetActive(m_sprites_ball[i], false);
			
			yield return new WaitForSeconds(m_flyoff_delay);
		}
		
		float delay = MonoBehaviourSingleton<FlyoffManager>.Instance.get_flyoff_duration<FlyoffScreenLevelBall>(1);
		
		yield return new WaitForSeconds(delay);
		
		dismiss();

		if (on_celebration_flyoffs_complete_event != null)
		{
			on_celebration_flyoffs_complete_event();
		}
	}

	//--------------------------------------------------
	private void on_ball_state_changed_listener(BallState state)
	{
		// Any other state, or a missing level, dismisses the toast.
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
	private void on_level_celebration_explosion_start_listener()
	{
		// Reacts only to the last explosion.
		if (LevelCelebration.ExplosionsRemaining == 0)
		{
			m_ready_to_celebrate = true;
			
			show();
		}
	}

	//--------------------------------------------------
	private void on_player_resource_level_balls_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		// Only power-up activations show the extra ball indicator.
		if (source != PlayerResourceSource.PowerUpActivation)
		{
			return;
		}
		
		m_show_power_up_extra_ball = true;
		
		show();
	}
	
	//--------------------------------------------------
	private void on_world_pause_listener()
	{
		if (!LevelCelebration.IsPlaying)
		{
			// While paused the toast is moved to the upper UI layer; unpausing during play moves
			// it back down and hides it.
			NGUITools.SetLayer(gameObject, LayerDefinitions.UIUpper);
			show();
		}
	}

	//--------------------------------------------------
	private void on_world_unpause_listener()
	{
		if (MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.InPlay)
		{
			NGUITools.SetLayer(gameObject, LayerDefinitions.UILower);
			dismiss();
		}
	}

	//--------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		// Ball and socket sprites are taken in sorted order, so index i matches the i-th slot.
		m_sprites_ball		= SortingHelper.get_sorted_component_list<UISprite>(m_grid_balls, false);
		m_sprites_socket	= SortingHelper.get_sorted_component_list<UISprite>(m_grid_sockets, false);
		
		BallManager.on_ball_state_changed_event 			+= on_ball_state_changed_listener;
		LevelCelebrationExplosion.on_level_celebration_explosion_start_event += on_level_celebration_explosion_start_listener;
		Main.on_world_pause_event 							+= on_world_pause_listener;
		Main.on_world_unpause_event 						+= on_world_unpause_listener;
		PlayerResource.on_level_balls_changed_event 		+= on_player_resource_level_balls_changed_listener;
	}
}
