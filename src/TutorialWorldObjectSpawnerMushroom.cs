/// <summary>
/// Registers this tutorial for Spawner objects with the condition
/// is_in_kingdom(KingdomType.Mushroom).
/// </summary>
public class TutorialWorldObjectSpawnerMushroom : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectSpawnerMushroom>(WorldObjectType.Spawner, x => is_in_kingdom(KingdomType.Mushroom));
	}
}
