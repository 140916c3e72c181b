/*
 * Owns every live projectile. It creates projectiles from the resource pool, tracks them, and
 * pools them again when they are murdered, leave the bounds, are destroyed explicitly, or the
 * level is quit. Spawning from launcher data first works out a target or a direction from the
 * launcher's settings. It then hands a payload to the type-based spawn, which activates the object
 * and calls its on_spawned. Positional targets are marker objects kept in an active list and an
 * unused list; a projectile's marker goes back to the unused list when the projectile is pooled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileManager : MonoBehaviourSingleton<ProjectileManager> 
{
    /// <summary>
    /// Maps a projectile type to the resource entry it is created from; when several entries match,
    /// Find takes the first.
    /// </summary>
    [Serializable]
    private class ProjectileResourceID
    {
        [SerializeField]
        private ResourceID m_resource_id = null;
        [SerializeField]
        private ProjectileType m_projectile_type = ProjectileType.Invalid;

        public ProjectileType ProjectileType
        {
            get
            {
                return m_projectile_type;
            }
        }
        public ResourceID ResourceID
        {
            get
            {
                return m_resource_id;
            }
        }
    }

    [SerializeField]
    private Transform m_temp_object_container = null;
    [SerializeField]
    private List<ProjectileResourceID> m_resource_ids = null;
    [SerializeField]
    private ResourceID m_target_prefab_id = null;

    public static event Action<ProjectileBase> on_projectile_spawned_event = delegate { };

    /// <summary>
    /// Projectiles currently handed out. destroy acts only on members, and return_to_pool removes
    /// them.
    /// </summary>
    private List<ProjectileBase> m_spawned_projectiles = new List<ProjectileBase>(100);
    /// <summary>
    /// Target markers in use and markers waiting for reuse; a marker moves between the two lists
    /// and is never in both.
    /// </summary>
    private List<GameObject> m_active_targets = new List<GameObject>(10);
    private List<GameObject> m_unused_targets = new List<GameObject>(10);

    // public

    public ProjectileBase get_closest_object(Vector3 origin, float y_min = float.MinValue)
    {
        // A y_min above float.MinValue keeps only projectiles strictly above it, in a new list;
        // the default searches every tracked projectile.
        var all_possibilities = (y_min > float.MinValue)
            ? m_spawned_projectiles.FindAll(x => x.Position.y > y_min)
            : m_spawned_projectiles;
        return GameHelper.calculate_closest(origin, all_possibilities, float.MaxValue);
    }

    /// <summary>
    /// Reuses an unused marker if one exists, otherwise creates one from the target prefab. Either
    /// way the marker is placed at target_position and recorded as active.
    /// </summary>
    public Transform get_projectile_target_object(Vector3 target_position)
    {
        if (m_unused_targets.Count > 0)
        {
            var unused_target = GameHelper.pop(m_unused_targets);
            m_active_targets.Add(unused_target);
            unused_target.gameObject.SetActive(true);
            unused_target.transform.position = target_position;
            return unused_target.transform;
        }
        var target_resource = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_target_prefab_id, m_temp_object_container);
        if (target_resource == null)
        {
            Debug.LogError("ProjectileManager is unable to create a new target.");
            return null;
        }
        target_resource.transform.position = target_position;
        m_active_targets.Add(target_resource);
        return target_resource.transform;
    }

    /// <summary>
    /// Returns null when no launcher data is given, when a homing launcher finds no target, or when
    /// the projectile cannot be created.
    /// </summary>
    public ProjectileBase spawn(ProjectileLauncherData launcher_data, Vector3 origin_position, SpawnSource source)
    {
        if (launcher_data == null)
        {
            return null;
        }
        var payload = new ProjectileSpawnPayload(launcher_data, origin_position, source);
        switch (launcher_data.ProjectileDirection)
        {
            case ProjectileDirection.Homing:
                var homing_target = get_projectile_target(origin_position, launcher_data.ProjectileTargetType, launcher_data.TargetWorldObjectTypes);
                if (homing_target == null)
                {
                    return null;
                }
                payload.Target = homing_target;
                break;
            case ProjectileDirection.Direct:
                // A Direct launcher with a Random target type keeps the direction the payload was
                // built with.
                if (launcher_data.ProjectileTargetType == ProjectileTargetType.Random)
                {
                    break;
                }
                // Player targets come back as the paddle's own transform, not a marker.
                // return_projectile_target ignores anything outside the active list, so handing
                // that transform back has no effect.
                var target = get_projectile_target(origin_position, launcher_data.ProjectileTargetType, launcher_data.TargetWorldObjectTypes);
                if (target != null)
                {
                    // Left unnormalized; on_spawned normalizes it.
                    payload.Direction = target.position - origin_position;
                    // Only the direction is kept, so a marker taken for it goes back at once.
                    return_projectile_target(target);
                }
                break;
            case ProjectileDirection.Random:
                // Uses the same random x range and paddle height as the Random target type, but
                // creates no marker.
                var position = get_random_position_along_paddle();
                payload.Direction = position - origin_position;
                break;
        }
        var projectile = spawn(launcher_data.ProjectileType, payload);
        // A marker taken for a projectile that did not spawn goes back.
        if (projectile == null)
        {
            return_projectile_target(payload.Target);
        }
        return projectile;
    }

    /// <summary>
    /// Takes a projectile of the given type from the pool, activates it, calls on_spawned with the
    /// payload and announces it on the spawned event.
    /// </summary>
    public ProjectileBase spawn(ProjectileType projectile_type, ProjectileSpawnPayload payload)
    {
        var projectile = ready_projectile(projectile_type);
        if (projectile == null)
        {
            return null;
        }
        projectile.gameObject.SetActive(true);
        // The payload's type is overwritten, so the projectile records the type it was built from.
        payload.ProjectileType = projectile_type;
        projectile.on_spawned(payload);
        on_projectile_spawned_event(projectile);
        return projectile;
    }

    public void destroy(ProjectileBase projectile)
    {
        if (projectile == null)
        {
            return;
        }
        // Untracked projectiles, including ones already pooled, are ignored, so destroying one
        // twice does nothing.
        if (!m_spawned_projectiles.Contains(projectile))
        {
            return;
        }
        return_to_pool(projectile);
    }

    // private

    private ProjectileBase ready_projectile(ProjectileType projectile_type)
    {
        // No projectile is created while no level is loaded.
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null)
        {
            return null;
        }
        var type_container = m_resource_ids.Find(x => x.ProjectileType == projectile_type);
        if (type_container == null)
        {
            return null;
        }
        var projectile_resource = MonoBehaviourSingleton<ResourceManager>.Instance.create<ProjectileBase>(type_container.ResourceID, m_temp_object_container);
        if (projectile_resource == null)
        {
            return null;
        }
        m_spawned_projectiles.Add(projectile_resource);
        // Rotation and scale go back to defaults here; on_spawned later sets the rotation from the
        // payload.
        projectile_resource.transform.eulerAngles = Vector3.zero;
        projectile_resource.transform.localScale = Vector3.one;
        // Stores the numeric ID of the resource entry the projectile was created from.
        projectile_resource.ResourceID = type_container.ResourceID.ID;
        return projectile_resource;
    }

    /// <summary>
    /// Resolves a target transform for a launcher. Random and PlayerPositionAtLaunch take a marker,
    /// which the caller returns. Player gives the live paddle transform, so homing follows the
    /// paddle. The result is null for any other type, or when no world object of the listed types
    /// is found.
    /// </summary>
    private Transform get_projectile_target(Vector3 position, ProjectileTargetType target_type, List<WorldObjectType> world_object_types)
    {
        if (target_type == ProjectileTargetType.Player)
        {
            return MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter;
        }
        else if (target_type == ProjectileTargetType.Random)
        {
            // x is uniform between the left and right edges, y is the paddle launch height at this
            // moment, and z is 0.
            var target_x = UnityEngine.Random.Range(MonoBehaviourSingleton<LevelManager>.Instance.EdgeLeft.transform.position.x, MonoBehaviourSingleton<LevelManager>.Instance.EdgeRight.transform.position.x);
            var target_position = new Vector3(target_x, MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position.y, 0f);
            return get_projectile_target_object(target_position);
        }
        else if (target_type == ProjectileTargetType.PlayerPositionAtLaunch)
        {
            // A snapshot of the paddle position, so the projectile aims where the paddle was at
            // launch.
            var target_position = MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position;
            return get_projectile_target_object(target_position);
        }
        else if (target_type == ProjectileTargetType.WorldObjectType && world_object_types.Count > 0)
        {
            var possible_targets = new List<WorldObjectBase>(world_object_types.Count);
            foreach (var world_object_type in world_object_types)
            {
                if (world_object_type == WorldObjectType.Invalid)
                {
                    continue;
                }
                // The closest object of each type is found first, then the closest among those.
                var closest_target_of_type = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_closest_object(position, world_object_type);
                if (closest_target_of_type == null)
                {
                    continue;
                }
                possible_targets.Add(closest_target_of_type);
            }
            if (possible_targets.Count == 0)
            {
                return null;
            }
            WorldObjectBase final_target = null;
            float closest_distance = float.MaxValue;
            foreach (var target in possible_targets)
            {
                var distance = (target.VisualTransform.position - position).sqrMagnitude;
                // Only strictly greater distances are skipped, so on a tie the later type in the
                // list wins.
                if (distance > closest_distance)
                {
                    continue;
                }
                final_target = target;
                closest_distance = distance;
            }
            // Returns the winner's VisualTransform, the same transform its distance was measured
            // from.
            return (final_target != null) ? final_target.VisualTransform : null;
        }
        return null;
    }

    private Vector3 get_random_position_along_paddle()
    {
        var target_x = UnityEngine.Random.Range(MonoBehaviourSingleton<LevelManager>.Instance.EdgeLeft.transform.position.x, MonoBehaviourSingleton<LevelManager>.Instance.EdgeRight.transform.position.x);
        var target_position = new Vector3(target_x, MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position.y, 0f);
        return target_position;
    }

    private void pool_all_projectiles()
    {
        // Null entries are removed first: return_to_pool returns early for null without removing
        // it, which would leave the loop stuck on index 0.
        m_spawned_projectiles.RemoveAll(x => x == null);
        while (m_spawned_projectiles.Count > 0)
        {
            return_to_pool(m_spawned_projectiles[0]);
        }
    }

    /// <summary>
    /// Pools one projectile; destroy, the murder and out-of-bounds listeners and level quit all end
    /// here.
    /// </summary>
    private void return_to_pool(ProjectileBase projectile)
    {
        if (projectile == null)
        {
            return;
        }
        // The marker is returned before reset clears Target; in the other order the marker would
        // stay in the active list.
        return_projectile_target(projectile.Target);
        projectile.reset();
        projectile.gameObject.SetActive(false);
        m_spawned_projectiles.Remove(projectile);
        MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(projectile);
    }

    private void return_projectile_target(Transform target)
    {
        if (target == null)
        {
            return;
        }
        // Searches from the end and stops at the first match. Only a marker in the active list has
        // its position, rotation and scale reset, is deactivated and moves to the unused list.
        for (int index = m_active_targets.Count - 1; index >= 0; index--)
        {
            if (m_active_targets[index].transform != target)
            {
                continue;
            }
            target.position = Vector3.zero;
            target.rotation = Quaternion.identity;
            target.localScale = Vector3.one;
            target.gameObject.SetActive(false);
            m_unused_targets.Add(m_active_targets[index]);
            m_active_targets.RemoveAt(index);
            break;
        }
    }

    private void on_projectile_murder_listener(ProjectileBase projectile)
    {
        return_to_pool(projectile);
    }

    private void on_projectile_out_of_bounds_listener(ProjectileBase projectile)
    {
        return_to_pool(projectile);
    }

    private void on_level_quit_listener(LevelQuitSource source)
    {
        // Quitting a level pools every tracked projectile.
        pool_all_projectiles();
    }

    // raw unity messages

    private void Awake()
    {
        // Sets the singleton and subscribes to level quit and to the projectile murder and
        // out-of-bounds events, which drive pooling.
        Instance = this;
        LevelManager.on_level_quit_event += on_level_quit_listener;
        ProjectileBase.on_projectile_murder_event += on_projectile_murder_listener;
        ProjectileBase.on_projectile_out_of_bounds_event += on_projectile_out_of_bounds_listener;
    }
}
