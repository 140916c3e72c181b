/*
 * Extends the common save record with a footprint and nested enemy, loot and projectile records
 * for an object that can be spawned. Both constructors rebuild each nested record through that
 * record type's constructor instead of sharing the source's objects. refresh_resource_id
 * recomputes the stored id from the type and footprint through the world object manager.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[Serializable]
public class WorldObjectSaveDataSpawnable : WorldObjectSaveDataCommon
{
    [SerializeField]
    private WorldObjectSaveDataEnemy m_enemy_data;

    [SerializeField]
    private WorldObjectSaveDataLoot m_loot_data;

    [SerializeField]
    private WorldObjectSaveDataProjectile m_projectile_data;

    [SerializeField]
    private Footprint m_footprint = Footprint.Invalid;

    public WorldObjectSaveDataSpawnable(WorldObjectSaveDataSpawnable data) : base(data)
    {
        m_footprint = data.Footprint;
        m_enemy_data = new WorldObjectSaveDataEnemy(data.EnemyData);
        m_loot_data = new WorldObjectSaveDataLoot(data.LootData);
        m_projectile_data = new WorldObjectSaveDataProjectile(data.ProjectileData);
    }

    /// <summary>
    /// Footprint is not read here, so it keeps its Invalid default, and refresh_resource_id would
    /// then reset the id to none.
    /// </summary>
    public WorldObjectSaveDataSpawnable(WorldObjectSaveData data) : base(data)
    {
        m_enemy_data = new WorldObjectSaveDataEnemy(data.EnemyData);
        m_loot_data = new WorldObjectSaveDataLoot(data.LootData);
        m_projectile_data = new WorldObjectSaveDataProjectile(data.ProjectileData);
    }

    /// <summary>
    /// Plain auto-properties without SerializeField, so they are not saved with the record and
    /// start at 0.
    /// </summary>
    public int SpawnColumn { get; set; }
    public int SpawnRow { get; set; }

    public Footprint Footprint { get { return m_footprint; } }
    public WorldObjectSaveDataEnemy EnemyData { get { return m_enemy_data; } }
    public WorldObjectSaveDataLoot LootData { get { return m_loot_data; } }
    public WorldObjectSaveDataProjectile ProjectileData { get { return m_projectile_data; } }

    /// <summary>
    /// Calls to this method are dropped from builds where UNITY_EDITOR is not defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void refresh_resource_id()
    {
        // Without both a type and a footprint no id can be looked up, so the id is reset to none.
        if (WorldObjectType == WorldObjectType.Invalid || Footprint == Footprint.Invalid)
        {
            m_resource_id = ResourceID.INVALID_ID;
            return;
        }

        ResourceID resource_id = MonoBehaviourSingleton<WorldObjectManager>.Instance.fetch_resource_id(WorldObjectType, Footprint);
        // A failed lookup also stores none rather than keeping the previous id.
        m_resource_id = resource_id != null ? resource_id.ID : ResourceID.INVALID_ID;
    }
}
