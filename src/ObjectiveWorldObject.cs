/*
 * Base for objectives tied to specific world objects, stored as save data so they can be found
 * again. In the editor, editor_cache turns the target list into save data, and editor_setup
 * rebuilds the list by matching that data. At runtime setup resolves each record through
 * WorldObjectManager, drops unresolved ones and fixes TotalTargetCount. Subclasses remove targets
 * from Targets, and Progress is the fraction removed.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public abstract class ObjectiveWorldObject : ObjectiveBase
{
	#region Editor Serialized Fields
	[SerializeField]
	List<WorldObjectBase> m_targets;
	[SerializeField]
	List<WorldObjectSaveData> m_save_data;
	#endregion

	#region Properties
	public int TotalTargetCount { get; private set; }
	/// <summary>
	/// Example: 4 targets with 1 left gives 0.75; no resolved targets counts as complete.
	/// </summary>
	public override float Progress { get { return TotalTargetCount > 0 ? 1f - (float)Targets.Count / TotalTargetCount : 1f; } }
	public List<WorldObjectBase> Targets { get { return m_targets; } }
	#endregion

	#region Editor - This is not suppose to be supported at runtime
	[Conditional("UNITY_EDITOR")]
	public void editor_cache()
	{
		m_save_data = new List<WorldObjectSaveData>(m_targets.Count);
		// Nulls are removed before caching so the save data lines up with the surviving targets.
		m_targets.RemoveAll(x => x == null);
		foreach (WorldObjectBase target in m_targets)
			m_save_data.Add(target.generate_save_data());
	}
	[Conditional("UNITY_EDITOR")]
	public void editor_setup(List<WorldObjectBase> world_objects)
	{
		m_targets = new List<WorldObjectBase>(m_save_data.Count);
		foreach (WorldObjectSaveData data in m_save_data)
		{
			foreach (WorldObjectBase world_object in world_objects)
			{
				// The first matching object per record wins; records with no match are skipped.
				if (world_object.is_matching_data(data))
				{
					m_targets.Add(world_object);
					break;
				}
			}
		}
	}
	#endregion

	#region Public Interface
	public override void setup()
	{
		m_targets = new List<WorldObjectBase>(m_save_data.Count);
		foreach (WorldObjectSaveData data in m_save_data)
		{
			WorldObjectBase target = WorldObjectManager.Instance.get_world_object(data);
			if (target != null)
				m_targets.Add(target);
		}
		// The total counts only resolved targets, so unresolved records don't block completion.
		TotalTargetCount = Targets.Count;
	}
	#endregion

	#region Debug
	public override void debug_complete()
	{
		WorldObjectManager.Instance.doom_world_objects(Targets, DamageType.Impact);
	}
	#endregion
}
