/*
 * A pooled 2D ball that moves itself. FixedUpdate advances it by its base velocity and reflects it
 * off the left, right and top edges computed in Awake. OnCollisionEnter2D sends each hit to a
 * paddle, world-object or projectile handler by layer. World-object hits are only queued, and the
 * next Update applies damage, reflects, and reverses the ball if it still faces an occupied cell;
 * FixedUpdate holds the ball still while that queue is non-empty. Speed climbs from minimum to
 * maximum over the ball's lifetime, and each bounce gets random jitter or steering toward a target
 * before being clamped away from horizontal. Stacked power-up flags set the damage bonus and the
 * visuals shown, and a drop below the fail zone resets the ball to idle and raises
 * on_ball_lost_event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(CircleCollider2D))]
public class Ball : MovingObjectBase, IPoolResource
{
	#region Sub Classes
	[System.Serializable]
	private class PowerUpDefinition // Stored in inspector
	{
		[SerializeField] private PowerUpBall.EffectType m_power_up_effect_type = PowerUpBall.EffectType.None;
		[SerializeField] private GameObject m_visual_idle = null;
		[SerializeField] private GameObject m_visual_in_play = null;
		[SerializeField] private TrailRenderer m_trail_renderer = null;
		[SerializeField] private GameObject m_behaviour = null;

		public enum State
		{
			Inactive,
			Idle,
			InPlay
		}
		#region Properties
		public PowerUpBall.EffectType PowerUpEffectType
		{
			get
			{
				return m_power_up_effect_type;
			}
		}
		public GameObject VisualInPlay
		{
			get
			{
				return m_visual_in_play;
			}
		}
		public GameObject VisualIdle
		{
			get
			{
				return m_visual_idle;
			}
		}
		public GameObject Behaviour
		{
			get
			{
				return m_behaviour;
			}
		}
		#endregion // Properties
		#region Embedded Methods
		public void toggle(State state)
		{
			// Both visuals are dereferenced without a null check, so each entry needs both
			// assigned; only the behaviour and the trail are optional.
			m_visual_idle.SetActive(state == State.Idle);
			m_visual_in_play.SetActive(state == State.InPlay);

			if (m_behaviour != null)
			{
				m_behaviour.SetActive(state == State.InPlay);
			}

			toggle_trail_renderer(state == State.InPlay);
		}
		/// <summary>
		/// Hides the trail by setting its time to zero rather than disabling it. The first call
		/// captures the inspector time into m_trail_time, so later activations restore that length.
		/// </summary>
		public void toggle_trail_renderer(bool active)
		{
			if (m_trail_renderer == null)
			{
				return;
			}

			if (m_trail_time == -1f)
			{
				m_trail_time = m_trail_renderer.time;
			}

			m_trail_renderer.time = active ? m_trail_time : 0f;
		}
		#endregion // Embedded Methods
		/// <summary>
		/// -1 means the trail time has not been captured yet.
		/// </summary>
		private float m_trail_time = -1f;
	}
	#endregion // Sub Classes
	#region Constants
	/// <summary>
	/// Distance in world units probed ahead of the ball after queued collisions are resolved, to
	/// detect a ball still pointing into an object.
	/// </summary>
	private const float STUCK_DISTANCE_THRESHOLD = 0.05f;
	#endregion // Constants
	#region Event Handlers
	/// <summary>
	/// Static, so one subscription hears every ball. It is raised after reset, so handlers see the
	/// ball already idle at the origin.
	/// </summary>
	public static event Action<Ball> on_ball_lost_event;
	#endregion // Event Handlers
	#region Exposed Variables
	/// <summary>
	/// Evaluated at t in [0,1] to blend between the minimum and maximum speed.
	/// </summary>
	[SerializeField] private AnimationCurve m_acceleration_curve = null;
	/// <summary>
	/// Minimum angle in degrees between the outgoing direction and horizontal after a paddle
	/// bounce; the next field is the same for other reflections.
	/// </summary>
	[SerializeField] private float m_minimum_paddle_bounce_angle;
	[SerializeField] private float m_minimum_world_object_angle;
	[SerializeField] private float m_max_bounce_angle_adjustment;
	/// <summary>
	/// Seconds. m_bounce_adjustment_time is reset to this on launch and on each paddle bounce, then
	/// counts down every Update; assistance needs it above zero, and random jitter applies once it
	/// reaches zero.
	/// </summary>
	[SerializeField] private float m_bounce_angle_adjustment_delay;
	[SerializeField] private float m_max_assistance_angle;
	[SerializeField] private int m_assistance_threshold;
	[SerializeField] private int m_assistance_threshold_angle;
	[SerializeField] private int m_damage_base;
	[SerializeField] private bool m_debug_lines;
	/// <summary>
	/// The entry whose type is None is the one shown while the ball is idle with no effects.
	/// </summary>
	[SerializeField] private PowerUpDefinition[] m_power_up_visuals = null;
	#endregion // Exposed Variables
	#region Internal Variables
	/// <summary>
	/// Filled by physics callbacks and drained in Update, so each object is damaged once per frame.
	/// </summary>
	private List<Collision2D> m_pending_collisions = new List<Collision2D>(4);
	/// <summary>
	/// Set when FixedUpdate reflects off an edge, then consumed in Update for sound, effect and
	/// angle correction.
	/// </summary>
	private Vector3? m_last_world_impact = null;
	private Rigidbody2D m_rigidbody;
	private float m_acceleration_time;
	
	private float m_min_speed;
	private float m_max_speed;
	private float m_speed;
	private float m_lifetime;
	private float m_radius;
	/// <summary>
	/// All bounds are inset by the radius, so they can be compared directly with the ball's centre.
	/// </summary>
	private float m_max_x;
	private float m_min_x;
	private float m_max_y;
	private float m_min_y;
	private float m_bounce_adjustment_time;
	private bool m_is_idle;
	/// <summary>
	/// When set by a magnetic paddle catch, FixedUpdate pins the ball to this transform plus
	/// m_target_offset.
	/// </summary>
	private Transform m_target;
	private Vector3 m_target_offset = Vector2.zero;
	private PowerUpBall.EffectType m_active_power_up_effects = PowerUpBall.EffectType.None;
	private PowerUpBall.EffectType m_preview_power_up_effects = PowerUpBall.EffectType.None;
	#endregion // Internal Variables
	#region Exposeds
	/// <summary>
	/// Incremented on paddle, edge and non-damaging object bounces, and zeroed when a hit removes
	/// HP. add_bounce_adjustment compares it with m_assistance_threshold.
	/// </summary>
	public int BouncesSinceDamagedObject
	{
		get;
		private set;
	}
	public int DamageModifier
	{
		get;
		private set;
	}
	public int ResourceID
	{
		get;
		set;
	}
	public int PaddleBounces
	{
		get;
		private set;
	}
	public CircleCollider2D Collider
	{
		get;
		private set;
	}
	public int DamageTotal
	{
		get
		{
			// For example, a base of 1 with modifier 2 gives 3.
			return m_damage_base + DamageModifier;
		}
	}
	#endregion // Exposed
	#region Methods
	public void apply_power_up(PowerUpBall power_up)
	{
		// The damage bonus is raised only when the effect bit is new, and it takes the maximum
		// rather than a sum: power-ups with damage 2 and 3 give 3.
		if ((m_active_power_up_effects & power_up.Effect) == PowerUpBall.EffectType.None)
		{
			DamageModifier = Mathf.Max(DamageModifier, power_up.Damage);
		}

		m_active_power_up_effects |= power_up.Effect;

		// An entry is put in play only when its type equals the whole mask. With two effects
		// combined, only an entry whose type equals that combination matches; otherwise every
		// entry is hidden.
		Array.ForEach(m_power_up_visuals, x => x.toggle(x.PowerUpEffectType == m_active_power_up_effects ? PowerUpDefinition.State.InPlay : PowerUpDefinition.State.Inactive));
	}
	public bool is_power_up_active(PowerUpBall power_up)
	{
		return (m_active_power_up_effects & power_up.Effect) != PowerUpBall.EffectType.None;
	}
	/// <summary>
	/// Passing is_attached keeps the lifetime, so a ball released from a magnetic paddle keeps its
	/// accelerated speed.
	/// </summary>
	public void launch(Vector2 direction, float acceleration_time, bool is_attached = false)
	{
		if (!is_attached)
		{
			m_lifetime = 0f;
		}

		m_is_idle = false;
		m_target = null;
	    Collider.enabled = true;
		m_acceleration_time = acceleration_time;
		m_base_velocity = direction.normalized;
		evaluate_speed();
		m_bounce_adjustment_time = m_bounce_angle_adjustment_delay;
		PaddleBounces = 0;
		m_preview_power_up_effects = PowerUpBall.EffectType.None;
		// Clears the idle preview and switches the visuals to the actually active effects.
		Array.ForEach(m_power_up_visuals, x => x.toggle(x.PowerUpEffectType == m_active_power_up_effects ? PowerUpDefinition.State.InPlay : PowerUpDefinition.State.Inactive));

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.EventBallLaunchedDefault, 0f);
	}
	/// <summary>
	/// Returns the ball to idle at the origin with no effects, showing the None entry's idle
	/// visual. m_target and the collider are left alone; launch restores them.
	/// </summary>
	public void reset()
	{
		m_pending_collisions.Clear();
		m_transform.position = Vector2.zero;
		m_base_velocity = Vector2.zero;
		m_speed = 0f;
		m_lifetime = 0f;
		m_is_idle = true;
		DamageModifier = 0;

		foreach (PowerUpDefinition visuals in m_power_up_visuals)
		{
			if (visuals.PowerUpEffectType == PowerUpBall.EffectType.None)
			{
				visuals.toggle(PowerUpDefinition.State.Idle);
			}
			else
			{
				visuals.toggle(PowerUpDefinition.State.Inactive);
			}
		}

		m_active_power_up_effects = PowerUpBall.EffectType.None;
		m_preview_power_up_effects = PowerUpBall.EffectType.None;
	}
	/// <summary>
	/// t is lifetime over acceleration time, capped at 1. Lifetime 1 s with a 4 s acceleration
	/// gives t 0.25 and speed = Lerp(min, max, curve(0.25)). A non-positive acceleration time keeps
	/// t at 0. A zero velocity normalizes to zero and stays zero.
	/// </summary>
	private void evaluate_speed()
	{
		float t = 0f;

		if (m_acceleration_time > 0f)
		{
			t = Mathf.Min(m_lifetime / m_acceleration_time, 1f);
		}

		m_speed = Mathf.Lerp(m_min_speed, m_max_speed, m_acceleration_curve.Evaluate(t));
		m_base_velocity.Normalize();
		m_base_velocity *= m_speed;
	}
	/// <summary>
	/// Measures the angle from the horizontal axis on the side the ball is heading. If it is
	/// shallower than the minimum, the direction is replaced by one exactly at the minimum, keeping
	/// both signs. With a 20° minimum, a ball heading right at 10° upward becomes (cos 20°, sin
	/// 20°) scaled by speed. For the paddle, any downward velocity is also rewritten this way,
	/// keeping its y sign.
	/// </summary>
	private void constrain_bounce_angle(bool is_paddle = false)
	{
		Vector2 axis = Vector2.right;

		if (m_base_velocity.x < 0f)
		{
			axis = -axis;
		}

		float min_angle = is_paddle ? m_minimum_paddle_bounce_angle : m_minimum_world_object_angle;
		float min_angle_radians = min_angle * Mathf.Deg2Rad;
		float curr_angle_radians = Mathf.Acos(Vector2.Dot(m_base_velocity.normalized, axis));

		if (curr_angle_radians < min_angle_radians ||
			(is_paddle && m_base_velocity.y < 0f))
		{
			// Unity's Mathf.Sign returns 1 for zero, so a perfectly horizontal velocity is turned
			// upward.
			float velocity_sign_y = Mathf.Sign(m_base_velocity.y);

			m_base_velocity.x = Mathf.Cos(min_angle_radians);
			m_base_velocity.y = Mathf.Sin(min_angle_radians) * velocity_sign_y;

			if (axis.x < 0f)
			{
				m_base_velocity.x = -m_base_velocity.x;
			}

			// The rewritten direction has unit length, so it is scaled back to the current speed.
			m_base_velocity *= m_speed;
		}
	}
	private void on_fail_zone()
	{
		reset();

		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.EventBallLost, 0f);

		if (on_ball_lost_event != null)
		{
			on_ball_lost_event(this);
		}
	}
	private void handle_collision_paddle(Collision2D collision)
	{
		if (m_base_velocity.y > 0f)
		{
			// Ignore collisions with the paddle while moving upwards
			return;
		}

		// A ball whose centre has sunk below the paddle top is lifted to a quarter radius above it
		// before bouncing.
		if (Position.y < MonoBehaviourSingleton<Paddle>.Instance.ColliderTop)
		{
			var fixed_position = Position;
			fixed_position.y = MonoBehaviourSingleton<Paddle>.Instance.ColliderTop + m_radius * 0.25f;
			Position = fixed_position;
		}

		// Magnetic catch: the collider is turned off and FixedUpdate follows the launch transform
		// at the current horizontal offset until launch re-enables the collider and clears the
		// target.
		if (MonoBehaviourSingleton<Paddle>.Instance.IsMagnetic)
		{
			Collider.enabled = false;
			m_target = MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter;
			m_target_offset = new Vector3(m_transform.position.x - m_target.position.x, 0f, 0f);

			Array.ForEach(m_power_up_visuals, x => x.toggle_trail_renderer(false));
		}
		else
		{
            // The outgoing direction comes from the paddle's normal at the ball's position, then
            // gets jitter or assistance, then the paddle minimum angle.
            var normal = MonoBehaviourSingleton<Paddle>.Instance.get_impact_normal(Position);
			m_base_velocity = normal * m_speed;
            
            add_bounce_adjustment();
            constrain_bounce_angle(true);

			m_bounce_adjustment_time = m_bounce_angle_adjustment_delay;
			PaddleBounces++;
			BouncesSinceDamagedObject++;
			// Rescales the new direction to the speed for the current lifetime.
			evaluate_speed();
		}
	}
	private void handle_collision_world_object(Collision2D collision)
	{
		Cell cell = CollisionHelper.get_collision_cell(collision);
		Vector2 normal = collision.contacts[0].normal;

		// A normal with both components nonzero means a corner hit. The neighbouring cells in the
		// normal's x and y directions are looked up from the collided cell.
		if (!Mathf.Approximately(normal.x, 0f) &&
			!Mathf.Approximately(normal.y, 0f))
		{
			// If the ball hit a corner of the object
			int side_x = (int)Mathf.Sign(normal.x);
			int side_y = (int)Mathf.Sign(normal.y);
			
			WorldObjectBase adjacent_cell_world_object_x = LevelCells.get_world_object(cell.Column + side_x, cell.Row);
			WorldObjectBase adjacent_cell_world_object_y = LevelCells.get_world_object(cell.Column, cell.Row + side_y);
			WorldObjectBase collided_world_object = collision.collider.GetComponent<WorldObjectBase>();

			if (adjacent_cell_world_object_x != null &&
				adjacent_cell_world_object_y != null &&
				adjacent_cell_world_object_x != collided_world_object &&
				adjacent_cell_world_object_y != collided_world_object)
			{
				// Ignore corners that are shared by multiple tiles and not the main collided/hit tile
				return;
			}
		}

		bool should_reflect = true;

		if (collision.collider is BoxCollider2D)
		{
			// Snap the normal to the nearest axis to avoid pseudo angles on box collisions
			normal = MathHelper.nearest_axis(normal);
			// After snapping, the hit is queued only if the ball moves into that face.
			should_reflect = Vector2.Dot(normal, m_base_velocity.normalized) < 0f;
		}

		// Important Note: Set up the processing for later handling in the Update() loop so we don't damage the world object more than once per Update since base velocity is modified when attempting to reflect the ball which would kick off additional world object collisions and damage (and worse yet/potentially get stuck inside a world object!)
		if (should_reflect)
		{
			m_pending_collisions.Add(collision);
		}
	}
	private void handle_collision_world_bounds(Collision2D collision)
	{
		// Reflection off the world bounds is handled in FixedUpdate()
	}
	private void handle_collision_projectile(Collision2D collision)
	{
		ProjectileBase projectile = collision.gameObject.GetComponent<ProjectileBase>();

		if (projectile == null)
		{
			return;
		}

		// Reflects when the projectile survives its own damage, or when it asks for reflection and
		// the ball has no damage bonus, and in either case only if the ball is moving into it.
		// Damage is applied regardless.
		bool should_reflect = (!projectile.DestroyOnApplyDamage || (projectile.ShouldBallReflect && DamageModifier == 0)) && Vector2.Dot(collision.contacts[0].normal, m_base_velocity) < 0f;

		var damage_data = new DamageEventData
		{
			Culprit = this,
			Amount = DamageTotal,
			Direction = projectile.Position - m_transform.position,
			Normal = collision.contacts[0].normal
		};

		projectile.apply_damage(damage_data);

		if (should_reflect)
		{
			reflect_off_normal(collision.contacts[0].point, collision.contacts[0].normal);
		}
	}
	/// <summary>
	/// No change on boss levels. While the timer runs and there are too few undamaging bounces,
	/// there is also no change. Once the timer has expired, the velocity is rotated by a random
	/// ±max angle. Otherwise it is turned toward the closest object by up to the assistance angle;
	/// RotateTowards with a zero magnitude delta keeps the speed.
	/// </summary>
	private void add_bounce_adjustment()
	{
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType == LevelType.DestroyBoss)
		{
			// No adjustments for boss levels
			return;
		}

		if (m_bounce_adjustment_time > 0f && BouncesSinceDamagedObject < m_assistance_threshold)
		{
			// Assistance only kicks in after enough bounces without damaging an object
			return;
        }

		Vector2 bounce_modified;

		if (m_bounce_adjustment_time <= 0f)
		{
			// No assistance
			float angle_adjust_degrees = UnityEngine.Random.Range(-m_max_bounce_angle_adjustment, m_max_bounce_angle_adjustment);
			bounce_modified = MathHelper.rotate(m_base_velocity, angle_adjust_degrees * Mathf.Deg2Rad);
		}
		else
		{
			// Assistance mode
			WorldObjectBase closest_world_object = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_closest_object(m_transform.position, m_base_velocity, Vitality.One, m_assistance_threshold_angle);

			if (closest_world_object == null)
			{
				return;
			}

			Vector3 path_to_closest_world_object = closest_world_object.Center - Position;
			float angle_adjust_degrees = UnityEngine.Random.Range(0f, m_max_assistance_angle);
			bounce_modified = Vector3.RotateTowards(m_base_velocity, path_to_closest_world_object, angle_adjust_degrees * Mathf.Deg2Rad, 0f);
		}

		// Prevents some cases where the ball gets stuck in a corner due to recursive bounces causing ball to go backwards and get stuck between corners between two objects
		if (Mathf.Sign(m_base_velocity.x) == Mathf.Sign(bounce_modified.x) &&
			Mathf.Sign(m_base_velocity.y) == Mathf.Sign(bounce_modified.y))
		{
			m_base_velocity = bounce_modified;
		}
	}
	private void handle_pending_collisions()
	{
		// Counts down every frame, even when nothing is queued.
		m_bounce_adjustment_time -= Time.deltaTime;

		if (m_pending_collisions.Count == 0)
		{
			return;
		}

		// Every queued hit fixes its normal against the velocity from before any of them was
		// processed, even after earlier ones have reflected the ball.
		Vector2 original_velocity = m_base_velocity;
		
		foreach (var collision in m_pending_collisions)
		{
			// Since we're processing the collisions after physics impact, just in case the world object collided is now inactive, ignore it
			if (!collision.gameObject.activeInHierarchy)
			{
				continue;
			}

			Vector2 collision_normal = collision.contacts[0].normal;
			bool should_reflect = true;
			bool damage_applied = false;
			WorldObjectBase world_object = collision.gameObject.GetComponent<WorldObjectBase>();

			damage_applied = do_world_object_damage(world_object, collision, original_velocity, ref should_reflect, ref collision_normal);

			if (!damage_applied)
			{
				continue;
			}
					
			if (should_reflect)
			{
				reflect_off_normal(collision.contacts[0].point, collision_normal);
			}
		}

		// Fixes some rare cases of infinite reflection in corner of two world objects if two back to back reflects occur/still get stuck after modifing the ball velocity and everything else to only process damage/effects once --- if it still gets stuck, lets just basically start over by revert the new (hopefully invalid) velocity change
		Vector2 velocity_normalized = m_base_velocity / m_speed;
		Cell cell_forward = LevelCells.get_cell((Vector2)Position + velocity_normalized * STUCK_DISTANCE_THRESHOLD);

		if (cell_forward != null && (cell_forward.WorldObject != null || cell_forward.PendingWorldObject != null))
		{
			// Reject hitting a cell directly forward if the cell has a world object
			int layer_mask = 1 << LayerDefinitions.WorldObject;
			RaycastHit2D hit = Physics2D.CircleCast((Vector2)Position + velocity_normalized * 0.01f, m_radius, velocity_normalized, STUCK_DISTANCE_THRESHOLD, layer_mask);

			if (hit.collider != null)
			{
				m_base_velocity = -original_velocity; // Eh, we tried and failed, just bounce it back
			}
		}
		
		// Clearing the queue lets FixedUpdate resume moving the ball.
		m_pending_collisions.Clear();
	}
	/// <summary>
	/// Returns false only when the collider has no WorldObjectBase; otherwise it applies or dooms
	/// damage and returns true, with reflect and collision_normal as outputs.
	/// </summary>
	private bool do_world_object_damage(WorldObjectBase world_object, Collision2D collision, Vector3 original_velocity, ref bool reflect, ref Vector2 collision_normal)
	{
		if (world_object == null)
		{
			return false;
		}

		collision_normal = CollisionHelper.fix_world_object_normal(world_object, collision, original_velocity);

		var damage_data = new DamageEventData
		{
			Culprit = this,
			Amount = DamageTotal,
			Direction = m_base_velocity,
			Normal = collision_normal,
			ContactPoint = collision.contacts[0].point
		};

		int previous_world_object_health = world_object.CurrentHP;
		// Uses HP from before the hit: HP 2 against DamageTotal 3 is lethal.
		bool is_lethal_hit = (world_object.CurrentHP - DamageTotal) <= 0;

		// Only a ball without a damage bonus dooms the object; a boosted ball applies damage
		// directly.
		if (is_lethal_hit && world_object.ShouldDoomOnLethalDamage && DamageModifier == 0)
		{
			// Doom the object on a lethal hit
			MonoBehaviourSingleton<WorldObjectManager>.Instance.doom_world_object(world_object, damage_data.DamageType);
		}
		else
		{
			world_object.apply_damage(damage_data);
		}

		if (world_object.Vitality >= Vitality.One)
		{
			// Pass through the object when the damage modifier reaches its vitality and it was destroyed
			reflect = DamageModifier < (int) world_object.Vitality || world_object.CurrentHP > 0;
		}

		if (previous_world_object_health > world_object.CurrentHP)
		{
			// Lost health, reset counter
			BouncesSinceDamagedObject = 0;
		}
		else
		{
			// Did not lose health, increment counter
			BouncesSinceDamagedObject++;
		}

		if (reflect)
		{
			// Only reflect when moving into the surface
			reflect = Vector2.Dot(collision_normal, m_base_velocity.normalized) < 0f;
		}

		return true;
	}
	private void reflect_off_normal(Vector3 collision_contact_point, Vector3 collision_normal)
	{
		// Reflects, then adjusts, then constrains with the world-object minimum angle; the contact
		// point is not read.
		m_base_velocity = MathHelper.reflect(m_base_velocity, collision_normal);
		add_bounce_adjustment();
		constrain_bounce_angle();
	}
	/// <summary>
	/// Calls are compiled out unless DEBUG is defined, and are also gated by m_debug_lines.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")] private void debug_draw_velocity(Vector2 position, Color color)
	{
		if (m_debug_lines)
		{
			Debug.DrawRay(position, m_base_velocity * 0.25f, color, 2.5f);
		}
	}
	[System.Diagnostics.Conditional("DEBUG")] private void debug_draw_lines(Vector2 collision_position, Vector2 collision_normal)
	{
		if (m_debug_lines)
		{
			Debug.DrawRay(collision_position, collision_normal * 2.5f, Color.magenta, 2.5f);
		}
	}
	private void on_power_up_toggled_listener(PowerUpBase power_up, bool active)
	{
		// Only an active, idle ball previews power-ups.
		if (!gameObject.activeSelf || !m_is_idle)
		{
			return;
		}

		PowerUpBall power_up_ball = power_up as PowerUpBall;

		if (power_up_ball == null)
		{
			return;
		}

		// XOR flips the toggled effect, then the OR restores the bit of every ball power-up still
		// active. Visuals are shown idle only for the entry whose type equals the whole preview
		// mask.
		m_preview_power_up_effects ^= power_up_ball.Effect; // toggle bit flag based on activation status

		// Keep the effects of all active ball power ups
		MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUps.FindAll(x => x.IsActive && x is PowerUpBall).ForEach(y => m_preview_power_up_effects |= (y as PowerUpBall).Effect);
		Array.ForEach(m_power_up_visuals, x => x.toggle(x.PowerUpEffectType == m_preview_power_up_effects ? PowerUpDefinition.State.Idle : PowerUpDefinition.State.Inactive));
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Idle balls and contact-less collisions are ignored, since every handler reads
		// contacts[0].
		if (m_is_idle || collision == null || collision.contacts == null || collision.contacts.Length == 0)
		{
			return;
		}

		// Brings speed up to date with the lifetime before any handler rescales or reflects the
		// velocity.
		evaluate_speed();
	    var go = collision.gameObject;
	    if (go.layer == LayerDefinitions.WorldObject)
			handle_collision_world_object(collision);
	    else if (go.layer == LayerDefinitions.WorldBounds)
			handle_collision_world_bounds(collision);
	    else if (go.layer == LayerDefinitions.Projectile)
			handle_collision_projectile(collision);
	    else if (go.layer == LayerDefinitions.Paddle)
			handle_collision_paddle(collision);
    }
	#endregion // Methods
	#region Derived Methods
	/// <summary>
	/// Edge impacts recorded by FixedUpdate get their angle correction, sound and effect here, once
	/// per frame.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if (m_is_idle || Main.IsWorldPaused)
		{
			return;
		}

		if (m_last_world_impact.HasValue)
		{
			add_bounce_adjustment();
			constrain_bounce_angle();
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.ImpactWorldEdge, 0f);
			MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectImpactType.WorldEdge, m_last_world_impact.Value);
			m_last_world_impact = null;
		}

		// On the frame the ball falls, queued collisions are skipped; reset has already cleared
		// them.
		if (m_transform.position.y < m_min_y)
		{
			// The ball has dropped below the fail zone
			on_fail_zone();
		}
		else
		{
			handle_pending_collisions();
		}

		Vector3 adjusted_position = m_transform.position;
		// Depth follows height so balls lower on screen draw in front.
		adjusted_position.z = adjusted_position.y * 0.1f; // Render order fix!
		m_transform.position = adjusted_position;
	}
	/// <summary>
	/// Moves the ball manually with MovePosition; Time.deltaTime here returns the fixed step.
	/// </summary>
	private void FixedUpdate()
	{
		if (m_is_idle || Main.IsWorldPaused)
		{
			return;
		}

		if (m_target != null)
		{
			m_transform.position = m_target.position + m_target_offset;
			return;
		}

		// Lifetime grows only while the ball is free and not paused, so a caught or paused ball
		// does not speed up.
		m_lifetime += Time.deltaTime;

		// Let all collisions reported by physics be processed first, and see if we are still colliding
		if (m_pending_collisions.Count > 0)
		{
			// Some collisions are pending — don't update position
			return;
		}

		bool reflected_off_world_edge = false;
		float new_x = m_rigidbody.position.x + Velocity.x * Time.deltaTime;
		float new_y = m_rigidbody.position.y + Velocity.y * Time.deltaTime;

		// Reflects only when past an edge and still moving outward, so a ball already turning back
		// is not flipped again. There is no bottom edge; the ball falls through to the fail zone.
		if ((new_x < m_min_x && m_base_velocity.x < 0f) || (new_x > m_max_x && m_base_velocity.x > 0f))
		{
			m_base_velocity.x *= -1f;
			new_x = Mathf.Clamp(new_x, m_min_x, m_max_x) + Velocity.x * Time.deltaTime;
			reflected_off_world_edge = true;
		}
		if (new_y > m_max_y && m_base_velocity.y > 0f)
		{
			m_base_velocity.y *= -1f;
			// With max_y 4.5, y velocity +6, a 0.02 s step and y at 4.45: new_y is 4.57, so the
			// velocity becomes -6 and new_y becomes 4.5 - 0.12 = 4.38.
			new_y = m_max_y + m_base_velocity.y * Time.deltaTime;
			reflected_off_world_edge = true;
		}
		if (reflected_off_world_edge)
		{
			m_last_world_impact = new Vector3(new_x, new_y);
			BouncesSinceDamagedObject++;
			evaluate_speed();
		}

		m_rigidbody.MovePosition(new Vector2(new_x, new_y));
	}

	/// <summary>
	/// Reads the speed range, caches the collider radius, and derives bounds from the level edges.
	/// It also subscribes to the static power-up toggle event.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_min_speed = ABVariables.BALL_SPEED_MIN.Value;
		m_max_speed = ABVariables.BALL_SPEED_MAX.Value;
		m_is_idle = true;
		m_rigidbody = GetComponent<Rigidbody2D>();
		Collider = collider2D.GetComponent<CircleCollider2D>();
		m_radius = Collider.radius;
		m_max_x = MonoBehaviourSingleton<LevelManager>.Instance.EdgeRight.transform.position.x - m_radius;
		m_min_x = MonoBehaviourSingleton<LevelManager>.Instance.EdgeLeft.transform.position.x + m_radius;
		m_max_y = MonoBehaviourSingleton<LevelManager>.Instance.EdgeTop.transform.position.y - m_radius;
		// The fail line sits one radius above the fail zone, measured against the ball's centre.
		m_min_y = MonoBehaviourSingleton<LevelManager>.Instance.FailZone.transform.position.y + m_radius;

		PowerUpManager.on_power_up_toggled_event += on_power_up_toggled_listener;

		// Debug rays are forced off outside debug builds, whatever the inspector says.
		if (!Debug.isDebugBuild)
		{
			m_debug_lines = false;
		}
	}
	#endregion // Derived Methods
}
