using UnityEngine;

/// <summary>
/// Base for power-ups that stay active for a duration counted down during unpaused frames.
/// </summary>
public abstract class PowerUpTimed : PowerUpBase
{
    private float m_time_remaining;

    /// <summary>
    /// Gets the amount of time when the addition of the power 
    /// to a <see cref="PowerUpManager"/> begins the death
    /// sequence of this <see cref="PowerUpBase"/>.
    /// 
    /// <see cref="PowerUpTimed"/> concrete classes should use
    /// this value to handle ending it's power up state.
    /// </summary>
    public abstract float ActivationDuration { get; }

    public float TimeRemaining
    {
        get { return m_time_remaining; }
        // Clamped at zero so the exact zero comparisons in Update hold.
        private set { m_time_remaining = Mathf.Max(value, 0f); }
    }

    public override bool IsActive
    {
        get { return TimeRemaining > 0f; }
    }

    public override void deactivate()
    {
        base.deactivate();
        TimeRemaining = 0f;
    }

    protected override bool on_activate()
    {
        // Stacks, so activating twice with a 5 second duration leaves 10 seconds.
        TimeRemaining += ActivationDuration;
        return true;
    }

    private void Update()
    {
        if (Main.IsWorldPaused || TimeRemaining == 0f)
        {
            return;
        }

        TimeRemaining -= Time.deltaTime;

        // Overshooting deltaTime clamps to zero here, so this fires on the final frame.
        if (TimeRemaining == 0f)
        {
            deactivate();
        }
    }
}
