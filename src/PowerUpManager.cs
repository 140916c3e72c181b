using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the child power-ups, queues pre-level and pre-launch ones, and turns picked-up loot and
/// level unlocks into activations.
/// </summary>
public class PowerUpManager : MonoBehaviourSingleton<PowerUpManager>
{
    private List<PowerUpBase> m_power_ups;
    private List<PowerUpBase> m_pending_pre_level_power_ups = new List<PowerUpBase>(3);
    private List<PowerUpBase> m_pending_pre_launch_power_ups = new List<PowerUpBase>(3);

    public static event Action<PowerUpBase, bool> on_power_up_toggled_event;
    public static event Action on_pre_level_power_ups_activated_event;

    public List<PowerUpBase> PowerUps
    {
        get
        {
            if (m_power_ups == null)
            {
                // Built lazily on first access, so power-ups must already be children by then.
                m_power_ups = new List<PowerUpBase>(GetComponentsInChildren<PowerUpBase>());
            }

            return m_power_ups;
        }
    }

    public bool HasPendingPreLevelPowerUps
    {
        get { return m_pending_pre_level_power_ups.Count > 0; }
    }

    public int NumPendingPreLevelPowerUps
    {
        get { return m_pending_pre_level_power_ups.Count; }
    }

    /// <summary>
    /// Determines whether or not the given power <see cref="PowerUpBase"/> is queued
    /// for activation
    /// </summary>
    /// <param name="power_up">
    /// The <see cref="PowerUpBase"/> to evaluate
    /// </param>
    /// <returns>
    /// True if the <see cref="PowerUpBase"/> is queued for activation
    /// </returns>
    public bool is_queued(PowerUpBase power_up)
    {
        switch (power_up.PowerUpActivationType)
        {
            case PowerUpActivationType.PreLevel:
                return m_pending_pre_level_power_ups.Contains(power_up);

            case PowerUpActivationType.PreLaunch:
                return m_pending_pre_launch_power_ups.Contains(power_up);

            default:
                return false;
        }
    }

    /// <summary>
    /// Gets if a <see cref="PowerUpBase"/> with concrete type T
    /// is currently queued to be activated.
    /// <para>
    /// Template parameters should all be of type <see cref="PowerUpBase"/>
    /// </para>
    /// </summary>
    public bool is_queued<T>() where T : PowerUpBase
    {
        PowerUpBase power_up;

        // Matches the exact runtime type, so a subclass of T does not count as T.
        power_up = m_pending_pre_level_power_ups.Find(x => x.GetType() == typeof(T));

        if (power_up != null)
        {
            return true;
        }

        power_up = m_pending_pre_launch_power_ups.Find(x => x.GetType() == typeof(T));
        return power_up != null;
    }

    /// <summary>
    /// Toggles whether or not a <see cref="PowerUpBase"/> is unqueued or queued depending
    /// its <see cref="PowerUpActivationType"/>.
    /// <para>
    /// PowerUpActivationType.Loot are not queued, so calls to this method with a
    /// <see cref="PowerUpBase"/> with PowerUpActivationType.Loot will do nothing.
    /// </para>
    /// </summary>
    /// <param name="power_up">
    /// The power up in question.
    /// </param>
    public void toggle_power_up(PowerUpBase power_up)
    {
        // Loot power-ups have no queue and would otherwise make the queue null below.
        if (power_up == null || power_up.PowerUpActivationType == PowerUpActivationType.Loot)
        {
            return;
        }

        bool equipped = false;
        List<PowerUpBase> power_up_queue = get_queue_for_power_up(power_up);

        if (power_up_queue.Contains(power_up))
        {
            power_up_queue.Remove(power_up);
        }

        else
        {
            power_up_queue.Add(power_up);
            equipped = true;
        }

        // The bool sent is true when the power-up was added and false when it was removed.
        if (on_power_up_toggled_event != null)
        {
            on_power_up_toggled_event(power_up, equipped);
        }
    }

    public PowerUpBase get_power_up(PlayerResourceType player_resource_type)
    {
        return PowerUps.Find(x => x.PlayerResourceType == player_resource_type);
    }

    public PowerUpBase get_power_up<T>() where T : PowerUpBase
    {
        return PowerUps.Find(x => x.GetType() == typeof(T));
    }

    public List<PowerUpTimed> get_active_timed_power_ups()
    {
        List<PowerUpTimed> active_power_ups = new List<PowerUpTimed>(3);

        foreach (PowerUpBase power_up_base in PowerUps)
        {
            PowerUpTimed power_up = power_up_base as PowerUpTimed;

            // Only PowerUpTimed instances with time left count; power-ups of other types are never
            // returned.
            if (power_up != null && power_up.TimeRemaining > 0f)
            {
                active_power_ups.Add(power_up);
            }
        }

        return active_power_ups;
    }

