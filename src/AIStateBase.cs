/*
 * Runs one timed enemy AI behaviour and reports to its WorldObjectEnemy when it starts its active
 * animation, loops, finishes and comes off cooldown. init binds the enemy, prepares the three
 * optional animation controllers and seeds a random cooldown. begin resets the clock, plays the
 * sounds and chains pre, active and post animations through paused-aware delayed callbacks. update
 * advances the clock against m_state_duration and decides between restarting, looping and
 * finishing. update_cooldown runs separately and counts down the cooldown that finishing sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIStateBase : MonoBehaviour
{
    public enum Status
    {
        Loop,
        Finished,
        Updating,
    }

    [SerializeField] protected AIStateType m_state_type = AIStateType.Invalid;

    [SerializeField] protected List<AIStateBranch> m_state_branches;

    [SerializeField] protected List<SoundEffectController> m_sound_effect_controllers;

    [SerializeField] protected AnimationControllerSimple m_animation_controller_pre;

    [SerializeField] protected AnimationControllerSimple m_animation_controller_active;

    [SerializeField] protected AnimationControllerSimple m_animation_controller_post;

    [SerializeField] protected DynamicDifficultyFloat m_duration;

    [SerializeField] protected DynamicDifficultyFloat m_cooldown_time_min;

    [SerializeField] protected DynamicDifficultyFloat m_cooldown_time_max;

    [SerializeField] protected int m_num_loops;

    [SerializeField] protected bool m_ball_must_be_in_play;

    private float m_cooldown_timer;

    /// <summary>
    /// Stays 0 until compute_state_duration runs, and begin with no active controller leaves it
    /// unchanged, so a state without one finishes on its first update.
    /// </summary>
    private float m_state_duration = 0.0f;

    /// <summary>
    /// -1 marks a state that is not running: begin sets 0 and update sets -1 again once a run ends,
    /// which CurrentStatus reads as Finished.
    /// </summary>
    protected float m_state_current_time = -1.0f;

    private int m_loop_current = 0;

    public WorldObjectEnemy Enemy { get; private set; }
    public bool IsFixedPosition { get; private set; }

    public AIStateType AIStateType { get { return m_state_type; } }

    /// <summary>
    /// Loop wins while loops remain, so with m_num_loops 3 the status is Loop until the third run
    /// ends; m_num_loops -1 never passes that test.
    /// </summary>
    public Status CurrentStatus
    {
        get
        {
            if (m_loop_current < m_num_loops)
            {
                return Status.Loop;
            }

            if (m_state_current_time == -1.0f)
            {
                return Status.Finished;
            }

            return Status.Updating;
        }
    }

    public bool IsCoolingDown
    {
        get
        {
            return m_cooldown_timer > 0.0f;
        }
    }

    public List<AIStateBranch> Branches
    {
        get
        {
            return m_state_branches;
        }
    }

    public bool IsValid
    {
        get
        {
            if (m_ball_must_be_in_play && MonoBehaviourSingleton<BallManager>.Instance.BallState != BallState.InPlay)
            {
                return false;
            }

            // Requires a bound enemy whose Cells grid exists and has its [0, 0] entry set.
            return Enemy != null && Enemy.Cells != null && Enemy.Cells[0, 0] != null;
        }
    }

    public virtual void init(WorldObjectEnemy enemy)
    {
        Enemy = enemy;

        if (m_animation_controller_pre != null)
        {
            m_animation_controller_pre.init();
        }

        if (m_animation_controller_active != null)
        {
            m_animation_controller_active.init();
        }

        if (m_animation_controller_post != null)
        {
            m_animation_controller_post.init();
        }

        // Seeding the cooldown here means a fresh state starts out cooling down rather than ready.
        m_cooldown_timer = compute_cooldown_time();
    }

    public virtual List<DynamicDifficultyFloat> fetch_dynamic_difficulty_floats()
    {
        // Branch weights are appended after this state's own duration and cooldown floats.
        List<DynamicDifficultyFloat> return_value = new List<DynamicDifficultyFloat>() { m_duration, m_cooldown_time_min, m_cooldown_time_max };
        m_state_branches.ForEach(x => return_value.AddRange(x.fetch_dynamic_dificulty_floats()));
        return return_value;
    }

    public virtual void begin(bool resume)
    {
        m_state_current_time = 0.0f;

        float active_duration = m_duration.Value;

        // A duration of zero or less means the active animation's own length is used, when there is
        // one.
        if (active_duration <= 0.0f && m_animation_controller_active != null)
        {
            active_duration = m_animation_controller_active.Duration;
        }

        m_sound_effect_controllers.ForEach(x => x.play());

        play_animations(active_duration);

    }

    public virtual void stop()
    {
        m_sound_effect_controllers.ForEach(x => x.stop());
    }

    /// <summary>
    /// Counts down only while positive and calls the enemy once on crossing zero; 0.5 with delta
    /// 0.7 leaves -0.2, notifies, and later calls return at once.
    /// </summary>
    public void update_cooldown(float delta_time)
    {
        if (m_cooldown_timer <= 0.0f)
        {
            return;
        }

        m_cooldown_timer -= delta_time;

        if (m_cooldown_timer > 0.0f)
        {
            return;
        }

        Enemy.on_ai_state_cooldown(this);
    }

    /// <summary>
    /// With m_num_loops 2, the first finished run raises the counter to 1 and restarts via begin;
    /// the second reaches 2, resets the counter, rolls a new cooldown and returns Finished; 0
    /// finishes after one run.
    /// </summary>
    public virtual Status update(float delta_time)
    {
        m_state_current_time += delta_time;

        if (!is_finished())
        {
            return Status.Updating;
        }

        m_loop_current++;
        m_state_current_time = -1.0f;

        // -1 loops forever, but this branch neither calls on_loop nor restarts the clock, leaving
        // the time at -1.
        if (m_num_loops == -1)
        {
            Enemy.on_ai_state_loop(this);
            return Status.Loop;
        }

        if (m_loop_current < m_num_loops)
        {
            Enemy.on_ai_state_loop(this);
            on_loop();
            begin(false); //restart this state
            return Status.Loop;
        }

        m_loop_current = 0;
        m_cooldown_timer = compute_cooldown_time();
        on_finished();
        Enemy.on_ai_state_finished(this);
        return Status.Finished;
    }

    protected virtual bool is_finished()
    {
        return m_state_current_time >= m_state_duration;
    }

    protected virtual void on_finished()
    {

    }

    protected virtual void on_loop()
    {

    }

    /// <summary>
    /// Only with an active controller and an enemy animation is the state duration computed and any
    /// animation played; otherwise begin leaves the state's duration unchanged.
    /// </summary>
    protected void play_animations(float active_duration)
    {
        if (m_animation_controller_active == null)
        {
            return;
        }

        if (Enemy == null)
        {
            return;
        }

        if (Enemy.Animation == null)
        {
            return;
        }

        compute_state_duration(active_duration);

        if (m_state_duration == 0.0f)
        {
            return;
        }

        if (m_animation_controller_pre != null)
        {
            IsFixedPosition = m_animation_controller_pre.play_animation(Enemy.Animation, -1.0f);
            // The active animation starts only after the pre animation's duration has elapsed,
            // through on_animation_pre_complete.
            GameHelper.wait_while_paused(this, () => on_animation_pre_complete(active_duration), m_animation_controller_pre.Duration);
        }
        else
        {
            IsFixedPosition = m_animation_controller_active.play_animation(Enemy.Animation, active_duration);
            Enemy.on_animation_active_started(this);
            GameHelper.wait_while_paused(this, () => on_animation_active_complete(), active_duration);
        }
    }

    void on_animation_pre_complete(float active_duration)
    {
        IsFixedPosition = m_animation_controller_active.play_animation(Enemy.Animation, active_duration);
        Enemy.on_animation_active_started(this);
        GameHelper.wait_while_paused(this, () => on_animation_active_complete(), active_duration);
    }

    /// <summary>
    /// The post animation starts after the active one, in the remaining time that
    /// compute_state_duration added for it.
    /// </summary>
    void on_animation_active_complete()
    {
        Enemy.on_animation_active_complete(this);

        if (m_animation_controller_post == null)
        {
            return;
        }

        IsFixedPosition = m_animation_controller_post.play_animation(Enemy.Animation, -1.0f);
    }

    float compute_cooldown_time()
    {
        // Each cooldown is rolled anew between the current min and max difficulty values.
        return Random.Range(m_cooldown_time_min.Value, m_cooldown_time_max.Value);
    }

    /// <summary>
    /// Sums the whole sequence, e.g. active 2, pre 0.5, post 0.3 gives 2.8; a total of zero or less
    /// becomes 1 so the state still ends.
    /// </summary>
    void compute_state_duration(float active_duration)
    {
        m_state_duration = active_duration;

        if (m_animation_controller_active == null)
        {
            return;
        }

        if (m_animation_controller_pre != null)
        {
            m_state_duration += m_animation_controller_pre.Duration;
        }

        if (m_animation_controller_post != null)
        {
            m_state_duration += m_animation_controller_post.Duration;
        }

        if (m_state_duration <= 0.0f)
        {
            m_state_duration = 1.0f;
        }
    }

    protected virtual void Awake()
    {

    }
}
