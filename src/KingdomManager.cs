using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the kingdoms of the level map and tells listeners when progression crosses into another
/// kingdom.
/// </summary>
public class KingdomManager : MonoBehaviourSingleton<KingdomManager>
{
	#region Events
	/// <summary>
	/// Current and previous kingdom; either is null when the index lies in no kingdom.
	/// </summary>
	public static event Action<KingdomDefinition, KingdomDefinition> on_kingdom_progression_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField] List<KingdomDefinition> m_kingdom_definitions = new List<KingdomDefinition>();
	#endregion

	#region Private Variables
	/// <summary>
	/// The kingdom picked in PopupBootstrap for the level it bootstraps, at that level's index; -1
	/// until a pick.
	/// </summary>
	int m_bootstrap_level_index = -1;
	KingdomType m_bootstrap_kingdom_type = KingdomType.Invalid;
	#endregion

	#region Properties
	public List<KingdomDefinition> KingdomDefinitions { get { return m_kingdom_definitions; } }
	#endregion

	#region Public Methods
	public void setup()
	{
		SortingHelper.sort(m_kingdom_definitions, SortType.Weight);
	}
	public void set_bootstrap_kingdom_type(int level_index, KingdomType kingdom_type)
	{
		m_bootstrap_level_index = level_index;
		m_bootstrap_kingdom_type = kingdom_type;
	}
	public KingdomType get_kingdom_type(int level_index)
	{
		if (level_index == m_bootstrap_level_index)
			return m_bootstrap_kingdom_type;
		KingdomDefinition kingdom_definition = find_kingdom_definition(level_index);
		return kingdom_definition == null ? KingdomType.Invalid : kingdom_definition.KingdomType;
	}
	public bool has_visual_definition(KingdomType kingdom_type, WorldObjectType world_object_type, Footprint footprint, Vitality vitality)
	{
		KingdomDefinition kingdom_definition = m_kingdom_definitions.Find(x => x.KingdomType == kingdom_type);
		return kingdom_definition != null && kingdom_definition.has_visual_definition(world_object_type, footprint, vitality);
	}
	#endregion

	#region Private Methods
	KingdomDefinition find_kingdom_definition(int level_index)
	{
		return m_kingdom_definitions.Find(x => x.contains_level_index(level_index));
	}
	#endregion

	#region Event Handlers
	void on_level_progression_listener(int current_index, int delta)
	{
		KingdomDefinition current = find_kingdom_definition(current_index);
		KingdomDefinition previous = find_kingdom_definition(current_index - delta);
		if (current == previous || on_kingdom_progression_event == null)
			return;

		on_kingdom_progression_event(current, previous);
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
		LevelManager.on_level_progression_event += on_level_progression_listener;
	}
	void OnDestroy()
	{
		LevelManager.on_level_progression_event -= on_level_progression_listener;
	}
	#endregion
}
