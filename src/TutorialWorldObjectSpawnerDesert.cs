/// <summary>
/// Registers this tutorial for Spawner objects with the condition
/// is_in_kingdom(KingdomType.Desert).
/// </summary>
public class TutorialWorldObjectSpawnerDesert : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectSpawnerDesert>(WorldObjectType.Spawner, x => is_in_kingdom(KingdomType.Desert));
	}
}
