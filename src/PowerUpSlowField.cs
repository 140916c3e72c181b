using UnityEngine;

/// <summary>
/// Timed field that slows balls inside its box collider, with a forward animation on start and a
/// reversed one just before expiry.
/// </summary>
public class PowerUpSlowField : PowerUpTimed
{
    [SerializeField]
    private float m_duration;

    [SerializeField]
    private float m_max_slowdown_percent;

    [SerializeField]
    private AnimationCurve m_acceleration_curve;

    [SerializeField]
    private float m_acceleration_time;

    [SerializeField]
    private GameObject m_visual_effect;

    private BoxCollider2D m_collider;
    private Animation m_animation;
    private AnimationState m_animation_state;

    public static PowerUpSlowField Instance { get; private set; }

    public override PlayerResourceType PlayerResourceType
    {
        get { return PlayerResourceType.PowerUpSlowField; }
    }

    public override float ActivationDuration
    {
        get { return m_duration; }
    }

    public float AccelerationTime
    {
        get { return m_acceleration_time; }
    }

    public bool contains(Vector2 point)
    {
        return m_collider.bounds.Contains(point);
    }

    public float speed_percent(float slow_field_time_normalized)
    {
        // With a curve value of 1 and a 0.4 max slowdown, balls move at 0.6 of normal speed.
        return 1f - (m_max_slowdown_percent * m_acceleration_curve.Evaluate(slow_field_time_normalized));
    }

    public override void deactivate()
    {
        base.deactivate();
        m_visual_effect.SetActive(false);

        if (m_animation != null)
        {
            m_animation.Stop();
        }
    }

    protected override bool on_activate()
    {
        // Adds duration to TimeRemaining, so reactivation extends the time left.
        base.on_activate();
        // If we get called when we are active again, stop any coerintes
        // that are running so we can setup/reset the field to 
        // begin its animation again.
        StopAllCoroutines();

        play_activation_animation(true);
        m_visual_effect.SetActive(true);

        // Schedules the reverse animation to end as the time runs out; without a child Animation
        // there is none to play.
        if (m_animation_state != null)
        {
            GameHelper.wait_while_paused(this, () =>
            {
                play_activation_animation(false);
            }, TimeRemaining - m_animation_state.length);
        }

        return true;
    }

    private void play_activation_animation(bool forward)
    {
        if (m_animation == null)
        {
            return;
        }

        if (!forward)
        {
            // Start the animation at the end of the animation's time.
            m_animation_state.time = m_animation_state.length;
        }

        // Reset teh animation time if we are activating again before deactivating.
        else if (m_animation_state.time < 0f)
        {
            m_animation_state.time = 0f;
        }

        // Negative speed plays the clip backwards from its end.
        m_animation_state.speed = forward ? 1f : -1f;
        m_animation.Play();
    }

    private void on_ball_state_changed_listener(BallState ball_state)
    {
        if (ball_state == BallState.PendingLaunch)
        {
            deactivate();
        }
    }

    private void Awake()
    {
        Instance = this;

        m_collider = GetComponent<BoxCollider2D>();

        Animation[] animations = GetComponentsInChildren<Animation>(true);
            
        // Returning here also skips the ball state subscription, so such a field is not cleared on
        // a new launch.
        if (animations.Length == 0)
        {
            return;
        }

        m_animation = animations[0];
        m_animation_state = m_animation[m_animation.clip.name];

        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
    }
}
