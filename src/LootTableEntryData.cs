/*
 * Records which loot table variant and resource type a world object draws from, and the entry it
 * will yield. apply_data copies the saved values. It draws a random entry from LootManager only
 * while playing with a current level. improve_pending_loot asks for a new entry restricted to one
 * resource type and keeps the old entry if none comes back.
 */
using UnityEngine;

public class LootTableEntryData : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField]
	LootTableVariant m_loot_table_variant = LootTableVariant.A;
	[SerializeField]
	PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
	#endregion

	#region Properties
	public LootTable.Entry PendingLootEntry { get; private set; }
	public LootTableVariant LootTableVariant
	{
		get { return m_loot_table_variant; }
		// Writes are ignored unless in edit mode, so at runtime the variant changes only through
		// apply_data.
		set { if (Application.isEditor && !Application.isPlaying) m_loot_table_variant = value; }
	}
	public PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } }
	#endregion

	#region Public Interface
	public override string ToString()
	{
		return string.Format("[LootTableEntryData: PendingLootEntry={0}, Variant={1}, PlayerResourceType={2}]", PendingLootEntry, LootTableVariant, PlayerResourceType);
	}
	public void apply_data(WorldObjectSaveDataLoot data)
	{
		m_loot_table_variant = data.LootTableVariant;
		m_player_resource_type = data.PlayerResourceType;

		// In edit mode or with no level loaded, PendingLootEntry keeps its previous value.
		if (!Application.isPlaying || LevelManager.Instance.CurrentLevel == null)
			return;

		PendingLootEntry = LootManager.Instance.get_random_entry(this);
	}
	public bool improve_pending_loot(PlayerResourceType player_resource_type)
	{
		LootTable.Entry entry = LootManager.Instance.get_random_entry(this, player_resource_type);
		if (entry == null)
			return false;

		PendingLootEntry = entry;
		return true;
	}
	#endregion
}
