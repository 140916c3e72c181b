/*
 * Fires a volley of magic missiles from the paddle, one per launch delay, alternating between its
 * left and right launch points. Activation adds to a remaining count that Update drains. The
 * power-up is active while that count is above zero, and it deactivates when the count reaches
 * zero, when a level celebration plays, or on any ball state change.
 */
using UnityEngine;

public class PowerUpMagicMissile : PowerUpBase
{
    [SerializeField]
    private int m_num_missiles;

    [SerializeField]
    private float m_launch_delay;

    [SerializeField]
    private float m_missle_speed;

    private int m_missiles_remaining;
    private float m_launch_timer;
    private bool m_launch_from_left_side;

    public override bool IsActive
    {
        get { return m_missiles_remaining > 0; }
    }

    public override PlayerResourceType PlayerResourceType
    {
        get { return PlayerResourceType.PowerUpMagicMissile; }
    }

    protected override bool on_activate()
    {
        // Adds rather than sets, so activating again mid-volley extends it: 2 left plus a count of
        // 5 gives 7.
        m_missiles_remaining += m_num_missiles;

        return true;
    }

    public override void deactivate()
    {
        base.deactivate();
        m_missiles_remaining = 0;
    }

    private void on_ball_state_changed_listener(BallState ball_state)
    {
        // The new state is ignored, so every ball state change ends the volley.
        deactivate();
    }

    private void Update()
    {
        if (Main.IsWorldPaused || m_missiles_remaining == 0)
        {
            return;
        }

        if (LevelCelebration.IsPlaying)
        {
            deactivate();
            return;
        }

        // While the timer is at its initial zero, the first missile goes out on the first unpaused
        // frame; after that, each launch resets the timer to the delay.
        m_launch_timer -= Time.deltaTime;

        if (m_launch_timer <= 0f)
        {
            Transform launch_transform = m_launch_from_left_side ?
                Paddle.Instance.LaunchTransformLeft :
                Paddle.Instance.LaunchTransformRight;

            m_launch_from_left_side = !m_launch_from_left_side;

            ProjectileSpawnPayload spawn_payload = new ProjectileSpawnPayload()
            {
                HomingType = ProjectileHomingType.Invalid,
                Origin = launch_transform.position,
                Direction = Vector2.up,
                Rotation = launch_transform.rotation,
                Speed = m_missle_speed,
            };

            ProjectileManager.Instance.spawn(ProjectileType.MagicMissile, spawn_payload);

            m_missiles_remaining--;
            m_launch_timer = m_launch_delay;
        }

        if (m_missiles_remaining == 0)
        {
            deactivate();
        }
    }

    private void Awake()
    {
        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
    }
}
