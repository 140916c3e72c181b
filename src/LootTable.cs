/*
 * Holds a weighted set of loot entries, each a list of player resource changes with an editor
 * weight. Table setup runs setup on every entry. Entry setup drops invalid resource types and sets
 * the runtime weight to zero if any listed power-up is still locked. It then scales the weight of
 * entries that grant premium currency. An entry's Weight reads this adjusted value, so setup must
 * run before weights are used. get_entries filters the entries that contain a given resource type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LootTable : MonoBehaviour, IWeightedObject
{
	[Serializable]
	public class Entry : IWeightedObject
	{
		#region Editor Serialized Fields
		[SerializeField]
		List<PlayerResourceChangeData> m_player_resources;
		[SerializeField]
		int m_weight;
		#endregion

		#region Attributes
		/// <summary>
		/// Runtime weight computed by setup; it stays 0 until setup has run.
		/// </summary>
		int m_adjusted_weight;
		#endregion

		#region Properties
		public List<PlayerResourceChangeData> PlayerResources { get { return m_player_resources; } }
		public int Weight { get { return m_adjusted_weight; } }
		public int DefaultWeight { get { return m_weight; } }
		#endregion

		#region Public Interface
		public override string ToString()
		{
			return string.Format("[Entry: DominantPlayerResource={0}, Weight={1}]", get_dominant_player_resource_type(), Weight);
		}
		public PlayerResourceType get_dominant_player_resource_type()
		{
			if (m_player_resources.Count == 0)
				return PlayerResourceType.Invalid;

			// Sorts the serialized list itself, descending by ChangeAmount, so the stored order
			// changes as a side effect. Amounts 5, 20, 10 become 20, 10, 5 and the 20 entry's type
			// is returned.
			m_player_resources.Sort((x, y) => y.ChangeAmount.CompareTo(x.ChangeAmount));
			return m_player_resources[0].PlayerResourceType;
		}
		public void setup()
		{
			m_adjusted_weight = m_weight;
			m_player_resources.RemoveAll(x => x.PlayerResourceType == PlayerResourceType.Invalid || x.PlayerResourceType == PlayerResourceType.PowerUpInvalid);
			
			// Resource types above PowerUpInvalid are treated as power-ups.
			List<PlayerResourceChangeData> power_up_resources = m_player_resources.FindAll(x => x.PlayerResourceType > PlayerResourceType.PowerUpInvalid);
			if (power_up_resources.Count == 0)
				return;

			foreach (PlayerResourceChangeData player_resource_change_data in power_up_resources)
			{
				// Power-up types the manager doesn't know (null) leave the weight alone.
				PowerUpBase power_up = PowerUpManager.Instance.get_power_up(player_resource_change_data.PlayerResourceType);
				if (power_up == null)
					continue;

				if (!power_up.IsUnlocked)
				{
					// A single locked power-up removes the entry from weighted selection.
					m_adjusted_weight = 0;
					break;
				}
			}

			if (m_player_resources.Exists(x => x.PlayerResourceType == PlayerResourceType.CurrencyPremium))
				m_adjusted_weight = Mathf.CeilToInt(m_adjusted_weight * ABVariables.PLAYER_RESOURCE_GEMS_SPAWN_RATE_MULTIPLIER.Value);
		}
		#endregion
	}
	
	#region Editor Serialized Fields
	[SerializeField]
	int m_weight;
	[SerializeField]
	List<Entry> m_entries;
	[SerializeField]
	LootTableVariant m_variant = LootTableVariant.Invalid;
	#endregion

	#region Properties
	public LootTableVariant LootTableVariant { get { return m_variant; } }
	/// <summary>
	/// The table's own weight is the raw serialized value; no adjustment applies to it.
	/// </summary>
	public int Weight { get { return m_weight; } }
	public List<Entry> Entries { get { return m_entries; } }
	#endregion

	#region Public Interface
	public List<Entry> get_entries(PlayerResourceType player_resource_type)
	{
		List<Entry> entries = new List<Entry>(m_entries.Count);
		foreach (Entry entry in m_entries)
		{
			// Keeps an entry if any of its resource changes has the requested type, in m_entries
			// order; an empty result means no match.
			if (entry.PlayerResources.Find(x => x.PlayerResourceType == player_resource_type) != null)
				entries.Add(entry);
		}
		return entries;
	}
	public void setup()
	{
		m_entries.ForEach(x => x.setup());
	}
	#endregion
}
