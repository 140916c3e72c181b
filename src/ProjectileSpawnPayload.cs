/*
 * Bundles everything needed to spawn a projectile; the magic missile fills it with an initializer,
 * which leaves unset fields at their defaults.
 */
using UnityEngine;

public struct ProjectileSpawnPayload
{
    public ProjectileType ProjectileType;
    public ProjectileHomingType HomingType;
    public SpawnSource Source;
    public Vector3 Origin;
    public Vector2 Direction;
    public Quaternion Rotation;
    public Transform Target;
    public float Speed;
    public float StatusEffectDuration;

    public ProjectileSpawnPayload(ProjectileLauncherData launcher_data, Vector3 origin_position, SpawnSource source)
    {
        ProjectileType = launcher_data.ProjectileType;
        HomingType = launcher_data.ProjectileHomingType;
        Source = source;

        Origin = origin_position;
        // Launcher-built projectiles start heading straight down, unrotated and without a target.
        Direction = new Vector2(0f, -1f);
        Rotation = Quaternion.identity;
        Target = null;

        // Speed and status duration are copied from the launcher's values.
        Speed = launcher_data.ProjectileSpeed.Value;
        StatusEffectDuration = launcher_data.StatusEffectDuration.Value;
    }
}
