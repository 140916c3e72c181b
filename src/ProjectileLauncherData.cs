/*
 * Holds one launcher's projectile settings, set in the inspector or overwritten from saved level
 * data by apply_data. ProjectileManager.spawn reads the direction, target type, target world
 * object types and projectile type from it. The three difficulty-scaled values are
 * DynamicDifficultyFloat and can be gathered together through fetch_dynamic_dificulty_floats.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileLauncherData : MonoBehaviour 
{
    [SerializeField]
    private ProjectileType m_projectile_type = ProjectileType.Invalid;
    [SerializeField]
    private ProjectileDirection m_direction = ProjectileDirection.Invalid;
    [SerializeField]
    private ProjectileTargetType m_projectile_target_type = ProjectileTargetType.Invalid;
    [SerializeField]
    private ProjectileHomingType m_homing_type = ProjectileHomingType.Invalid;
    /// <summary>
    /// World object types that a WorldObjectType target picks from; ProjectileManager skips Invalid
    /// entries.
    /// </summary>
    [SerializeField]
    private List<WorldObjectType> m_target_world_object_types = null;
    [SerializeField]
    private DynamicDifficultyFloat m_launch_delay = default(DynamicDifficultyFloat);
    [SerializeField]
    private DynamicDifficultyFloat m_projectile_speed = default(DynamicDifficultyFloat);
    [SerializeField]
    private DynamicDifficultyFloat m_status_effect_duration = default(DynamicDifficultyFloat);

    public ProjectileType ProjectileType
    {
        get
        {
            return m_projectile_type;
        }
    }

    public ProjectileDirection ProjectileDirection
    {
        get
        {
            return m_direction;
        }
    }
    public ProjectileTargetType ProjectileTargetType
    {
        get
        {
            return m_projectile_target_type;
        }
    }

    public ProjectileHomingType ProjectileHomingType
    {
        get
        {
            return m_homing_type;
        }
    }

    public List<WorldObjectType> TargetWorldObjectTypes
    {
        get
        {
            return m_target_world_object_types;
        }
    }

    public DynamicDifficultyFloat LaunchDelay
    {
        get
        {
            return m_launch_delay;
        }
    }

    public DynamicDifficultyFloat ProjectileSpeed
    {
        get
        {
            return m_projectile_speed;
        }
    }
    public DynamicDifficultyFloat StatusEffectDuration
    {
        get
        {
            return m_status_effect_duration;
        }
    }

    // public

    public void apply_data(WorldObjectSaveDataProjectile data)
    {
        m_projectile_type = data.ProjectileType;
        m_direction = data.ProjectileDirection;
        m_projectile_target_type = data.ProjectileTargetType;
        m_homing_type = data.ProjectileHomingType;
        // The saved list object itself is stored, not a copy, so later changes made through either
        // reference are seen by both.
        m_target_world_object_types = data.TargetWorldObjectTypes;
        // Each saved float is wrapped in a new DynamicDifficultyFloat, replacing whatever the
        // inspector held.
        m_launch_delay = new DynamicDifficultyFloat(data.LaunchDelay);
        m_projectile_speed = new DynamicDifficultyFloat(data.ProjectileSpeed);
        m_status_effect_duration = new DynamicDifficultyFloat(data.StatusEffectDuration);
    }

    /// <summary>
    /// Returns a new list of the three difficulty values in a fixed order: launch delay, projectile
    /// speed, status effect duration. Adding or removing entries does not change which fields this
    /// launcher holds.
    /// </summary>
    public List<DynamicDifficultyFloat> fetch_dynamic_dificulty_floats()
    {
        var dynamic_difficulty_floats = new List<DynamicDifficultyFloat>();
        dynamic_difficulty_floats.Add(m_launch_delay);
        dynamic_difficulty_floats.Add(m_projectile_speed);
        dynamic_difficulty_floats.Add(m_status_effect_duration);
        return dynamic_difficulty_floats;
    }
}
