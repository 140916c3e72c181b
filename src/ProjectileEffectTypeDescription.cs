using UnityEngine;

/// <summary>
/// Serialized value and source of a status effect a projectile applies.
/// </summary>
[System.Serializable]
public class ProjectileEffectTypeDescription
{
    [SerializeField]
    private float m_effect_value;

    [SerializeField]
    private StatusEffectSource m_effect_source = StatusEffectSource.Invalid;

    /// <summary>
    /// Gets or sets the amount of time, in seconds that the effect
    /// will be active after it is applied.
    /// </summary>
    public float Duration { get; set; }

    /// <summary>
    /// Gets the source of the applied effect
    /// </summary>
    public StatusEffectSource StatusEffectSource
    {
        get { return m_effect_source; }
    }

    /// <summary>
    /// Gets the value of the effect
    /// </summary>
    public float EffectValue
    {
        get { return m_effect_value; }
    }
   
}
