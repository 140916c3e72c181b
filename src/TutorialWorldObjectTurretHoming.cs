/// <summary>
/// Registers this tutorial for Turret objects with the condition fires(x,
/// ProjectileDirection.Homing).
/// </summary>
public class TutorialWorldObjectTurretHoming : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectTurretHoming>(WorldObjectType.Turret, x => fires(x, ProjectileDirection.Homing));
	}
}
