/// <summary>
/// Hands this tutorial class to register_world_object for Elemental world objects.
/// </summary>
public class TutorialWorldObjectElemental : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectElemental>(WorldObjectType.Elemental);
	}
}
