using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Eases a level for a player who keeps failing it: each fail earns assist points, spent on the
/// difficulty values of the world objects as they spawn, and dynamic objects are swapped for
/// easier ones.
/// </summary>
public class DynamicDifficultyManager : MonoBehaviourSingleton<DynamicDifficultyManager>
{
	#region Nested Types
	/// <summary>
	/// The objects a dynamic object of this variant may become, from the hardest to the easiest.
	/// </summary>
	[Serializable]
	class DynamicWorldObjectTable
	{
		[Serializable]
		public class Entry
		{
			[SerializeField]
			ResourceID m_resource_id = null;
			[SerializeField]
			WorldObjectType m_world_object_type = WorldObjectType.Invalid;
			[SerializeField]
			Vitality m_vitality = Vitality.One;

			public ResourceID ResourceID { get { return m_resource_id; } }
			public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
			public Vitality Vitality { get { return m_vitality; } }
		}

		[SerializeField]
		DynamicWorldObjectTableVariant m_variant = DynamicWorldObjectTableVariant.Invalid;
		[SerializeField]
		List<Entry> m_entries = new List<Entry>();

		public DynamicWorldObjectTableVariant DynamicWorldObjectTableVariant { get { return m_variant; } }
		public List<Entry> Entries { get { return m_entries; } }
	}
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	float m_dynamic_exponential_bias = 1f;
	[SerializeField]
	float m_value_reserved = 0.25f;
	[SerializeField]
	int m_assist_points_per_fail = 10;
	[SerializeField]
	List<DynamicWorldObjectTable> m_dynamic_world_object_tables = new List<DynamicWorldObjectTable>();
	#endregion

	#region Attributes
	string m_current_level_id;
	#endregion

	#region Properties
	public float DynamicExponentialBias { get { return m_dynamic_exponential_bias; } }
	public float ValueReserved { get { return m_value_reserved; } }
	public int CurrentLevelNumFails { get; private set; }
	public int CurrentLevelNumLaunches { get; private set; }
	public int CurrentLevelAssistPoints { get { return CurrentLevelNumFails * m_assist_points_per_fail; } }
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
		BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
	}

	void OnDestroy()
	{
		LevelManager.on_level_setup_start_event -= on_level_setup_start_listener;
		LevelManager.on_level_setup_complete_event -= on_level_setup_complete_listener;
		LevelManager.on_level_quit_event -= on_level_quit_listener;
		BallManager.on_ball_state_changed_event -= on_ball_state_changed_listener;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Registers the owner's values and spends the level's assist points on them at random.
	/// </summary>
	public void register(MonoBehaviour owner, List<DynamicDifficultyFloat> values)
	{
		List<DynamicDifficultyFloat> improvable = values.FindAll(x => x != null);
		improvable.ForEach(x => x.register(owner));
		spend_assist_points(improvable);
	}

	/// <summary>
	/// Turns a dynamic object into the table entry the player's fails call for.
	/// </summary>
	public void apply_dynamic_world_object(WorldObjectSaveData data)
	{
		DynamicWorldObjectTable table = m_dynamic_world_object_tables.Find(x => x.DynamicWorldObjectTableVariant == data.DynamicDifficultyData.DynamicWorldObjectTableVariant);
		if (table == null || table.Entries.Count == 0)
		{
			return;
		}

		DynamicWorldObjectTable.Entry entry = table.Entries[Mathf.Min(CurrentLevelNumFails, table.Entries.Count - 1)];
		data.change_world_object_type(entry.ResourceID, entry.WorldObjectType, entry.Vitality);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Spends the level's assist points on the registered values at random.
	/// </summary>
	void spend_assist_points(List<DynamicDifficultyFloat> improvable)
	{
		int assist_points = CurrentLevelAssistPoints;
		while (assist_points > 0 && improvable.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, improvable.Count);
			int spent = improvable[index].improve(assist_points);
			if (spent == int.MaxValue || spent <= 0)
			{
				improvable.RemoveAt(index);
			}
			else
			{
				assist_points -= spent;
			}
		}
	}

	/// <summary>
	/// Fails count for as long as the same level is played again.
	/// </summary>
	void on_level_setup_start_listener()
	{
		LevelDefinition level_definition = MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition;
		string level_id = level_definition != null ? level_definition.UniqueID : null;
		if (level_id != m_current_level_id)
		{
			m_current_level_id = level_id;
			CurrentLevelNumFails = 0;
		}
		CurrentLevelNumLaunches = 0;
	}

	/// <summary>
	/// BallManager registers the ball speed timer as the setup starts; the fails ease it too.
	/// </summary>
	void on_level_setup_complete_listener()
	{
		spend_assist_points(new List<DynamicDifficultyFloat>() { MonoBehaviourSingleton<BallManager>.Instance.BallAccelerationTime });
	}

	void on_level_quit_listener(LevelQuitSource source)
	{
		if (source == LevelQuitSource.LevelComplete)
		{
			CurrentLevelNumFails = 0;
		}
		else if (source == LevelQuitSource.LevelFailed || source == LevelQuitSource.LevelRetry)
		{
			CurrentLevelNumFails++;
		}
	}

	void on_ball_state_changed_listener(BallState ball_state)
	{
		if (ball_state == BallState.InPlay)
		{
			CurrentLevelNumLaunches++;
		}
	}
	#endregion
}
