/*
 * Runs the ball lifecycle for a level as a small state machine. A ball waits at the paddle
 * (PendingLaunch), and a touch above or below the paddle picks DirectLaunch or InverseLaunch.
 * Holding or dragging shows a BallTrajectory preview, and release launches the ball (InPlay).
 * Balls are taken from the ResourceManager pool and handed back through remove_ball, and index 0
 * of the live list is the ball that gets launched. Listeners hooked up in Awake receive level,
 * resource, power-up and ball-lost events and decide when a new ball is readied or all balls are
 * cleared. Every state change is broadcast through on_ball_state_changed_event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class BallManager : MonoBehaviourSingleton<BallManager> {
	
	#region Inspector

	[SerializeField] private Transform	m_temp_object_container;
	[SerializeField] private BallTrajectory	m_ball_trajectory;
	/// <summary>
	/// This is the half-height of a dead zone around the paddle's launch center: a touch whose y
	/// offset lies within plus or minus this value picks neither launch direction.
	/// </summary>
	[SerializeField] private float	m_min_launch_touch_y;							// when touching below the paddle this is the min y value 
	[SerializeField] private ResourceID m_ball_resource_id;

	#endregion
	
	#region Static events

	public static event Action<BallState> on_ball_state_changed_event;

	#endregion

	#region Properties

	public BallState BallState { get; private set; }

	public int LostBallCount { get; private set; }

	public int PaddleBounces { get; private set; }

	public Ball LaunchBall {
		get {
			// Returns null when no ball is live.
			return m_spawned_balls.Count > 0 ? m_spawned_balls [0] : null;
		}
	}

	public DynamicDifficultyFloat BallAccelerationTime {
		get{ return m_ball_acceleration_time; }
	}

	#endregion

	#region Members

	private DynamicDifficultyFloat m_ball_acceleration_time;

	/// <summary>
	/// Live balls in spawn order. Index 0 is the ball that launch_ball fires and LaunchBall
	/// returns.
	/// </summary>
	private List<Ball>	m_spawned_balls = new List<Ball> (10);

	/// <summary>
	/// Set only while a hold or drag stays on the side of the dead zone that was chosen; a release
	/// launches only when it is true.
	/// </summary>
	private bool m_accept_launch_input;

	#endregion

	#region Public interface

	/// Gets the ball closest to the origin point.
	/// - origin: The position to find the closest ball from
	/// - y_min: If above -Inf, discard all balls below this point
	///
	/// Returns: The ball closest to the origin
	public Ball get_closest_object (Vector3 origin, float y_min = float.MinValue) {
		// The float.MinValue default skips filtering and searches the live list itself; any other
		// value makes FindAll build a new list of balls strictly above y_min.
		List<Ball> balls_to_search = (y_min > float.MinValue) ? 
									 m_spawned_balls.FindAll ( x => x.Position.y > y_min ) : 
									 m_spawned_balls;

		return GameHelper.calculate_closest<Ball> (origin, balls_to_search, float.MaxValue);
	}

	public void remove_ball (Ball ball) {
		if(ball == null) {
			return;
		}
		
		// The ball is hidden, its collider disabled and it is reset before it leaves the list and
		// goes back to the pool, so it is pooled inactive. Null is ignored.
		ball.Collider.enabled = false;
		ball.gameObject.SetActive(false);
		ball.reset();

		m_spawned_balls.Remove (ball);
		
		ResourceManager.Instance.return_to_pool(ball);
	}

	public void spawn_new_ball (Vector2 launch_vector) {
		// Extra balls are only added while a ball is in play. They launch at once and are
		// appended, so index 0 stays the first ball.
		if (BallState != BallState.InPlay) {
			return;
		}
		
		Ball ball = create_new_ball ();
		ball.launch (launch_vector, m_ball_acceleration_time.Value);
		m_spawned_balls.Add (ball);
	}
	
	/// <summary>
	/// Calls to this method are dropped from builds where neither UNITY_EDITOR nor DEBUG is
	/// defined. It skips the touch checks but still spends a ball.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public void debug_launch_ball (Vector2 launch_vector) {
		launch_ball (launch_vector);
	}

	#endregion
	
	#region Ball handling
	
	private void launch_ball () {
		m_accept_launch_input = false;
		m_ball_trajectory.gameObject.SetActive (false);

		Vector2 launch_vector = InputHandler.Instance.InputPosition - (Vector2)Paddle.Instance.LaunchTransformCenter.position;
		launch_ball (launch_vector);
	}

	private void launch_ball (Vector2 launch_vector) {
		// Needs a waiting ball at index 0, as placed there by prepare_for_launch; with no ball,
		// nothing is spent.
		if (m_spawned_balls.Count == 0) {
			return;
		}

		PlayerResourceManager.Instance.remove_amount (PlayerResourceType.LevelBalls, 1, PlayerResourceSource.BallLaunch);

		launch_vector.Normalize ();

		// Example: with the paddle at (0,0) and a touch at (3,-4) in InverseLaunch, the vector
		// normalizes to (0.6,-0.8) and flips to (-0.6,0.8), so a touch below the paddle sends the
		// ball up and mirrored.
		if (BallState == BallState.InverseLaunch) {
			launch_vector = -launch_vector;
		}

		Ball ball = m_spawned_balls [0];
		// create_new_ball leaves the collider off while the ball sits on the paddle; it is enabled
		// only here at launch.
		ball.Collider.enabled = true;
		ball.launch (launch_vector, m_ball_acceleration_time.Value);

		set_state (BallState.InPlay);
	}

	private void handle_release () {
		// A release outside the chosen side falls back to PendingLaunch, so the next touch picks a
		// direction again.
		if (!m_accept_launch_input) {
			set_state (BallState.PendingLaunch);
			return;
		}

		launch_ball ();
	}

	private void handle_new_touch () {
		// calculate vector and depending on the direction choose state
		Vector2 launch_vector = InputHandler.Instance.InputPosition - (Vector2)Paddle.Instance.LaunchTransformCenter.position;

		// Example with m_min_launch_touch_y = 1: y = -2 picks InverseLaunch, y = 2 picks
		// DirectLaunch, and y = 0.5 leaves the state unchanged.
		if (launch_vector.y < -m_min_launch_touch_y) {
			set_state (BallState.InverseLaunch);
		}
		else if (launch_vector.y > m_min_launch_touch_y) {
			set_state (BallState.DirectLaunch);
		}
	}

	#endregion

	#region Paddle input

	private void update_launch () {
		// When input is lost, the preview is hidden and the state drops back to PendingLaunch.
		if (InputHandler.Instance.InputState == InputState.NoInput) {
			m_ball_trajectory.gameObject.SetActive (false);
			set_state (BallState.PendingLaunch);
			m_accept_launch_input = false;
			return;
		}

		if (InputHandler.Instance.InputState == InputState.Release ||
			InputHandler.Instance.InputState == InputState.SwipeRelease) {
			handle_release (); 
			return;
		}

		if (InputHandler.Instance.InputState == InputState.NewTouch) {
			handle_new_touch ();
			return;
		}

		if (InputHandler.Instance.InputState == InputState.Hold ||
			InputHandler.Instance.InputState == InputState.Drag) {
			Vector2 launch_vector = InputHandler.Instance.InputPosition - (Vector2)Paddle.Instance.LaunchTransformCenter.position;

			if (BallState == BallState.DirectLaunch) {
				// Direct aiming accepts y at or above the dead-zone edge; inverse aiming needs y
				// strictly below the negative edge.
				m_accept_launch_input = (launch_vector.y >= m_min_launch_touch_y);
				m_ball_trajectory.gameObject.SetActive (m_accept_launch_input);

				if (m_accept_launch_input) {
					m_ball_trajectory.set_direction (new Vector2 (launch_vector.x, launch_vector.y));
                }
            }
			else if (BallState == BallState.InverseLaunch) {
				m_accept_launch_input = (launch_vector.y < -m_min_launch_touch_y);
				m_ball_trajectory.gameObject.SetActive (m_accept_launch_input);

				if (m_accept_launch_input) {
					// The preview is drawn with the negated vector so that it matches the
					// direction launch_ball will fire.
					m_ball_trajectory.set_direction (new Vector2 (-launch_vector.x, -launch_vector.y));
				}
			}
		}
	}

	#endregion
	
	#region Other

	private void prepare_for_launch () {
		// No new ball is readied while the level celebration plays.
		if(LevelCelebration.IsPlaying) {
			return;
		}

		set_state (BallState.PendingLaunch);
		Ball ball = create_new_ball ();
		m_spawned_balls.Add (ball); // ball that is waiting to be launched
		m_accept_launch_input = false;

		// PaddleBounces restarts with each readied ball; on_ball_lost_listener adds each lost
		// ball's bounces to it.
		PaddleBounces = 0;
	}

	private Ball create_new_ball () {
		Ball result = ResourceManager.Instance.create<Ball> (m_ball_resource_id, m_temp_object_container);
		result.transform.position = Paddle.Instance.LaunchTransformCenter.position;
		result.Collider.enabled = false;

		result.gameObject.SetActive (true);
		
		return result;
	}

	private void remove_all_balls (bool spawn_visual_effect = false) {
		// Always takes index 0, because remove_ball shrinks the list. The state then returns to
		// Idle.
		while (m_spawned_balls.Count > 0) {
			Ball ball = m_spawned_balls[0];

			if (spawn_visual_effect) {
				VisualEffectsManager.Instance.spawn_visual_effect(VisualEffectMurderType.Explosion_01, ball.Position);
			}

			remove_ball(ball);
		}

		set_state (BallState.Idle);
	}
		
	private void set_state (BallState state) {
		// A repeated state is ignored, so listeners only hear real changes.
		if (BallState == state) {
			return;
		}
		
		BallState = state;

		if (BallState == BallState.PendingLaunch) {
			// A full garbage collection is forced each time a ball starts waiting for launch.
			GC.Collect();
		}

		if (on_ball_state_changed_event != null) {
			on_ball_state_changed_event (BallState);
		}
	}

	#endregion

	#region MonoBehaviour

	private void Update () {
		if (LevelManager.Instance.CurrentLevel == null || Main.IsWorldPaused || LevelCelebration.IsPlaying) {
			return;
		}

		// Only the three launch states read input; InPlay, Idle and Lost do nothing here.
		switch (BallState) {
		case BallState.PendingLaunch:
		case BallState.DirectLaunch:
		case BallState.InverseLaunch:
			update_launch ();
			break;
		}
	}

	#endregion

	#region Callbacks

	private void on_ball_lost_listener (Ball ball) {
		LostBallCount++;
		// The bounce count is read before remove_ball resets the ball.
		PaddleBounces += ball.PaddleBounces;

		this.remove_ball (ball);

		// While other balls are still in play, the round goes on.
		if (m_spawned_balls.Count > 0) {
			return;
		}

		if (PlayerResourceManager.Instance.has_amount(PlayerResourceType.LevelBalls, 1)) {
			prepare_for_launch ();
		}
		else {
			// Lost is set and then immediately replaced by Idle, so listeners receive both events
			// in order. The manager ends idle, where
			// on_player_resource_level_balls_changed_listener can ready a ball if balls are added
			// later.
			set_state (BallState.Lost);
			set_state (BallState.Idle);
		}
	}

	private void on_level_celebration_explosion_start_listener () {
		this.remove_all_balls (true);
	}

	private void on_level_setup_start_listener() {
		this.LostBallCount = 0;

		this.m_ball_trajectory.gameObject.SetActive(false);
		
		// Registering rolls a new acceleration time between the easy and hard values; until then,
		// Value reads 0.
		this.m_ball_acceleration_time.register(this);
	}

	private void on_level_quit_listener(LevelQuitSource source) {
		this.remove_all_balls (false);
	}

	private void on_player_resource_level_balls_changed_listener(int amount, int delta, PlayerResourceSource source) {
		if (LevelManager.Instance.CurrentLevel == null) {
			return;
		}

		// A ball is readied when balls become available while idle, unless pre-level power-ups are
		// still pending; in that case on_pre_level_power_ups_activated_listener readies it.
		if (amount > 0 && BallState == BallState.Idle && !PowerUpManager.Instance.HasPendingPreLevelPowerUps) {
			this.prepare_for_launch();
		}
		else if (amount == 0 && source == PlayerResourceSource.DebugMenu) {
			this.remove_all_balls(false);
		}
	}
	
	private void on_pre_level_power_ups_activated_listener() {
		if(BallState == BallState.Idle) {
			this.prepare_for_launch();
		}
	}
	
	#endregion

	#region MonoBehaviourSingleton

	private void Awake (){
		Instance = this;
		
		// The easy, hard and assist-point settings come from ABVariables. The value reads 0 until
		// it is registered in on_level_setup_start_listener.
		this.m_ball_acceleration_time = new DynamicDifficultyFloat (
			"BallAccelerationTime",
			ABVariables.BALL_SPEED_TIMER_ASSIST_POINTS.Value,
			ABVariables.BALL_SPEED_TIMER_EASY.Value,
			ABVariables.BALL_SPEED_TIMER_HARD.Value);
		
		// These static subscriptions drive every state change that does not come from Update.
		Ball.on_ball_lost_event += on_ball_lost_listener;
		LevelCelebrationExplosion.on_level_celebration_explosion_start_event += this.on_level_celebration_explosion_start_listener;
		LevelManager.on_level_setup_start_event += this.on_level_setup_start_listener;
		LevelManager.on_level_quit_event += this.on_level_quit_listener;
		PlayerResource.on_level_balls_changed_event += this.on_player_resource_level_balls_changed_listener;
		PowerUpManager.on_pre_level_power_ups_activated_event += this.on_pre_level_power_ups_activated_listener;
	}

	#endregion
}
