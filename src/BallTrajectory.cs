/*
 * Draws the aim preview for a launch. set_direction casts a circle from the paddle's launch center
 * and builds a path that bounces at most once off the first world bound or world object it hits.
 * The path goes to the line renderer and to the child BallTrajectoryPip objects, which move along
 * it and fade near its end. The preview's tint follows the ball power-ups toggled before launch;
 * these are kept as a flag set that is cleared once a ball is in play or the manager goes idle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class BallTrajectory : MonoBehaviour {
	#region Private types
	
	[System.Serializable]
	private class PowerUpDefinition {
		#region Inspector
		
		[SerializeField] private PowerUpBall.EffectType	m_power_up_effect_type;
		[SerializeField] private Color					m_color;
		
		#endregion
		
		public PowerUpBall.EffectType PowerUpEffectType {
			get{ return m_power_up_effect_type; }
		}
		
		public Color Color {
			get{ return m_color; }
		}
	}
	
	#endregion

	#region Inspector
	
	[SerializeField] private LineRenderer m_line_renderer;
	[SerializeField] private float m_circle_cast_radius;
	[SerializeField] private float m_duration;
	[SerializeField] private float m_max_distance;
	[SerializeField] private float m_fade_distance;
	[SerializeField] private PowerUpDefinition[]	m_power_up_visuals;

	#endregion

	#region Members
	
	/// <summary>
	/// Combined flags of the toggled ball power-ups. Because they are combined with XOR, toggling
	/// the same effect twice removes it.
	/// </summary>
	private PowerUpBall.EffectType m_preview_power_up_effects;
	
	private BallTrajectoryPip[]		m_pips;

	#endregion
	
	#region Control
	
	public void set_direction(Vector2 direction) {
		// disable raycasts on triggers
		bool current_setting = Physics2D.raycastsHitTriggers;
		// Trigger colliders are excluded from the cast, and the global setting is restored at the
		// end so other physics queries see it unchanged.
		Physics2D.raycastsHitTriggers = false;
		
		direction.Normalize();

		Vector2 start = Paddle.Instance.LaunchTransformCenter.position;

		List<Vector3> points = new List<Vector3>(3);
		points.Add(start);
		
		LayerMask mask = (1 << LayerDefinitions.WorldBounds | 1 << LayerDefinitions.WorldObject);
		RaycastHit2D hit = Physics2D.CircleCast(start, this.m_circle_cast_radius, direction.normalized, m_max_distance, mask);

		float fade_distance_override = 0;
		
		if (hit.collider != null) {
			
			// Example with m_max_distance = 10: a hit at fraction 0.4 is 4 units away, which
			// leaves 6 units to draw past the bounce, so the path is about 10 long either way.
			float distance = hit.fraction * m_max_distance;
			fade_distance_override = m_max_distance - distance;

			points.Add (hit.centroid);

			Vector2 normal = hit.normal;

			// Fix world object normals
			if (hit.collider.gameObject.layer == LayerDefinitions.WorldObject) {
				WorldObjectBase world_object = hit.collider.gameObject.GetComponent<WorldObjectBase> ();
				normal = CollisionHelper.fix_world_object_normal (world_object, hit, direction);
			}

			// Verify the trajectory should bounce (as large power ups may come in from under)
			if (Vector2.Dot (normal, direction) < 0) {
				direction = MathHelper.reflect(direction, normal);
			}

			// Calculate reflect point.
			points.Add (hit.centroid + (direction * fade_distance_override));
		} else {
			// Since nothing was hit just go max distance.
			points.Add (start + (direction * m_max_distance));
		}
		
		if(m_line_renderer != null) {
			m_line_renderer.SetVertexCount(points.Count);
			for(int i = 0; i < points.Count; i++) {
				m_line_renderer.SetPosition(i, points[i]);
			}
		}
		
		// The fade begins at whichever comes earlier: the start of the bounce segment or
		// m_fade_distance before the end. With 10, a remainder of 6 and a fade of 2, this passes
		// 4; with no hit it passes 10 - 2 = 8.
		this.set_waypoints(points, m_max_distance - Mathf.Max(fade_distance_override, m_fade_distance));
		
		// reset raycasts on triggers
		Physics2D.raycastsHitTriggers = current_setting;
	}
	
	#endregion
	
	#region Helper functions

	private void set_waypoints(List<Vector3> points, float distance) {
		if(this.m_pips == null) {
			// The pips are gathered once, sorted, and given start times spread evenly over
			// m_duration: five pips with a duration of 1 start at 0, 0.25, 0.5, 0.75 and 1.
			this.m_pips = SortingHelper.get_sorted_component_list<BallTrajectoryPip>(this, false);
			for(int i = 0; i < this.m_pips.Length; ++i) {
				this.m_pips[i].init(this.m_duration * i / (this.m_pips.Length - 1));
			}
		}
		
		// The tint is the entry whose effect type equals the whole combined flag set exactly.
		Color color = Array.Find(this.m_power_up_visuals, x => x.PowerUpEffectType == this.m_preview_power_up_effects).Color;

		// Distances become fractions of m_max_distance: a distance of 4 with a fade of 2 gives a
		// fade window from 0.4 to 0.6.
		float fade_percent_start = distance / m_max_distance;
		float fade_percent_end = (distance + m_fade_distance) / m_max_distance;
		
		for(int i = 0; i < this.m_pips.Length; ++i) {
			this.m_pips[i].set_values(points, this.m_duration, fade_percent_start, fade_percent_end, color);
		}
	}

	#endregion
	
	#region Callback

	private void on_ball_state_changed_listener (BallState ball_state) {
		if (ball_state == BallState.InPlay || ball_state == BallState.Idle) {
			this.m_preview_power_up_effects = PowerUpBall.EffectType.None;
		}
	}
	
	private void on_power_up_toggled_listener(PowerUpBase power_up, bool active) {
		PowerUpBall power_up_ball = power_up as PowerUpBall;
		
		if(power_up_ball == null) {
			return;
		}
		
		this.m_preview_power_up_effects ^= power_up_ball.Effect;
	}

	#endregion
	
	#region MonoBehaviour

	private void Awake(){
		BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
		PowerUpManager.on_power_up_toggled_event += this.on_power_up_toggled_listener;
	}

	private void OnDestroy(){
		BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
		PowerUpManager.on_power_up_toggled_event -= this.on_power_up_toggled_listener;
	}
	
	#endregion
}
