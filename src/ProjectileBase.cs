/*
 * Drives one pooled projectile from spawn to removal. on_spawned sets its origin, heading, speed
 * and target. FixedUpdate then moves it, either in a straight line or by one of two homing modes.
 * Update first resolves the contacts queued by the Unity collision callbacks and then either kills
 * the projectile or reports it out of bounds. Contacts, received damage and a reached target set
 * one death flag, which the next Update turns into murder; the level and ball state listeners call
 * murder directly. Murder and the out-of-bounds check only raise static events, and
 * ProjectileManager answers both by pooling the projectile, which calls reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Subclasses customise it through the virtual hooks on_target_reached, on_murder,
/// on_proximity_distance_reached and on_handle_vertical_distance_homing_approximately. They can
/// widen or shrink the bounds by overriding compute_out_of_bound_limits, which Awake calls once.
/// </summary>
public class ProjectileBase : MovingObjectBase, IPoolResource
{
    [SerializeField]
    private ProjectileEffectTypeDescription m_effect_description = null;
    [SerializeField]
    private TrailRenderer m_trail_renderer = null;
    [SerializeField]
    private SoundType m_sound_spawn = SoundType.Invalid;
    [SerializeField]
    private SoundType m_sound_impact = SoundType.Invalid;
    [SerializeField]
    private VisualEffectMurderType m_effect_type_murder = VisualEffectMurderType.Invalid;
    [SerializeField]
    private bool m_should_ball_reflect = false;
    [SerializeField]
    private bool m_destroy_on_impact = true;
    [SerializeField]
    private bool m_destroy_on_apply_damage = true;
    [SerializeField]
    private bool m_destroy_on_no_balls_in_play = false;
    /// <summary>
    /// Seconds between re-aims in Approximately homing. The countdown starts at zero on each spawn,
    /// so the first homing step re-aims at once.
    /// </summary>
    [SerializeField]
    private float m_homing_approximately_interval = default(float);
    /// <summary>
    /// Vertical distance, in cells, below which Approximately homing stops re-aiming and keeps its
    /// last heading.
    /// </summary>
    [SerializeField]
    private float m_vertical_distance_stop_homing = default(float);
    protected CircleCollider2D m_collider_circle = null;
    /// <summary>
    /// Game objects touched since the last Update. The collision and trigger callbacks fill it and
    /// handle_pending_collision empties it, so a contact is acted on at the next Update. The same
    /// object can appear more than once.
    /// </summary>
    protected List<GameObject> m_collision_game_objects_pending = new List<GameObject>(5);
    // private
    private float m_radius = default(float);
    /// <summary>
    /// Limits for the out-of-bounds check. They are set once in Awake from the level edges and the
    /// fail zone, each pulled inward by an offset.
    /// </summary>
    private float m_max_x = default(float);
    private float m_min_x = default(float);
    private float m_max_y = default(float);
    private float m_min_y = default(float);
    private float m_proximity_distance_in_cells = default(float);
    /// <summary>
    /// Makes the proximity hook and event fire only once per spawn.
    /// </summary>
    private bool m_proximity_distance_reached = default(bool);
    private float m_current_homing_interval = default(float);
    private bool m_homing_tartget_reached = default(bool);
    /// <summary>
    /// Death flag set by impacts, received damage or reaching the target; the next Update acts on
    /// it.
    /// </summary>
    private bool m_should_die = default(bool);
    /// <summary>
    /// Trail length read in Awake and restored on each spawn after murder set it to zero.
    /// </summary>
    private float m_trail_time = default(float);

    /// <summary>
    /// Static events shared by every projectile. Each starts with an empty delegate, so it can be
    /// raised without a null check even when nothing listens.
    /// </summary>
    public static event Action<ProjectileBase> on_projectile_murder_event = delegate { };
    public static event Action<ProjectileBase> on_projectile_out_of_bounds_event = delegate { };
    public static event Action<ProjectileBase> on_projectile_proximity_event = delegate { };
    public static event Action<ProjectileBase> on_projectile_target_reached_event = delegate { };
    public static event Action<DamageEventData> on_projectile_apply_damage_event = delegate { };

    public ProjectileHomingType HomingType { get; protected set; }
    public SpawnSource SpawnSource { get; private set; }
    public ProjectileType ProjectileType { get; private set; }
    public Transform Target { get; set; }
    public int ResourceID { get; set; }


    public VisualEffectMurderType VisualEffectMurderType
    {
        get
        {
            return m_effect_type_murder;
        }
    }

    public Vector3 Center
    {
        get
        {
            // Uses the world-space centre of the collider's bounds, which follows the collider's
            // own offset; without a collider it falls back to Position.
            if (m_collider_circle != null)
            {
                return m_collider_circle.bounds.center;
            }
            return Position;
        }
    }

    public float Radius
    {
        get
        {
            return m_radius;
        }
    }

    public Vector2 ScreenPosition
    {
        get
        {
            return GameHelper.screen_position(m_transform, Vector3.zero);
        }
    }

    public float ProximityDistanceInCells
    {
        get
        {
            return m_proximity_distance_in_cells;
        }
        set
        {
            m_proximity_distance_in_cells = value;
        }
    }

    public bool DestroyOnImpact
    {
        get
        {
            return m_destroy_on_impact;
        }
    }

    public bool ShouldBallReflect
    {
        get
        {
            return m_should_ball_reflect;
        }
    }

    public bool DestroyOnApplyDamage
    {
        get
        {
            return m_destroy_on_apply_damage;
        }
    }

    public ProjectileEffectTypeDescription EffectDescription
    {
        get
        {
            return m_effect_description;
        }
    }

    public float VerticalDistanceStopHoming
    {
        get
        {
            return m_vertical_distance_stop_homing;
        }
    }

    protected CircleCollider2D Collider
    {
        get
        {
            return m_collider_circle;
        }
        private set
        {
            m_collider_circle = value;
        }
    }

    // public

    public virtual void reset()
    {
        // Returns the per-spawn state to defaults before the object goes back to the pool.
        // ProjectileType, position and trail time are left alone; the next on_spawned overwrites
        // them. Clearing the pending list stops contacts from a previous life being applied after
        // the next spawn.
        m_proximity_distance_in_cells = 0f;
        m_proximity_distance_reached = false;
        m_current_homing_interval = 0f;
        m_homing_tartget_reached = false;
        m_should_die = false;
        HomingType = ProjectileHomingType.Invalid;
        SpawnSource = SpawnSource.Normal;
        Target = null;
        m_base_velocity = Vector3.zero;
        m_collision_game_objects_pending.Clear();
    }

    public virtual void on_spawned(ProjectileSpawnPayload payload)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_spawn);
        ProjectileType = payload.ProjectileType;
        SpawnSource = payload.Source;
        Position = payload.Origin;
        m_transform.rotation = payload.Rotation;
        Target = payload.Target;
        HomingType = payload.HomingType;
        // The direction is normalized, so only speed sets the magnitude: a direction of (3, 4, 0)
        // at speed 10 gives (6, 8, 0). A zero direction gives a zero velocity.
        m_base_velocity = payload.Direction.normalized * payload.Speed;
        m_proximity_distance_reached = false;
        // Zero means the first Approximately homing step re-aims straight away.
        m_current_homing_interval = 0f;
        m_homing_tartget_reached = false;
        if (m_trail_renderer != null)
        {
            // Restores the trail length that murder set to zero.
            m_trail_renderer.time = m_trail_time;
        }
        if (m_effect_description != null)
        {
            // The status effect length comes from the payload, so the description carries this
            // spawn's duration to whatever the effect is applied to.
            m_effect_description.Duration = payload.StatusEffectDuration;
        }
    }

    /// <summary>
    /// Turns this projectile's effect into damage on a world object. Only effects whose source is
    /// Damage do anything. The amount is the effect value truncated to an int (2.9 becomes 2), and
    /// the normal points against the direction of travel.
    /// </summary>
    public void on_hit_world_object(WorldObjectBase world_object)
    {
        if (world_object == null)
        {
            return;
        }
        if (m_effect_description.StatusEffectSource != StatusEffectSource.Damage)
        {
            return;
        }
        var damage_event_data = new DamageEventData { Culprit = this, DamageType = DamageType.Projectile, Amount = (int)m_effect_description.EffectValue, Normal = -m_base_velocity.normalized };
        world_object.apply_damage(damage_event_data);
    }

    /// <summary>
    /// Records this projectile as the victim and raises the damage event. When DestroyOnApplyDamage
    /// is set, the projectile only dies at the next Update, not here.
    /// </summary>
    public void apply_damage(DamageEventData damage_event_data)
    {
        damage_event_data.Victim = this;
        if (DestroyOnApplyDamage)
        {
            m_should_die = true;
        }
        on_projectile_apply_damage_event(damage_event_data);
    }

    /// <summary>
    /// Called when another projectile's effect hits this one. Non-Damage effects are ignored. The
    /// value is truncated to an int and routed through apply_damage, so the event records this
    /// projectile as both culprit and victim.
    /// </summary>
    public void apply_projectile_effect(ProjectileEffectTypeDescription projectile_effect)
    {
        if (projectile_effect.StatusEffectSource != StatusEffectSource.Damage)
        {
            return;
        }
        var damage_event_data = new DamageEventData { Culprit = this, DamageType = DamageType.Projectile, Amount = (int)projectile_effect.EffectValue };
        apply_damage(damage_event_data);
    }

    // protected

    protected virtual void on_target_reached() { }
    protected virtual void on_murder() { }
    protected virtual void on_proximity_distance_reached() { }
    /// <summary>
    /// Lets a subclass take over Approximately homing for one step. Returning true skips the base
    /// re-aim and movement for that step, so nothing moves the projectile unless the override does.
    /// </summary>
    protected virtual bool on_handle_vertical_distance_homing_approximately(float vertical_distance_to_target)
    {
        return false;
    }

    /// <summary>
    /// Runs from Update and resolves every contact queued since the last call. The impact sound
    /// plays once per call, however many contacts there are. Inactive objects are skipped. A
    /// non-trigger paddle collider, any world object and any other projectile each receive this
    /// projectile's effect. The death flag is set only if at least one of these was hit and
    /// DestroyOnImpact is set.
    /// </summary>
    protected void handle_pending_collision()
    {
        if (m_collision_game_objects_pending.Count == 0)
        {
            return;
        }
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_impact);
        var should_notify_death = false;
        foreach (var game_object in m_collision_game_objects_pending)
        {
            if (!game_object.activeInHierarchy)
            {
                continue;
            }
            // apply projectile effect to paddle
            if (game_object.layer == LayerDefinitions.Paddle && !game_object.collider2D.isTrigger)
            {
                MonoBehaviourSingleton<Paddle>.Instance.apply_projectile_effect(m_effect_description);
                should_notify_death = true;
            }
            // apply projectile effect to world objects (hostages, targets)
            else if (game_object.layer == LayerDefinitions.WorldObject)
            {
                // The collider may sit on a child, so the component is looked up through the
                // parents.
                var world_object = game_object.GetComponentInParent<WorldObjectBase>();
                on_hit_world_object(world_object);
                should_notify_death = true;
            }
            // apply projectile effect to other projectiles
            else if (game_object.layer == LayerDefinitions.Projectile)
            {
                var projectile = game_object.GetComponentInParent<ProjectileBase>();
                projectile.apply_projectile_effect(m_effect_description);
                should_notify_death = true;
            }
        }
        if (should_notify_death && DestroyOnImpact)
        {
            m_should_die = true;
        }
        // Contacts on any other layer are dropped here, not retried.
        m_collision_game_objects_pending.Clear();
    }

    /// <summary>
    /// Pulls each side of the level area in by offset: with the right edge at x = 10 and an offset
    /// of 0.5, m_max_x is 9.5. The bottom limit comes from the fail zone. A negative offset widens
    /// the area.
    /// </summary>
    protected virtual void compute_out_of_bound_limits(float offset)
    {
        m_max_x = MonoBehaviourSingleton<LevelManager>.Instance.EdgeRight.transform.position.x - offset;
        m_min_x = MonoBehaviourSingleton<LevelManager>.Instance.EdgeLeft.transform.position.x + offset;
        m_max_y = MonoBehaviourSingleton<LevelManager>.Instance.EdgeTop.transform.position.y - offset;
        m_min_y = MonoBehaviourSingleton<LevelManager>.Instance.FailZone.transform.position.y + offset;
    }

    // private

    private void handle_target_reached()
    {
        // The virtual hook runs before the static event. The death flag only marks the projectile
        // for the next Update, so both run while it is still alive.
        on_target_reached();
        on_projectile_target_reached_event(this);
        if (DestroyOnImpact)
        {
            m_should_die = true;
        }
    }

    /// <summary>
    /// Stops motion and zeroes the trail before raising the murder event, because the
    /// ProjectileManager listener deactivates and pools the object inside that call.
    /// </summary>
    private void murder()
    {
        on_murder();
        m_base_velocity = Vector2.zero;
        if (m_trail_renderer != null)
        {
            m_trail_renderer.time = 0f;
        }
        on_projectile_murder_event(this);
    }

    /// <summary>
    /// Moves the projectile toward its target for one fixed step, given the vector from projectile
    /// to target in cell units. Homing types other than PinPoint and Approximately leave the
    /// position unchanged here.
    /// </summary>
    private void homing_target_update(Vector3 to_target_vector_in_cell_units, float delta_time)
    {
        switch (HomingType)
        {
            case ProjectileHomingType.PinPoint:
                // Once the target is reached, PinPoint homing stops moving the projectile, so it
                // stays put even if the target moves.
                if (m_homing_tartget_reached)
                {
                    break;
                }
                // hack to fix inconsistency on springy paddle
                const float c_homing_modifier = 0.75f;
                // Step length is speed times step time, scaled by 0.75: at speed 8 and a 0.02 s
                // step it moves 0.12 units. MoveTowards does not overshoot, so the projectile
                // lands exactly on the target.
                var move_amount = Velocity.magnitude * delta_time;
                m_transform.position = Vector3.MoveTowards(m_transform.position, Target.position, move_amount * c_homing_modifier);
                var distance_to_target = Target.position - m_transform.position;
                // The squared distance is compared with float.Epsilon, so this passes only once
                // MoveTowards has landed on the target. The flag makes the reached handling run
                // once.
                if (distance_to_target.sqrMagnitude <= float.Epsilon)
                {
                    m_homing_tartget_reached = true;
                    handle_target_reached();
                }
                break;
            case ProjectileHomingType.Approximately:
                // A y of zero or more means the target is level with or above the projectile.
                if (to_target_vector_in_cell_units.y >= 0f)
                {
                    // no movement change here if the projectile is passed the paddle, but just move in straight line after passing it
                    m_transform.position += (Vector3)Velocity * c_homing_modifier * delta_time;
                    break;
                }
                var vertical_distance_between_player_and_projectile = Mathf.Abs(to_target_vector_in_cell_units.y);
                if (on_handle_vertical_distance_homing_approximately(vertical_distance_between_player_and_projectile))
                {
                    break;
                }
                // Re-aims only while more than m_vertical_distance_stop_homing cells separate the
                // two vertically; nearer than that, the last heading is kept.
                if (vertical_distance_between_player_and_projectile > m_vertical_distance_stop_homing)
                {
                    m_current_homing_interval -= delta_time;
                    if (m_current_homing_interval <= 0f)
                    {
                        m_current_homing_interval = m_homing_approximately_interval;
                        // Keeps the current speed and only turns it: at speed 5 with a target
                        // vector of (3, -4) cells, the new velocity is (3, -4).
                        m_base_velocity = to_target_vector_in_cell_units.normalized * (m_base_velocity.magnitude);
                    }
                }
                m_transform.position += (Vector3)Velocity * c_homing_modifier * delta_time;
                break;
        }
    }

    /// <summary>
    /// Kills any active projectile once all objectives are complete. Inactive pooled instances stay
    /// subscribed but are ignored.
    /// </summary>
    private void on_all_objectives_complete_listener(ObjectiveBase objective)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        murder();
    }

    /// <summary>
    /// Only projectiles with m_destroy_on_no_balls_in_play set react, and only when the ball state
    /// becomes PendingLaunch or Invalid.
    /// </summary>
    private void on_ball_state_changed_listener(BallState state)
    {
        if (!m_destroy_on_no_balls_in_play)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (state == BallState.PendingLaunch || state == BallState.Invalid)
        {
            murder();
        }
    }

    // raw unity messages

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        // The contact is only queued here; handle_pending_collision applies it in the next Update.
        m_collision_game_objects_pending.Add(collision.gameObject);
    }

    /// <summary>
    /// Trigger colliders on world objects are ignored, so only their solid colliders count as hits;
    /// every other trigger contact is queued.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D other_collider)
    {
        if (other_collider.isTrigger && other_collider.gameObject.layer == LayerDefinitions.WorldObject)
        {
            return;
        }
        m_collision_game_objects_pending.Add(other_collider.gameObject);
    }

    protected override void Update()
    {
        base.Update();
        // Contacts are resolved before the death check, so a hit from the last physics step kills
        // the projectile in this same Update.
        handle_pending_collision();
        if (m_should_die)
        {
            murder();
            return;
        }
        // Raised on every Update while outside the limits. ProjectileManager's listener
        // deactivates the projectile, which ends the repeats.
        if (m_transform.position.x < m_min_x || m_transform.position.x > m_max_x
            || m_transform.position.y < m_min_y || m_transform.position.y > m_max_y)
        {
            on_projectile_out_of_bounds_event(this);
        }
    }

    /// <summary>
    /// Movement runs in the fixed step and stops while the world is paused. Inside FixedUpdate,
    /// Unity's Time.deltaTime returns the fixed step length.
    /// </summary>
    protected virtual void FixedUpdate()
    {
        if (Main.IsWorldPaused)
        {
            return;
        }
        // With a target, the homing code moves the projectile. Without one, it flies straight at
        // 0.75 of Velocity, the same factor the homing modes use.
        if (Target != null)
        {
            // The factor turns world units into cell units, so ProximityDistanceInCells is
            // compared against a squared distance in cells. A value of 4 means 2 cells.
            var to_target_vector_in_cell_units = (Target.position - m_transform.position) * (1f / LevelCells.CELL_SIZE);
            homing_target_update(to_target_vector_in_cell_units, Time.deltaTime);
            if (m_proximity_distance_reached)
            {
                return;
            }
            // Checked after the homing step but against the distance measured before it. With
            // ProximityDistanceInCells left at 0 by reset, it fires only at distance zero.
            if (to_target_vector_in_cell_units.sqrMagnitude > ProximityDistanceInCells)
            {
                return;
            }
            m_proximity_distance_reached = true;
            on_proximity_distance_reached();
            on_projectile_proximity_event(this);
        }
        else
        {
            m_transform.position += (Vector3)Velocity * 0.75f * Time.deltaTime;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        m_collider_circle = GetComponentInChildren<CircleCollider2D>();
        // The collider component's own radius becomes the inset for the out-of-bounds limits.
        m_radius = m_collider_circle.radius;
        compute_out_of_bound_limits(m_radius);
        // The trail's length is kept so a spawn restores what murder cleared.
        if (m_trail_renderer != null)
        {
            m_trail_time = m_trail_renderer.time;
        }
        // Subscribed for the lifetime of the instance, pooled or not, and released on destroy.
        LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
    }

    protected virtual void OnDestroy()
    {
        // Removes the handlers from the static events so they no longer call into a destroyed
        // instance.
        LevelBase.on_all_objectives_complete_event -= on_all_objectives_complete_listener;
        BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
    }
}
