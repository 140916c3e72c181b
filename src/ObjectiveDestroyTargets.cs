/*
 * An objective over a fixed target list. Each murdered world object is removed from Targets and a
 * deferred progress check is queued, so Progress rises as targets die.
 */
using UnityEngine;

public class ObjectiveDestroyTargets : ObjectiveWorldObject
{
	#region Public Interface
	public override void setup()
	{
		base.setup();
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
	}
	#endregion

	#region Helpers
	protected override void remove_listeners()
	{
		WorldObjectBase.on_world_object_murder_complete_event -= on_world_object_murder_complete_listener;
	}
	
	void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
	{
		// The as cast yields null for victims that aren't world objects; Remove then finds
		// nothing.
		WorldObjectBase world_object = damage_event_data.Victim as WorldObjectBase;
		Targets.Remove(world_object);
		set_dirty(world_object);
	}
	#endregion
}
