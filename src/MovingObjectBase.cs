/*
 * Base for objects slowed by the slow-field power-up. Update moves a 0-to-1 ramp toward 1 while
 * the object is inside an active field and back toward 0 otherwise. Velocity scales the base
 * velocity by the field's speed_percent for that ramp. Awake caches the transform, so subclasses
 * that override Awake need to call the base first.
 */
using UnityEngine;

public abstract class MovingObjectBase : MonoBehaviour
{
    protected Transform     m_transform = null;

    protected Vector2 m_base_velocity = Vector2.zero;

    private float m_slow_field_time_normalized = 0f;

    //
    // accessors
    //
    public Vector3 Position
    {
        get { return m_transform.position; }
        set { m_transform.position = value; }
    }
    
    public Vector2 Velocity
    {
        get { return m_base_velocity * PowerUpSlowField.Instance.speed_percent(m_slow_field_time_normalized); }
    }

    //
    // monobehaviour
    //
    protected virtual void Update()
    {
        if (Main.IsWorldPaused || null == PowerUpSlowField.Instance)
        {
            return;
        }

        // The step is the fraction of AccelerationTime that elapsed this frame. Example: 0.5 s at
        // 60 fps is about 0.033, so about 30 frames. A non-positive AccelerationTime makes the
        // ramp jump fully in one frame.
        float time = PowerUpSlowField.Instance.AccelerationTime > 0f ? Time.deltaTime / PowerUpSlowField.Instance.AccelerationTime : 1f;
        if (PowerUpSlowField.Instance.IsActive && PowerUpSlowField.Instance.contains(m_transform.position))
        {
            // The enter sound plays only when the ramp starts from exactly zero, and the exit
            // sound when it returns to zero.
            if (0f == m_slow_field_time_normalized)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.PowerUpSlowFieldEnter);
            }
            m_slow_field_time_normalized += time;
        }
        else
        if(m_slow_field_time_normalized > 0f)
        {
            m_slow_field_time_normalized -= time;
            if (m_slow_field_time_normalized <= 0f)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.PowerUpSlowFieldExit);
            }
        }
        // Clamping keeps the ramp within [0, 1], so the exact-zero checks above still work on the
        // next entry.
        m_slow_field_time_normalized = Mathf.Clamp01(m_slow_field_time_normalized);
    }

    protected virtual void Awake()
    {
        m_transform = transform;
    }
}
