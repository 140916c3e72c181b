/// <summary>
/// Registers this tutorial for Turret objects with the condition fires(x,
/// ProjectileDirection.Dumbfire).
/// </summary>
public class TutorialWorldObjectTurretDumbfire : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectTurretDumbfire>(WorldObjectType.Turret, x => fires(x, ProjectileDirection.Dumbfire));
	}
}
