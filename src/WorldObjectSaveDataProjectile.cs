/*
 * Saves how a projectile launcher fires: projectile type, direction, targeting, homing, the world
 * object types it targets, and three difficulty-scaled values for launch delay, speed and status
 * effect duration. One constructor copies another record and the other reads a
 * ProjectileLauncherData. Both constructors mark the record valid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class WorldObjectSaveDataProjectile
{
    [SerializeField]
    ProjectileType m_projectile_type = ProjectileType.Invalid;

    [SerializeField]
    ProjectileDirection m_direction = ProjectileDirection.Invalid;

    [SerializeField]
    ProjectileTargetType m_projectile_target_type = ProjectileTargetType.Invalid;

    [SerializeField]
    ProjectileHomingType m_homing_type = ProjectileHomingType.Invalid;

    /// <summary>
    /// Both constructors store the source's list reference itself, so this list is shared with the
    /// source rather than held separately.
    /// </summary>
    [SerializeField]
    List<WorldObjectType> m_target_world_object_types;

    [SerializeField]
    DynamicDifficultyFloat m_launch_delay;

    [SerializeField]
    DynamicDifficultyFloat m_projectile_speed;

    [SerializeField]
    DynamicDifficultyFloat m_status_effect_duration;

    /// <summary>
    /// Starts false and only the constructors set it, so a record left at its defaults reads as
    /// invalid.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    bool m_is_valid = false;

    public WorldObjectSaveDataProjectile(WorldObjectSaveDataProjectile save_data)
    {
        m_projectile_type = save_data.ProjectileType;
        m_direction = save_data.ProjectileDirection;
        m_projectile_target_type = save_data.ProjectileTargetType;
        m_homing_type = save_data.ProjectileHomingType;
        m_target_world_object_types = save_data.TargetWorldObjectTypes;
        // Each difficulty value gets a new DynamicDifficultyFloat built from the source's value,
        // so these fields hold their own objects, unlike the target type list.
        m_launch_delay = new DynamicDifficultyFloat(save_data.LaunchDelay);
        m_projectile_speed = new DynamicDifficultyFloat(save_data.ProjectileSpeed);
        m_status_effect_duration = new DynamicDifficultyFloat(save_data.StatusEffectDuration);
        // The copy is marked valid whatever the source's flag was, whereas the loot copy
        // constructor carries its source's flag over.
        m_is_valid = true;
    }

    public WorldObjectSaveDataProjectile(ProjectileLauncherData projectile_launcher_data)
    {
        m_projectile_type = projectile_launcher_data.ProjectileType;
        m_direction = projectile_launcher_data.ProjectileDirection;
        m_projectile_target_type = projectile_launcher_data.ProjectileTargetType;
        m_homing_type = projectile_launcher_data.ProjectileHomingType;
        m_target_world_object_types = projectile_launcher_data.TargetWorldObjectTypes;
        m_launch_delay = new DynamicDifficultyFloat(projectile_launcher_data.LaunchDelay);
        m_projectile_speed = new DynamicDifficultyFloat(projectile_launcher_data.ProjectileSpeed);
        m_status_effect_duration = new DynamicDifficultyFloat(projectile_launcher_data.StatusEffectDuration);        
        m_is_valid = true;
    }

    public ProjectileType                  ProjectileType       { get { return m_projectile_type;          } }
    public ProjectileDirection             ProjectileDirection  { get { return m_direction;                } }
    public ProjectileTargetType            ProjectileTargetType { get { return m_projectile_target_type;    } }
    public ProjectileHomingType            ProjectileHomingType { get { return m_homing_type;               } }
    public List<WorldObjectType>           TargetWorldObjectTypes { get { return m_target_world_object_types; } }
    public DynamicDifficultyFloat          LaunchDelay          { get { return m_launch_delay;              } }
    public DynamicDifficultyFloat          ProjectileSpeed      { get { return m_projectile_speed;          } }
    public DynamicDifficultyFloat          StatusEffectDuration { get { return m_status_effect_duration;    } }
    public bool                            IsValid              { get { return m_is_valid;                  } }
}
