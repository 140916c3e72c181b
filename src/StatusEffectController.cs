/*
 * Tracks timed status effects for one owner, with one runtime slot per effect source that set_up
 * builds from the inspector descriptions. Applying by source sets the slot's remaining time and
 * value, and plays its sound and creates its visual when it turns on; update counts slots down,
 * and reduce_effect_times cuts time from effects that allow it, shaking or removing their visuals.
 * Queries such as is_active, remaining_time and SlowFactor work by effect type across all slots,
 * because several sources can share a type. The removal event fires only when no slot of that type
 * is still active.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class StatusEffectController
{
    /// <summary>
    /// Raised with the type once its last active slot ends, by expiry, time reduction or reset.
    /// </summary>
    public event Action<StatusEffectType> on_status_effect_removed_event;
    [SerializeField]
    private Transform m_attach_point_center = null;
    [SerializeField]
    private Transform m_attach_point_left = null;
    [SerializeField]
    private Transform m_attach_point_right = null;

    /// <summary>
    /// Seconds between shake effects on each side; the left and right timers run independently and
    /// are shared by all effects.
    /// </summary>
    [SerializeField]
    private float m_shake_effect_cooldown = 0f;

    public Transform AttachPointCenter
    {
        get
        {
            return m_attach_point_center;
        }
    }

    public Transform AttachPointLeft
    {
        get
        {
            return m_attach_point_left;
        }
    }

    public Transform AttachPointRight
    {
        get
        {
            return m_attach_point_right;
        }
    }

    /// <summary>
    /// Multiplies one minus the value of every slow slot. Example: slows of 0.5 and 0.2 give 0.5
    /// times 0.8, so 0.4 of normal speed. Completion and reset zero a slot's value, so expired
    /// slows drop out; with no slows the result is 1.
    /// </summary>
    public float SlowFactor
    {
        get
        {
            float factor = 1f;
            foreach (var effect in m_status_effects)
            {
                if (effect == null || effect.Description.StatusEffectType != StatusEffectType.Slow)
                {
                    continue;
                }
                factor *= (1.0f - effect.Value);
            }
            return factor;
        }
    }


    [Serializable]
    private class StatusEffectDescription
    {
        [SerializeField]
        private StatusEffectSource m_source = StatusEffectSource.Invalid;

        [SerializeField]
        private StatusEffectType m_effect_type = StatusEffectType.Invalid;

        [SerializeField]
        private SoundType m_sound_type = SoundType.Invalid;

        [SerializeField]
        private bool m_allow_time_reduction = false;

        [SerializeField]
        private ResourceID m_visual_id;

        [SerializeField]
        private VisualEffectStatusType m_add_effect = VisualEffectStatusType.Invalid;

        public StatusEffectSource Source
        {
            get
            {
                return m_source;
            }
        }

        public StatusEffectType StatusEffectType
        {
            get
            {
                return m_effect_type;
            }
        }

        public SoundType SoundType
        {
            get
            {
                return m_sound_type;
            }
        }

        public bool AllowTimeReduction
        {
            get
            {
                return m_allow_time_reduction;
            }
        }

        public ResourceID VisualID
        {
            get
            {
                return m_visual_id;
            }
        }

        public VisualEffectStatusType AddEffect
        {
            get
            {
                return m_add_effect;
            }
        }
    }

    private class StatusEffect
    {
        public StatusEffectDescription Description
        {
            get;
            set;
        }

        public StatusEffectController Controller
        {
            get;
            set;
        }

        public float RemainingTime
        {
            get;
            set;
        }

        public float Value
        {
            get;
            set;
        }

        public StatusEffectVisual Visual
        {
            get;
            set;
        }

        /// <summary>
        /// Active only while time remains; zero or negative means off.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return RemainingTime > 0f;
            }
        }
    }

    /// <summary>
    /// Flags, so Both, equal to 3, plays a visual on the left and right attach points together.
    /// </summary>
    [Flags]
    public enum Direction
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = Left | Right,
    }

    [SerializeField]
    private StatusEffectDescription[] m_status_effect_descriptions = null;
    /// <summary>
    /// Indexed by StatusEffectSource, so every source value used must be below NumSources; there is
    /// one slot per source.
    /// </summary>
    private StatusEffect[] m_status_effects = new StatusEffect[(int)StatusEffectSource.NumSources];

    /// <summary>
    /// Unwraps a projectile's source, duration and value.
    /// </summary>
    public StatusEffectType apply_projectile_effect(ProjectileEffectTypeDescription projectile_effect)
    {
        return apply_status_effect(projectile_effect.StatusEffectSource, projectile_effect.Duration, projectile_effect.EffectValue);
    }

    /// <summary>
    /// Returns the applied effect's type so callers can react, or Invalid when the source is
    /// Invalid or set_up made no slot for it.
    /// </summary>
    public StatusEffectType apply_status_effect(StatusEffectSource source, float duration, float value)
    {
        if (source == StatusEffectSource.Invalid)
        {
            return StatusEffectType.Invalid;
        }

        StatusEffect status_effect = m_status_effects[(int)source];
        if (status_effect == null)
        {
            return StatusEffectType.Invalid;
        }

        // New visuals always attach at the center point.
        activate_status_effect(status_effect, duration, value, m_attach_point_center);

        return status_effect.Description.StatusEffectType;
    }

    /// <summary>
    /// True if any configured slot of this type has time left.
    /// </summary>
    public bool is_active(StatusEffectType status_effect)
    {
        if (status_effect == StatusEffectType.Invalid)
        {
            return false;
        }

        return Array.Exists(m_status_effects, x => 
            x != null && 
            x.Description.StatusEffectType == status_effect &&
            x.IsActive);
    }

    public float remaining_time(StatusEffectType status_effect)
    {
        if (status_effect == StatusEffectType.Invalid)
        {
            return 0f;
        }
        // A type that no configured effect has gives zero.
        return m_status_effects.Where(x => x != null && x.Description.StatusEffectType == status_effect).Select(x => x.RemainingTime).DefaultIfEmpty(0f).Max();
    }

    /// <summary>
    /// Must run before any apply or query, since until then every slot is null and apply returns
    /// Invalid. Descriptions with an Invalid source are skipped; two descriptions with the same
    /// source leave the later one in the slot.
    /// </summary>
    public void set_up()
    {
        foreach (StatusEffectDescription effect_description in m_status_effect_descriptions)
        {
            if (effect_description.Source == StatusEffectSource.Invalid)
            {
                continue;
            }
            StatusEffect effect = new StatusEffect()
            {
                Description = effect_description,
                Controller = this,
            };
            m_status_effects[(int)effect_description.Source] = effect;
        }
    }

    /// <summary>
    /// Clears every slot, removing visuals and raising removal events for effects that were
    /// running.
    /// </summary>
    public void reset()
    {
        foreach (StatusEffect status_effect in m_status_effects)
        {
            if (status_effect == null)
            {
                continue;
            }
            reset_status_effect(status_effect);
        }
    }

    public void update(float delta_time)
    {
        if (Main.IsWorldPaused)
        {
            return;
        }

        // Shake cooldowns run down here too, and nothing counts down while the world is paused.
        if (m_shake_effect_timer_left > 0f)
        {
            m_shake_effect_timer_left -= Time.deltaTime;
        }
        if (m_shake_effect_timer_right > 0f)
        {
            m_shake_effect_timer_right -= Time.deltaTime;
        }

        foreach (StatusEffect status_effect in m_status_effects)
        {
            if (status_effect == null)
            {
                continue;
            }
            update_status_effect(status_effect, delta_time);
        }
    }

    /// <summary>
    /// Applies the same cut to every slot; reduce_time skips slots that are off or disallow
    /// reduction.
    /// </summary>
    public void reduce_effect_times(float amount, Direction direction)
    {
        foreach (StatusEffect status_effect in m_status_effects)
        {
            if (status_effect == null)
            {
                continue;
            }
            reduce_time(status_effect, amount, direction);
        }
    }

    /// <summary>
    /// The add effect spawns on every application, refreshes included. Sound and the lasting visual
    /// start only when an inactive effect gets a positive duration. Remaining time is replaced, not
    /// added: 2 seconds left and a new 1-second hit leave 1 second.
    /// </summary>
    private void activate_status_effect(StatusEffect status_effect, float duration, float value, Transform attach_point)
    {
        if (status_effect.Description.AddEffect != VisualEffectStatusType.Invalid)
        {
            VisualEffectsManager.Instance.spawn_visual_effect(status_effect.Description.AddEffect, attach_point);
        }

        if (!status_effect.IsActive && duration > 0f)
        {
            SoundManager.Instance.play_sound(status_effect.Description.SoundType);
            if (status_effect.Description.VisualID.IsValid)
            {
                status_effect.Visual = ResourceManager.Instance.create<StatusEffectVisual>(status_effect.Description.VisualID, attach_point);
                if (status_effect.Visual != null)
                {
                    status_effect.Visual.ResourceID = status_effect.Description.VisualID.ID;
                    status_effect.Visual.gameObject.SetActive(true);
                }
            }
        }
        status_effect.RemainingTime = duration;
        status_effect.Value = value;
    }

    private void reset_status_effect(StatusEffect status_effect)
    {
        // Captured before clearing so only effects that were running raise the removal event.
        bool was_active = status_effect.RemainingTime > 0f;        
        status_effect.RemainingTime = 0f;
        status_effect.Value = 0f;
        if (status_effect.Visual != null)
        {
            status_effect.Visual.remove(true);
            status_effect.Visual = null;
        }
        // The event waits until no other slot of the same type is still active.
        if (was_active && on_status_effect_removed_event != null && !is_active(status_effect.Description.StatusEffectType))
        {
            on_status_effect_removed_event(status_effect.Description.StatusEffectType);
        }
    }

    private void update_status_effect(StatusEffect status_effect, float delta_time)
    {
        if (!status_effect.IsActive)
        {
            return;
        }
        // Expiry goes through on_status_effect_complete so visuals and the event are handled as
        // when a swipe ends the effect.
        status_effect.RemainingTime -= delta_time;
        if (status_effect.RemainingTime <= 0f)
        {
            on_status_effect_complete(status_effect);
        }
    }

    private void reduce_time(StatusEffect status_effect, float amount, Direction direction)
    {
        if (!status_effect.IsActive || !status_effect.Description.AllowTimeReduction)
        {
            return;
        }
        // Example: 3 seconds left and a cut of 1.5 leave 1.5 and shake the visual; a cut of 4 ends
        // the effect.
        status_effect.RemainingTime -= amount;
        if (status_effect.RemainingTime <= 0)
        {
            on_status_effect_complete(status_effect);
        }
        else
        {
            play_shake_effect(status_effect, direction);
        }

    }

    /// <summary>
    /// Plays the removal effect on both sides before the visual goes, and zeroes the value so
    /// SlowFactor stops counting it.
    /// </summary>
    private void on_status_effect_complete(StatusEffect status_effect)
    {
        status_effect.RemainingTime = 0f;
        status_effect.Value = 0f;
        if (status_effect.Visual != null)
        {
            play_remove_effect(status_effect, Direction.Both);
            status_effect.Visual.remove(false);
            status_effect.Visual = null;
        }
        if (on_status_effect_removed_event != null && !is_active(status_effect.Description.StatusEffectType))
        {
            on_status_effect_removed_event(status_effect.Description.StatusEffectType);
        }
    }

    private void play_remove_effect(StatusEffect status_effect, Direction direction)
    {
        if (status_effect.Visual != null)
        {
            if ((direction & Direction.Left) != 0)
            {
                status_effect.Visual.play_remove_effect(AttachPointLeft);
            }
            if ((direction & Direction.Right) != 0)
            {
                status_effect.Visual.play_remove_effect(AttachPointRight);
            }
        }
    }

    private void play_shake_effect(StatusEffect status_effect, Direction direction)
    {
        if (status_effect.Visual == null)
        {
            return;
        }

        // Each side fires only once its own cooldown has run out, so rapid swipes shake each side
        // at most once per cooldown.
        if (((direction & Direction.Left) != 0) && (m_shake_effect_timer_left <= 0f))
        {
            status_effect.Visual.play_shake_effect(AttachPointLeft);
            m_shake_effect_timer_left = m_shake_effect_cooldown;
        }
        if (((direction & Direction.Right) != 0) && (m_shake_effect_timer_right <= 0f))
        {
            status_effect.Visual.play_shake_effect(AttachPointRight);
            m_shake_effect_timer_right = m_shake_effect_cooldown;
        }
    }

    /// <summary>
    /// Seconds until each side may shake again; update counts them down.
    /// </summary>
    private float m_shake_effect_timer_left;
    private float m_shake_effect_timer_right;
}
