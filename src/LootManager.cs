using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the loot tables (child components), rolls entries from them by weight and drops the loot
/// pickups.
/// </summary>
public class LootManager : MonoBehaviourSingleton<LootManager>
{
	#region Editor Serialized Fields
	[SerializeField]
	Transform m_temp_object_container = null;
	[SerializeField]
	ResourceID m_loot_resource_id = null;
	#endregion

	#region Attributes
	List<LootTable> m_loot_tables;
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
		m_loot_tables = new List<LootTable>(GetComponentsInChildren<LootTable>());
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// An entry of the data's table, limited to its resource type when it names one; null when
	/// nothing can be picked.
	/// </summary>
	public LootTable.Entry get_random_entry(LootTableEntryData data)
	{
		if (data.PlayerResourceType != PlayerResourceType.Invalid)
		{
			return get_random_entry(data, data.PlayerResourceType);
		}

		LootTable table = get_table(data.LootTableVariant);
		return table != null ? WeightedObjectHelper.get_random_weighted_entry(table.Entries) : null;
	}

	public LootTable.Entry get_random_entry(LootTableEntryData data, PlayerResourceType player_resource_type)
	{
		LootTable table = get_table(data.LootTableVariant);
		if (table == null)
		{
			return null;
		}

		List<LootTable.Entry> entries = table.get_entries(player_resource_type);
		return entries.Count > 0 ? WeightedObjectHelper.get_random_weighted_entry(entries) : null;
	}

	public void spawn_loot(LootTable.Entry entry, Vector3 position)
	{
		LootBase loot = MonoBehaviourSingleton<ResourceManager>.Instance.create<LootBase>(m_loot_resource_id, m_temp_object_container);
		if (loot != null)
		{
			loot.setup(entry, position);
		}
	}
	#endregion

	#region Private Methods
	LootTable get_table(LootTableVariant variant)
	{
		LootTable table = m_loot_tables.Find(x => x.LootTableVariant == variant);
		if (table != null)
		{
			// Refreshes the weights, which follow what the player has unlocked.
			table.setup();
		}
		return table;
	}
	#endregion
}
