/*
 * Tracks the destruction of every spawned Vitality.One world object. setup takes the current
 * spawned count as the total. Each later non-invulnerable spawn raises that total. Progress
 * compares the total with the live count: total 8 with 2 still spawned gives 0.75.
 */
using System.Diagnostics;
using UnityEngine;

public class ObjectiveDestroyAll : ObjectiveBase
{
	#region Properties
	public int TotalTargetCount { get; private set; }
	/// <summary>
	/// A total of zero counts as complete.
	/// </summary>
	public override float Progress { get { return TotalTargetCount > 0 ? (float)(TotalTargetCount - WorldObjectManager.Instance.get_spawned_object_count(Vitality.One)) / TotalTargetCount : 1f; } }
	#endregion

	#region Public Interface
	public override void setup()
	{
		TotalTargetCount = WorldObjectManager.Instance.get_spawned_object_count(Vitality.One);
		// The spawn listener is added after counting, so objects present at setup are not counted
		// twice.
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
		WorldObjectBase.on_world_object_spawned_complete_event += on_world_object_spawned_complete_listener;
	}
	#endregion
	
	#region Debug
	public override void debug_complete()
	{
		WorldObjectManager.Instance.doom_all_world_objects(DamageType.Impact);
	}
	#endregion

	#region Helpers
	protected override void remove_listeners()
	{
		WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
		WorldObjectBase.on_world_object_spawned_complete_event -= on_world_object_spawned_complete_listener;
	}

	void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
	{
		set_dirty(damage_event_data.Victim as WorldObjectBase);
	}
	void on_world_object_spawned_complete_listener(WorldObjectBase world_object)
	{
		// Invulnerable spawns don't raise the total.
		if (world_object.Vitality == Vitality.Invulnerable)
			return;

		TotalTargetCount++;
	}
	#endregion
}
