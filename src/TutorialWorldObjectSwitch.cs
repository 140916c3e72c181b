/// <summary>
/// Hands this tutorial class to register_world_object for Switch world objects.
/// </summary>
public class TutorialWorldObjectSwitch : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectSwitch>(WorldObjectType.Switch);
	}
}
