/*
 * Base for objects that can be activated: activate runs the subclass's own on_activate first and
 * then raises the shared static event with the object.
 */
using System;
using UnityEngine;

public abstract class WorldObjectActive : WorldObjectBase
{
    public static event Action<WorldObjectActive> on_world_object_activated_event;

    protected abstract void on_activate();

    public void activate()
    {
        on_activate();

        if (on_world_object_activated_event != null)
        {
            on_world_object_activated_event(this);
        }
    }
}
