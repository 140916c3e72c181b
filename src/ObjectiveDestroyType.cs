/*
 * Counts kills of a configured WorldObjectType toward a fixed total set in the editor. setup
 * resets TargetsRemaining to that total. Each matching murder decrements it, down to 0, and queues
 * a progress check. debug_complete dooms objects of the type, or every object when none of that
 * type exist.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class ObjectiveDestroyType : ObjectiveBase
{
	#region Editor Serialized Fields
	[SerializeField]
	WorldObjectType m_target_type = WorldObjectType.Invalid;
	[SerializeField]
	int m_total_target_count;
	#endregion
	
	#region Properties
	public int TargetsRemaining { get; private set; }
	public WorldObjectType WorldObjectType { get { return m_target_type; } }
	public int TotalTargetCount { get { return m_total_target_count; } }
	/// <summary>
	/// Example: total 5 with 2 remaining gives 0.6; a total of 0 counts as complete.
	/// </summary>
	public override float Progress { get { return m_total_target_count > 0 ? (float)(m_total_target_count - TargetsRemaining) / m_total_target_count : 1f; } }
	#endregion

	#region Public Interface
	public override void setup()
	{
		TargetsRemaining = m_total_target_count;
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
	}
	#endregion

	#region Debug
	public override void debug_complete()
	{
		List<WorldObjectBase> world_objects = WorldObjectManager.Instance.get_world_objects(m_target_type);
		if (world_objects.Count > 0)
			WorldObjectManager.Instance.doom_world_objects(world_objects, DamageType.Impact);
		else
			WorldObjectManager.Instance.doom_all_world_objects(DamageType.Impact);
	}
	#endregion

	#region Helpers
	protected override void remove_listeners()
	{
		WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
	}

	void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
	{
		WorldObjectBase world_object = damage_event_data.Victim as WorldObjectBase;
		// Kills past the total are ignored, so TargetsRemaining never drops below zero.
		if (world_object.WorldObjectType == m_target_type && TargetsRemaining > 0)
		{
			TargetsRemaining--;
			set_dirty(world_object);
		}
	}
	#endregion
}