    private void on_ball_state_changed_listener(BallState state)
    {
        // Only do something when the ball is put in play.
        if (state != BallState.InPlay)
        {
            return;
        }

        // Activate any power-ups that are set to activate pre-launch.
        m_pending_pre_launch_power_ups.Sort();
        m_pending_pre_launch_power_ups.ForEach(x => x.activate());
        // Cleared after firing, so each queued pre-launch power-up fires once per queueing, on the
        // next launch.
        m_pending_pre_launch_power_ups.Clear();
    }

    private List<PowerUpBase> get_queue_for_power_up(PowerUpBase power_up)
    {
        switch (power_up.PowerUpActivationType)
        {
            case PowerUpActivationType.PreLevel:
                return m_pending_pre_level_power_ups;

            case PowerUpActivationType.PreLaunch:
                return m_pending_pre_launch_power_ups;

            default:
                // Callers must not pass Loot or other unqueued types, since this null is used
                // without a check.
                return null;
        }
    }

    /// <summary>
    /// Activates the next power-up in the queue of pre-level <see cref="PowerUpBase"/>s
    /// </summary>
    private void activate_next_pre_level_power_up()
    {
        if (m_pending_pre_level_power_ups.Count == 0)
        {
            // An empty queue ends the chain, which is where the pre-level completion event is
            // raised.
            send_level_setup_power_up_events();
            return;
        }

        SoundManager.Instance.play_sound(SoundType.PowerUpCastSpell);
        GameHelper.last(m_pending_pre_level_power_ups).activate();
    }

    private void send_level_setup_power_up_events()
    {
        if (on_pre_level_power_ups_activated_event != null)
        {
            on_pre_level_power_ups_activated_event();
        }

        if (on_power_up_toggled_event != null)
        {
            // Resends pre-launch entries as newly toggled so the UI reorders their icons after the
            // pre-level sequence.
            foreach (PowerUpBase power_up in m_pending_pre_launch_power_ups)
            {
                // Oldest pattern in the book...
                // I want to receive new events on power ups that are
                // "toggled" so my icons will go to the "front" of the
                // UI element when it's queued.
                on_power_up_toggled_event(power_up, true);
            }
        }
    }

    private void on_level_progression_listener(int current_index, int delta)
    {
        foreach (PowerUpBase power_up in PowerUps)
        {
            if (power_up.PowerUpActivationType == PowerUpActivationType.Loot)
            {
                continue;
            }

            // Gifts only power-ups unlocked at the current progression index, and only if the
            // player has never acquired one.
            if (power_up.RequiredProgressionIndex != LevelManager.Instance.CurrentProgressionIndex)
            {
                continue;
            }

            if (Statistics.get_num_acquired(power_up.PlayerResourceType) > 0)
            {
                continue;
            }

            PlayerResourceManager.Instance.add_amount(
                power_up.PlayerResourceType, power_up.UnlockGiftAmount, PlayerResourceSource.UnlockLevel
            );
        }
    }

    private void on_level_setup_complete_listener()
    {
        m_pending_pre_level_power_ups.Sort();
        // Short pause-aware delay before the chain starts; the queue is sorted first so its last
        // entry is the one activated.
        GameHelper.wait_while_paused(this, activate_next_pre_level_power_up, 0.1f);
    }

    private void on_level_quit_listener(LevelQuitSource source)
    {
        // Stopping coroutines also cancels a pending delayed start of the pre-level chain.
        StopAllCoroutines();

        m_pending_pre_level_power_ups.Clear();
        m_pending_pre_launch_power_ups.Clear();

        // Uses the field directly, so it relies on PowerUps having been read before a level is
        // quit.
        m_power_ups.ForEach(power_up => power_up.deactivate());
    }

    private void on_power_up_activation_complete_listener(PowerUpBase power_up)
    {
        if (power_up.PowerUpActivationType != PowerUpActivationType.PreLevel)
        {
            return;
        }

        // Removes the entry just activated, which activate_next_pre_level_power_up took from the
        // end.
        GameHelper.pop(m_pending_pre_level_power_ups);
        activate_next_pre_level_power_up();
    }

    private void on_player_resource_power_up_changed_listener(
        PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
    {
        // Assumes every changed resource type maps to a child power-up; a missing one makes this
        // null.
        PowerUpBase power_up = get_power_up(resource_type);

        // Activate a power up when it's picked up if it's a "loot" type.
        if (power_up.PowerUpActivationType == PowerUpActivationType.Loot)
        {
            power_up.activate();
        }
    }

    private void Awake()
    {
        MonoBehaviourSingleton<PowerUpManager>.Instance = this;

        BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
        LevelManager.on_level_progression_event += on_level_progression_listener;
        LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
        LevelManager.on_level_quit_event += on_level_quit_listener;
        PlayerResource.on_power_up_changed_event += on_player_resource_power_up_changed_listener;
        PowerUpBase.on_power_up_activation_complete_event += on_power_up_activation_complete_listener;
    }
}
