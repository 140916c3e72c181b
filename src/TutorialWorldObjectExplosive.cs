/// <summary>
/// Hands this tutorial class to register_world_object for Explosive world objects.
/// </summary>
public class TutorialWorldObjectExplosive : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectExplosive>(WorldObjectType.Explosive);
	}
}
