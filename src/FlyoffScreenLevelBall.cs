/*
 * Level-ball flyoff that, once the base finish succeeds, raises a static event with the icon's
 * world position flattened to z = 0.
 */
using System;
using UnityEngine;

public class FlyoffScreenLevelBall : FlyoffBase
{
	public static event Action<Vector3> on_flyoff_screen_level_ball_finished_event;
	
	protected override bool on_finished()
	{
		// A refused base finish is passed on without raising the event.
		if (!base.on_finished())
		{
			return false;
		}
		
		var position = UIHelper.world_position(m_icon.transform);
		position.z = 0.0F;
		
		if (on_flyoff_screen_level_ball_finished_event != null)
		{
			on_flyoff_screen_level_ball_finished_event(position);
		}
		return true;
    }
}
