/*
 * Saves the loot table variant and player resource type for a world object, with a flag for
 * whether the record holds real data. A record left at its defaults has both enums set to Invalid
 * and the flag false.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldObjectSaveDataLoot
{
    [SerializeField]
    [HideInInspector]
    private bool m_is_valid = false;

    [SerializeField]
    private LootTableVariant m_loot_table_variant = LootTableVariant.Invalid;

    [SerializeField]
    private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;

    /// <summary>
    /// The copy is valid only where the source record was.
    /// </summary>
    public WorldObjectSaveDataLoot(WorldObjectSaveDataLoot save_data)
    {
        m_loot_table_variant = save_data.LootTableVariant;
        m_player_resource_type = save_data.PlayerResourceType;
        m_is_valid = save_data.IsValid;
    }

    /// <summary>
    /// Building from a loot table entry always marks the record valid.
    /// </summary>
    public WorldObjectSaveDataLoot(LootTableEntryData loot_data)
    {
        m_loot_table_variant = loot_data.LootTableVariant;
        m_player_resource_type = loot_data.PlayerResourceType;
        m_is_valid = true;
    }

    public LootTableVariant   LootTableVariant     { get { return m_loot_table_variant; } }
    public PlayerResourceType PlayerResourceType   { get { return m_player_resource_type; } }
    public bool               IsValid              { get { return m_is_valid; } }

}
