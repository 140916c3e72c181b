using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One kingdom of the level map: its levels (an inclusive index range), its map prefab and the
/// world-object visuals it has art for.
/// </summary>
[Serializable]
public class KingdomDefinition : ISortable
{
	#region Editor Serialized Fields
	[SerializeField] KingdomType m_kingdom_type = KingdomType.Invalid;
	[SerializeField] int m_level_index_min = 0;
	[SerializeField] int m_level_index_max = 0;
	[SerializeField] ResourceID m_resource_map = null;
	[SerializeField] List<VisualDefinition> m_visual_definitions = new List<VisualDefinition>();
	#endregion

	#region Properties
	public KingdomType KingdomType { get { return m_kingdom_type; } }
	public int LevelIndexMin { get { return m_level_index_min; } }
	public int LevelIndexMax { get { return m_level_index_max; } }
	public ResourceID ResourceMap { get { return m_resource_map; } }
	public string DisplayName { get { return m_kingdom_type.ToString(); } }
	public string ObjectName { get { return m_kingdom_type.ToString(); } }
	/// <summary>
	/// Kingdoms sort in level order.
	/// </summary>
	public int SortWeight { get { return m_level_index_min; } }
	#endregion

	#region Public Methods
	public bool contains_level_index(int level_index)
	{
		return level_index >= m_level_index_min && level_index <= m_level_index_max;
	}
	public bool has_visual_definition(WorldObjectType world_object_type, Footprint footprint, Vitality vitality)
	{
		return m_visual_definitions != null && m_visual_definitions.Exists(x => x.WorldObjectType == world_object_type && x.Footprint == footprint && x.Vitality == vitality);
	}
	#endregion

	/// <summary>
	/// A world-object look that this kingdom's art covers.
	/// </summary>
	[Serializable]
	public class VisualDefinition
	{
		[SerializeField] WorldObjectType m_world_object_type = WorldObjectType.Invalid;
		[SerializeField] Footprint m_footprint = Footprint.Invalid;
		[SerializeField] Vitality m_vitality = Vitality.One;

		public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
		public Footprint Footprint { get { return m_footprint; } }
		public Vitality Vitality { get { return m_vitality; } }
	}
}
