/*
 * Drives the player paddle: Update counts down status effects, hands queued loot to its LootBase,
 * animates hit bounces and knockback dips, and turns touch input into a clamped horizontal target,
 * while FixedUpdate moves the transform toward that target at a speed scaled by distance.
 * Collisions arrive through on_collision; loot is queued for the next Update, and ball hits start
 * the bounce and, when magnetic, catch downward-moving balls that the next new touch relaunches
 * along get_impact_normal. Level, ball-state and power-up events recenter the paddle, clear
 * effects or toggle effect objects. Awake must run first, since it caches the transform, resting
 * height, collider size and Animation component the rest uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class Paddle : MonoBehaviourSingleton<Paddle>
{
    /// <summary>
    /// In FixedUpdate, a target farther away than this always moves at the smoothed speed instead
    /// of snapping, however much smoothing time has passed.
    /// </summary>
    private const float DRAG_TETHER_THRESHOLD = 3.5f;

    [SerializeField]
    private BoxCollider2D m_paddle_collider = null;

    [SerializeField]
    private Transform m_launch_transform_center = null;

    [SerializeField]
    private Transform m_launch_transform_left = null;

    [SerializeField]
    private Transform m_launch_transform_right = null;

    [SerializeField]
    private Transform m_hero_visual = null;

    [SerializeField]
    private float m_bounce_extent = 0f;

    [SerializeField]
    private float m_bounce_duration = 0f;

    [SerializeField]
    private float m_knockback_extent = 0f;

    [SerializeField]
    private float m_knockback_duration = 0f;

    /// <summary>
    /// Largest tilt of the reflection normal away from straight up, reached at either end of the
    /// collider; get_impact_normal scales it by the shaped hit offset.
    /// </summary>
    [SerializeField]
    private float m_reflection_arc_radians = 0f;

    /// <summary>
    /// Shapes how tilt grows from center to edge: 1 is linear, above 1 keeps the middle flatter,
    /// below 1 tilts sooner. Example: at half offset, exponent 2 gives 0.25 of the arc and exponent
    /// 0.5 gives about 0.71.
    /// </summary>
    [SerializeField]
    private float m_reflection_normal_exponent = 0f;

    /// <summary>
    /// Full width the target may span, centered on x zero; handle_input clamps to half of it either
    /// side, and FixedUpdate divides the remaining distance by it to pick a speed.
    /// </summary>
    [SerializeField]
    private float m_movement_range = 0f;

    [SerializeField]
    private float m_min_speed = 0f;

    [SerializeField]
    private float m_max_speed = 0f;

    [SerializeField]
    private float m_smoothing_duration = 0f;

    [SerializeField]
    private float m_speed_smoothing_exponent = 0f;

    /// <summary>
    /// Divisor that turns swipe length into seconds cut from effects; zero or less turns swipe
    /// recovery off.
    /// </summary>
    [SerializeField]
    private float m_status_recovery_factor = 0f;

    /// <summary>
    /// A drag leg must be wider than this before a reversal counts as a recovery stroke.
    /// </summary>
    [SerializeField]
    private float m_recovery_swipe_threshold = 0f;

    [SerializeField]
    private GameObject m_magnet_effect = null;

    [SerializeField]
    private GameObject m_magic_missile_effect = null;

    [SerializeField]
    private GameObject m_explosive_barrel_effect = null;

    [SerializeField]
    private StatusEffectController m_status_effects = null;

    [SerializeField]
    private AnimationClip m_anim_idle = null;

    [SerializeField]
    private AnimationClip m_anim_walk_left = null;

    [SerializeField]
    private AnimationClip m_anim_walk_right = null;

    [SerializeField]
    private AnimationClip m_anim_cast_spell_loop = null;

    [SerializeField]
    private AnimationClip m_state_knockback = null;

    [SerializeField]
    private AnimationClip m_anim_stun = null;

    /// <summary>
    /// Minimum seconds between walk animation starts; it gates only the animation, not the movement
    /// direction.
    /// </summary>
    [SerializeField]
    private float m_direction_change_cooldown = 0f;

    /// <summary>
    /// Set in Awake from the collider's bounds width and refreshed by the gizmo drawing;
    /// get_impact_normal uses it to normalize hit offsets.
    /// </summary>
    public float ColliderLength { get; private set; }

    public float ColliderTop { get; private set; }

    /// <summary>
    /// Counts ball hits since the last level setup.
    /// </summary>
    public int BallBounces { get; private set; }

    public Transform LaunchTransformCenter
    {
        get
        {
            return m_launch_transform_center;
        }
    }

    public Transform LaunchTransformLeft
    {
        get
        {
            return m_launch_transform_left;
        }
    }

    public Transform LaunchTransformRight
    {
        get
        {
            return m_launch_transform_right;
        }
    }

    /// <summary>
    /// Setting it also shows or hides the magnet effect object when one is assigned.
    /// </summary>
    public bool IsMagnetic
    {
        set
        {
            m_is_magnetic = value;
            if (m_magnet_effect != null)
            {
                m_magnet_effect.SetActive(m_is_magnetic);
            }
        }

        get
        {
            return m_is_magnetic;
        }
    }

    /// <summary>
    /// Loot touched this frame, deduplicated in on_collision, then acquired and cleared in the next
    /// unpaused Update.
    /// </summary>
    private List<GameObject> m_pending_loot = new List<GameObject>(10);
    private Vector2 m_target = Vector2.zero;
    private MovementDirection m_move_direction;
    /// <summary>
    /// Balls caught by the magnetic paddle; they stay here until a new touch launches them all and
    /// clears the list.
    /// </summary>
    private List<Ball> m_attached_balls = new List<Ball>(10);
    private Transform m_transform;
    /// <summary>
    /// Counts down from m_bounce_duration after each ball hit; while positive, Update dips the
    /// paddle's target height.
    /// </summary>
    private float m_bounce_timer;
    /// <summary>
    /// Grows while knockback is active and shrinks afterwards, so the knockback dip eases in and
    /// back out.
    /// </summary>
    private float m_knockback_timer;
    private float m_starting_y;
    /// <summary>
    /// Time since the last new touch or the last snap to the target; FixedUpdate keeps smoothed
    /// movement until it reaches m_smoothing_duration.
    /// </summary>
    private float m_smoothing_time;
    private Animation m_animation;
    /// <summary>
    /// Start and last position of the current swipe leg used for status recovery.
    /// </summary>
    private float m_status_recovery_swipe_start;
    private float m_status_recovery_swipe_pos;
    private bool m_is_magnetic;
    private float m_direction_change_cooldown_remaining;

    private enum MovementDirection
    {
        Idle,
        Left,
        Right,
    }

    /// <summary>
    /// Called by PaddleCollision for both collisions and triggers. A loot object is only queued
    /// here; a ball counts only on a solid, non-trigger hit while the ball is in play.
    /// </summary>
    public void on_collision(GameObject other, bool is_trigger)
    {
        if (other == null)
        {
            return;
        }
        if (other.layer == LayerDefinitions.Loot && !m_pending_loot.Contains(other))
        {
            m_pending_loot.Add(other);
            return;
        }

        if (!is_trigger && other.layer == LayerDefinitions.Ball && (BallManager.Instance.BallState == BallState.InPlay))
        {
            m_bounce_timer = m_bounce_duration;
            ++BallBounces;

            Ball ball = other.GetComponent<Ball>();
            // A magnetic paddle catches only balls moving downward; other balls bounce normally
            // with the other impact sound.
            if (IsMagnetic && ball.Velocity.y < 0)
            {
                m_attached_balls.Add(ball);
                SoundManager.Instance.play_sound(SoundType.ImpactPaddle01);
            }
            else
            {
                SoundManager.Instance.play_sound(SoundType.ImpactPaddle00);
            }
        }
    }

    public void apply_projectile_effect(ProjectileEffectTypeDescription projectile_effect)
    {
        if (BallManager.Instance.BallState != BallState.InPlay)
        {
            return;
        }
        // The controller returns the type of the effect it applied, or Invalid when the source has
        // no configured slot, which falls to the default case.
        StatusEffectType effect_type = m_status_effects.apply_projectile_effect(projectile_effect);
        switch (effect_type)
        {
            case StatusEffectType.Stun:
                {
                    play_animation(m_anim_stun);
                }
                break;
            case StatusEffectType.Knockback:
                {
                    play_animation(m_state_knockback);
                }
                break;
            default:
                {
                    // Do nothing
                }
                break;
        }
    }

    /// <summary>
    /// Returns the unit direction a ball leaves from a point on the paddle. The horizontal offset
    /// from center is scaled so the collider edges map to -1 and 1, shaped by the exponent with its
    /// sign kept, then used as a fraction of the arc to rotate up toward the right; a negative
    /// value rotates away from right, to the left. Example: length 2 and a hit 0.5 right of center
    /// give 0.5, exponent 2 gives 0.25, and an arc of 1 radian tilts the normal 0.25 radians right.
    /// </summary>
    public Vector2 get_impact_normal(Vector2 contact_point)
    {
        float distance_from_center = contact_point.x - m_transform.position.x;

        float dir_to_hit_point = 0f;
        // A zero length leaves the offset at zero, so the normal stays straight up instead of
        // dividing by zero.
        if (ColliderLength > 0f)
        {
            dir_to_hit_point = Mathf.Clamp(2 * distance_from_center / ColliderLength, -1, 1);
            dir_to_hit_point = Mathf.Pow(Mathf.Abs(dir_to_hit_point), m_reflection_normal_exponent) * Mathf.Sign(dir_to_hit_point);
        }

        // A maximum magnitude change of zero keeps the result at unit length.
        return Vector3.RotateTowards(Vector3.up, Vector3.right, dir_to_hit_point * m_reflection_arc_radians, 0);
    }

    private void handle_pending_loot()
    {
        // Objects without a LootBase are dropped; clearing waits until after the loop because
        // changing a List during foreach throws.
        foreach (GameObject pending_loot in m_pending_loot)
        {
            LootBase loot = pending_loot.GetComponent<LootBase>();
            if (loot != null)
            {
                loot.acquire();
            }
        }
        m_pending_loot.Clear();
    }

    /// <summary>
    /// Lets the player shorten effects that allow time reduction by swiping back and forth. Each
    /// leg runs from m_status_recovery_swipe_start; a leg is cashed in on release, hold, or when a
    /// drag wider than the threshold reverses, and a new leg then starts at the current position.
    /// Example: factor 2, threshold 1, leg from 0 to 3, finger now at 2.5: the leg of 3 reversed,
    /// so 1.5 seconds are cut with Direction.Right and the next leg starts at 2.5.
    /// </summary>
    private void handle_status_recovery_input()
    {
        if (m_status_recovery_factor <= 0f)
        {
            return;
        }

        var input_state = InputHandler.Instance.InputState;
        if (input_state == InputState.Idle)
        {
            return;
        }

        float input_x = InputHandler.Instance.InputPosition.x;
        // A new touch only opens a leg; nothing is applied on its first frame.
        if (input_state == InputState.NewTouch)
        {
            m_status_recovery_swipe_start = input_x;
            m_status_recovery_swipe_pos = input_x;
            return;
        }

        // Measured up to the previous frame's position, so this frame's movement only decides
        // whether the leg reversed.
        float swipe_initial_direction = m_status_recovery_swipe_pos - m_status_recovery_swipe_start;

        bool apply = input_state == InputState.Release ||
                     input_state == InputState.SwipeRelease ||
                     input_state == InputState.Hold;
        if (input_state == InputState.Drag && Mathf.Abs(swipe_initial_direction) > m_recovery_swipe_threshold)
        {
            float swipe_leg_dir = Mathf.Sign(m_status_recovery_swipe_pos - m_status_recovery_swipe_start);
            float curr_swipe_dir = Mathf.Sign(input_x - m_status_recovery_swipe_pos);
            apply = (swipe_leg_dir != curr_swipe_dir);
        }

        if (apply)
        {
            float amount = Mathf.Abs(swipe_initial_direction) / m_status_recovery_factor;
            StatusEffectController.Direction direction = StatusEffectController.Direction.None;
            // A zero-length leg has no direction and cuts nothing, though it still restarts the
            // leg below.
            if (swipe_initial_direction < 0)
            {
                direction = StatusEffectController.Direction.Left;
            }
            else if (swipe_initial_direction > 0)
            {
                direction = StatusEffectController.Direction.Right;
            }
            
            if (direction != StatusEffectController.Direction.None)
            {
                m_status_effects.reduce_effect_times(amount, direction);
            }
        }
        if (apply)
        {
            m_status_recovery_swipe_start = input_x;
        }
        // Always tracks the latest position so the next frame can tell its own motion apart from
        // the leg.
        m_status_recovery_swipe_pos = input_x;
    }

    /// <summary>
    /// Runs recovery input first so swipes still work while stunned or knocked back, then sets the
    /// horizontal target and walk direction that FixedUpdate follows.
    /// </summary>
    private void handle_input()
    {
        handle_status_recovery_input();

        if (m_status_effects.is_active(StatusEffectType.Stun) ||  m_status_effects.is_active(StatusEffectType.Knockback))
        {
            // Unable to move while stunned or knocked back, so the paddle stops where it is
            m_target.x = m_transform.position.x;
            m_move_direction = MovementDirection.Idle;
            return;
        }
        // Resetting the smoothing time makes FixedUpdate ease toward the new touch instead of
        // snapping.
        if (InputHandler.Instance.InputState == InputState.NewTouch)
        {
            m_smoothing_time = 0f;
            if (m_attached_balls.Count > 0)
            {
                launch_attached_balls();
                return; // No need to allow movement when a new ball is being launched (prevents touch issues)
            }
        }
        if (InputHandler.Instance.InputState == InputState.NewTouch || 
            InputHandler.Instance.InputState == InputState.Hold || 
            InputHandler.Instance.InputState == InputState.Drag)
        {
            // Example: a range of 10 keeps the target between -5 and 5.
            float range = m_movement_range * 0.5f;
            m_target.x = Mathf.Clamp(InputHandler.Instance.InputPosition.x, -range, range);
        }

        float distance = m_target.x - m_transform.position.x;
        float abs_distance = Mathf.Abs(distance);
        // Only an effectively exact match counts as idle; any real difference picks a walk
        // direction.
        if (abs_distance <= float.Epsilon)
        {
            m_move_direction = MovementDirection.Idle;
            play_animation(m_anim_idle);
        }
        else if (distance > 0)
        {
            m_move_direction = MovementDirection.Right;

            // Only play animation if not on cool-down to prevent spam
            if (m_direction_change_cooldown_remaining <= 0.0f)
            {
                play_animation(m_anim_walk_right);

                m_direction_change_cooldown_remaining = m_direction_change_cooldown;
            }
        }
        else if (distance < 0)
        {
            m_move_direction = MovementDirection.Left;

            // Only play animation if not on cool-down to prevent spam
            if (m_direction_change_cooldown_remaining <= 0.0f)
            {

                play_animation(m_anim_walk_left);

                m_direction_change_cooldown_remaining = m_direction_change_cooldown;
            }
        }
    }

    /// <summary>
    /// Each ball leaves along the impact normal at its own position, so balls caught near an edge
    /// fly out at an angle.
    /// </summary>
    private void launch_attached_balls()
    {
        foreach (Ball ball in m_attached_balls)
        {
            Vector2 launch_direction = get_impact_normal(ball.Position);

            ball.launch(launch_direction, BallManager.Instance.BallAccelerationTime.Value, true);
        }
        m_attached_balls.Clear();
    }

    /// <summary>
    /// A null clip stops all animation; a clip already playing is left alone so calls made every
    /// frame do not restart it.
    /// </summary>
    private void play_animation(AnimationClip clip)
    {
        if (clip == null)
        {
            m_animation.Stop();
            return;
        }

        if (m_animation.IsPlaying(clip.name))
        {
            return;
        }
        m_animation.enabled = true;
        m_animation.Play(clip.name);
    }

    /// <summary>
    /// Any ball-state change returns the hero to idle; a pending launch or an unavailable ball also
    /// recenters the paddle and clears effects and magnetism.
    /// </summary>
    private void on_ball_state_changed_listener(BallState state)
    {
        play_animation(m_anim_idle);
        if (state == BallState.PendingLaunch || state == BallState.Unavailable)
        {
            m_transform.position = new Vector3(0, m_starting_y);
            m_target = new Vector2(0, m_starting_y);

            m_status_effects.reset();
            IsMagnetic = false;
        }
    }

    private void on_all_objectives_complete_listener(ObjectiveBase final_objective)
    {
        m_status_effects.reset();
    }

    /// <summary>
    /// Same reset as a lost ball, plus the bounce counter.
    /// </summary>
    private void on_level_setup_complete_listener()
    {
        m_transform.position = new Vector3(0, m_starting_y);
        m_target = new Vector2(0, m_starting_y);

        m_status_effects.reset();
        IsMagnetic = false;

        BallBounces = 0;
    }

    private void on_level_quit_listener(LevelQuitSource source)
    {
        // Drops loot queued this frame so it is not acquired after quitting.
        m_pending_loot.Clear();
        m_explosive_barrel_effect.SetActive(false);
    }

    /// <summary>
    /// Channeling power-ups hold the spell loop until the completion listener returns to idle. The
    /// missile effect stays on until deactivation, while the barrel effect ends on completion or
    /// level quit.
    /// </summary>
    private void on_power_up_activation_start_listener(PowerUpBase power_up)
    {
        if (power_up.PowerUpActivationType == PowerUpActivationType.Channeling)
        {
            play_animation(m_anim_cast_spell_loop);
        }
        if (power_up is PowerUpMagicMissile)
        {
            m_magic_missile_effect.SetActive(true);
        }
        if (power_up is PowerUpExplosiveBarrel)
        {
            m_explosive_barrel_effect.SetActive(true);
        }
    }

    private void on_power_up_activation_complete_listener(PowerUpBase power_up)
    {
        if (power_up.PowerUpActivationType == PowerUpActivationType.Channeling)
        {
            play_animation(m_anim_idle);
        }
        if (power_up is PowerUpExplosiveBarrel)
        {
            m_explosive_barrel_effect.SetActive(false);
        }
    }

    private void on_power_up_deactivated_listener(PowerUpBase power_up)
    {
        if (!(power_up is PowerUpMagicMissile))
        {
            return;
        }
        m_magic_missile_effect.SetActive(false);
    }

    /// <summary>
    /// Shows the magnet object directly without changing IsMagnetic, so catching balls still
    /// follows IsMagnetic alone.
    /// </summary>
    private void on_power_up_toggled_listener(PowerUpBase power_up, bool active)
    {
        if (power_up is PowerUpMagnetPaddle)
        {
            m_magnet_effect.SetActive(active);
        }
    }

    /// <summary>
    /// Editor preview of reflection normals: it may run before Awake, so it caches the transform
    /// itself and remeasures ColliderLength from the first child BoxCollider2D, then draws a red
    /// ray at each eighth along the collider's top edge.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (m_transform == null)
        {
            m_transform = transform;
        }
        var collider = GetComponentInChildren<BoxCollider2D>();
        ColliderLength = collider.bounds.size.x;

        int count = 8;
        float step = collider.bounds.min.x;
        while (step <= collider.bounds.max.x)
        {
            Vector2 start_position = new Vector2(step, collider.bounds.max.y);
            Vector2 normal = get_impact_normal(start_position);

            Gizmos.color = Color.red;
            Gizmos.DrawRay(start_position, normal);
            step += ColliderLength / count;
        }
    }

    /// <summary>
    /// Effect timers and loot run whenever the world is not paused, but bounce, knockback and input
    /// run only while a ball is in play or the level celebration plays.
    /// </summary>
    private void Update()
    {
        if (Main.IsWorldPaused)
        {
            return;
        }

        m_direction_change_cooldown_remaining -= Time.deltaTime;

        m_status_effects.update(Time.deltaTime);

        handle_pending_loot();

        if (BallManager.Instance.BallState != BallState.InPlay && !LevelCelebration.IsPlaying)
        {
            return;
        }

        bool is_kb = m_status_effects.is_active(StatusEffectType.Knockback);
        // The knockback dip needs both a positive extent and duration, and keeps running after the
        // effect ends until its timer drains back.
        if ((is_kb || (m_knockback_timer > 0f)) && (m_knockback_extent > 0f) && (m_knockback_duration > 0f))
        {
            // Example: duration 0.5 and timer 0.25 give 0.5, and the sine of a quarter pi moves
            // the hero visual down by about 0.71 of the extent.
            float bounce = Mathf.Clamp01(m_knockback_timer / m_knockback_duration);
            float y_offset = -Mathf.Sin(Mathf.PI * 0.5f * bounce) * m_knockback_extent;
            m_hero_visual.localPosition = new Vector3(0, y_offset, 0);

            m_knockback_timer += is_kb ? Time.deltaTime : -Time.deltaTime;
        }
        else if (m_bounce_timer > 0f)
        {
            // The timer runs down from the full duration, so the dip traces half a sine wave: zero
            // at the hit, deepest at the midpoint, zero at the end. Example: duration 0.2 and
            // timer 0.1 give 0.5, putting the target a full m_bounce_extent below the resting
            // height.
            float bounce = Mathf.Clamp01(1 - m_bounce_timer / m_bounce_duration);
            m_target.y = m_starting_y - (Mathf.Sin(Mathf.PI * bounce) * m_bounce_extent);

            m_bounce_timer -= Time.deltaTime;
        }
        else
        {
            // Restores both the paddle height and the hero visual offset once no dip is running.
            m_target.y = m_starting_y;
            m_hero_visual.localPosition = Vector3.zero;
        }
        handle_input();
    }

    /// <summary>
    /// Idle snaps straight to the target, which also applies the bounce height. A moving paddle
    /// steps toward the target at a speed between m_min_speed and m_max_speed chosen by the shaped
    /// share of the range still to cover, scaled down by slows. Example: range 10, distance 5 and
    /// exponent 2 give 0.25, so speeds 4 to 20 yield 8 units per second.
    /// </summary>
    private void FixedUpdate()
    {
        if (m_move_direction == MovementDirection.Idle)
        {
            m_transform.position = m_target;
            return;
        }
        float distance = Mathf.Abs(m_target.x - m_transform.position.x);
        m_smoothing_time += Time.deltaTime;
        bool is_slow = m_status_effects.is_active(StatusEffectType.Slow);
        if (distance > DRAG_TETHER_THRESHOLD || m_smoothing_time < m_smoothing_duration || is_slow)
        {
            float percent = distance / m_movement_range;
            percent = Mathf.Pow(percent, m_speed_smoothing_exponent);
            float step = Mathf.Lerp(m_min_speed, m_max_speed, percent) * Time.deltaTime;

            if (is_slow)
            {
                step *= m_status_effects.SlowFactor;
            }

            // A step that would reach or pass the target snaps there and stops, so the paddle
            // never overshoots.
            if (step >= distance)
            {
                m_transform.position = m_target;
                m_move_direction = MovementDirection.Idle;
            }
            else
            {
                Vector3 current_position = m_transform.position;
                // Height comes straight from the target on each step, so bounces show even while
                // walking.
                current_position.y = m_target.y;
                if (m_move_direction == MovementDirection.Right)
                {
                    current_position += Vector3.right * step;
                }
                else
                {
                    current_position -= Vector3.right * step;
                }
                m_transform.position = current_position;
            }
        }
        else
        {
            // Close, past the smoothing window and not slowed: jump to the target and restart the
            // window.
            m_smoothing_time = 0f;
            m_transform.position = m_target;
        }
    }

    /// <summary>
    /// Sets the singleton, records the resting height and collider measurements, subscribes to
    /// level, ball and power-up events, and builds the status effect slots before anything can
    /// apply an effect.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        m_transform = transform;
        m_starting_y = m_transform.position.y;
        m_target = m_transform.position;

        ColliderLength = m_paddle_collider.bounds.size.x;
        ColliderTop = m_paddle_collider.bounds.max.y;

        m_animation = m_hero_visual.GetComponent<Animation>();

        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
        LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
        LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
        LevelManager.on_level_quit_event += on_level_quit_listener;
        PowerUpBase.on_power_up_activation_start_event += on_power_up_activation_start_listener;
        PowerUpBase.on_power_up_activation_complete_event += on_power_up_activation_complete_listener;
        PowerUpBase.on_power_up_deactivated_event += on_power_up_deactivated_listener;
        PowerUpManager.on_power_up_toggled_event += on_power_up_toggled_listener;

        m_status_effects.set_up();
        IsMagnetic = false;
    }
}
