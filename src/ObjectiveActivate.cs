/*
 * An objective that completes when every target world object has been activated. Each activation
 * event removes that object from Targets and queues a progress check through set_dirty. The
 * listener is added in setup and removed on completion or destroy.
 */
using UnityEngine;

public class ObjectiveActivate : ObjectiveWorldObject
{
	#region Public Interface
	public override void setup()
	{
		base.setup();
		WorldObjectActive.on_world_object_activated_event += on_world_object_activated_listener;
	}
	#endregion

	#region Helpers
	protected override void remove_listeners()
	{
		WorldObjectActive.on_world_object_activated_event -= on_world_object_activated_listener;
	}

	void on_world_object_activated_listener(WorldObjectBase world_object)
	{
		// Objects not in Targets stay out of the list, but set_dirty still runs; unchanged
		// progress makes the check return early.
		Targets.Remove(world_object);
		set_dirty(world_object);
	}
	#endregion
}
