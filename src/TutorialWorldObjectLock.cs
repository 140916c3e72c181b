/// <summary>
/// Hands this tutorial class to register_world_object for Lock world objects.
/// </summary>
public class TutorialWorldObjectLock : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectLock>(WorldObjectType.Lock);
	}
}
