using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of a level prefab: its placed world objects as save data, its objectives (child
/// components), its starting balls and the scores that earn each tier.
/// </summary>
public class LevelBase : MonoBehaviour
{
	#region Events
	public static event Action<ObjectiveBase> on_all_objectives_complete_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	int m_starting_balls = 3;
	[SerializeField]
	ScoreTable m_score_definition = new ScoreTable();
	[SerializeField]
	List<WorldObjectSaveData> m_world_objects = new List<WorldObjectSaveData>();
	#endregion

	#region Attributes
	List<ObjectiveBase> m_objectives;
	List<ObjectiveBase> m_completed_objectives = new List<ObjectiveBase>();
	#endregion

	#region Properties
	public int StartingBalls { get { return m_starting_balls; } }
	public ScoreTable ScoreDefinition { get { return m_score_definition; } }
	/// <summary>
	/// What WorldObjectManager.load_world_objects places on the cells.
	/// </summary>
	public List<WorldObjectSaveData> WorldObjects { get { return m_world_objects; } }
	public List<ObjectiveBase> Objectives
	{
		get
		{
			if (m_objectives == null)
				m_objectives = new List<ObjectiveBase>(GetComponentsInChildren<ObjectiveBase>());
			return m_objectives;
		}
	}
	/// <summary>
	/// Mean progress of the objectives, 0 to 1.
	/// </summary>
	public float ObjectivesProgress
	{
		get
		{
			if (Objectives.Count == 0)
				return 1f;

			float progress = 0f;
			foreach (ObjectiveBase objective in Objectives)
				progress += objective.Progress;
			return progress / Objectives.Count;
		}
	}
	#endregion

	#region Public Interface
	/// <summary>
	/// Runs after the world objects are loaded: sets up the objectives and resets the level balls
	/// and the level score.
	/// </summary>
	public void setup()
	{
		m_completed_objectives.Clear();
		ObjectiveBase.on_objective_completed_event -= on_objective_completed_listener;
		ObjectiveBase.on_objective_completed_event += on_objective_completed_listener;

		foreach (ObjectiveBase objective in Objectives)
			objective.setup();

		set_base_amount(PlayerResourceType.LevelScore, 0);
		set_base_amount(PlayerResourceType.LevelBalls, m_starting_balls);
	}
	#endregion

	#region Helpers
	static void set_base_amount(PlayerResourceType type, int amount)
	{
		PlayerResourceManager manager = MonoBehaviourSingleton<PlayerResourceManager>.Instance;
		int delta = amount - manager.get_amount(type);
		if (delta > 0)
			manager.add_amount(type, delta, PlayerResourceSource.SetBase);
		else if (delta < 0)
			manager.remove_amount(type, -delta, PlayerResourceSource.SetBase);
	}

	void on_objective_completed_listener(ObjectiveBase objective)
	{
		if (!Objectives.Contains(objective) || m_completed_objectives.Contains(objective))
			return;

		m_completed_objectives.Add(objective);
		if (m_completed_objectives.Count < Objectives.Count)
			return;

		ObjectiveBase.on_objective_completed_event -= on_objective_completed_listener;
		if (on_all_objectives_complete_event != null)
			on_all_objectives_complete_event(objective);
	}

	void OnDestroy()
	{
		ObjectiveBase.on_objective_completed_event -= on_objective_completed_listener;
	}
	#endregion

	/// <summary>
	/// Lowest score of tiers One to Three; a score below the first earns Zero.
	/// </summary>
	[Serializable]
	public class ScoreTable
	{
		[SerializeField]
		int[] m_required_scores = new int[] { 0, 0, 0 };

		public int get_required_score(ScoreTier score_tier)
		{
			int index = (int)score_tier - 1;
			return (index >= 0 && index < m_required_scores.Length) ? m_required_scores[index] : 0;
		}

		public ScoreTier get_score_tier(int score)
		{
			ScoreTier score_tier = ScoreTier.Zero;
			for (int i = 0; i < m_required_scores.Length && i < (int)ScoreTier.Three; i++)
			{
				if (score >= m_required_scores[i])
					score_tier = (ScoreTier)(i + 1);
			}
			return score_tier;
		}
	}
}
