using System;
using UnityEngine;

/// <summary>
/// One entry of LevelManager's level list: the prefab to load and its type, plus the best score
/// and tier earned, saved under UniqueID.
/// </summary>
[Serializable]
public class LevelDefinition : ISortable
{
	#region Editor Serialized Fields
	[SerializeField]
	string m_display_name;
	[SerializeField]
	string m_object_name;
	[SerializeField]
	string m_unique_id;
	[SerializeField]
	LevelType m_level_type = LevelType.Invalid;
	[SerializeField]
	ResourceID m_resource_id;
	[SerializeField]
	int m_sort_weight;
	#endregion

	#region Properties
	public int Index { get; private set; }
	/// <summary>
	/// Number shown to the player, from 1; -1 for unlock levels.
	/// </summary>
	public int DisplayIndex { get; private set; }
	public string DisplayName { get { return m_display_name; } }
	public string ObjectName { get { return m_object_name; } }
	public string UniqueID { get { return m_unique_id; } }
	public LevelType LevelType { get { return m_level_type; } set { m_level_type = value; } }
	public ResourceID ResourceID { get { return m_resource_id; } }
	public int SortWeight { get { return m_sort_weight; } set { m_sort_weight = value; } }
	/// <summary>
	/// Zero until the level is first completed.
	/// </summary>
	public ScoreTier ScoreTier
	{
		get { return (ScoreTier)SaveSystem.get_int(ScoreTierSaveKey, (int)ScoreTier.Zero); }
		set { SaveSystem.set_int(ScoreTierSaveKey, (int)value); }
	}
	public int Score
	{
		get { return SaveSystem.get_int(ScoreSaveKey, 0); }
		set { SaveSystem.set_int(ScoreSaveKey, value); }
	}
	string ScoreTierSaveKey { get { return "LevelDefinition::" + m_unique_id + "::ScoreTier"; } }
	string ScoreSaveKey { get { return "LevelDefinition::" + m_unique_id + "::Score"; } }
	#endregion

	#region Public Interface
	public void setup(int index, int display_index)
	{
		Index = index;
		DisplayIndex = display_index;
	}

	/// <summary>
	/// Keeps the best score and tier of the finished current level; the tier comes from the level
	/// score through the level's score definition.
	/// </summary>
	public void score_level()
	{
		int score = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.LevelScore);
		ScoreTier score_tier = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ScoreDefinition.get_score_tier(score);

		if (score > Score)
			Score = score;
		if (score_tier > ScoreTier)
			ScoreTier = score_tier;
	}

	public override string ToString()
	{
		return string.Format("[LevelDefinition: Index={0}, DisplayIndex={1}, DisplayName={2}, UniqueID={3}, LevelType={4}, ResourceID={5}]",
			Index, DisplayIndex, DisplayName, UniqueID, LevelType, (m_resource_id != null ? m_resource_id.ID : -1));
	}
	#endregion
}
