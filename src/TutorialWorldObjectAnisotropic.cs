/// <summary>
/// Hands this tutorial class to register_world_object for Anisotropic world objects.
/// </summary>
public class TutorialWorldObjectAnisotropic : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectAnisotropic>(WorldObjectType.Anisotropic);
	}
}
