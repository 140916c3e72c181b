/// <summary>
/// Hands this tutorial class to register_level_type for DestroyBoss levels.
/// </summary>
public class TutorialLevelTypeDestroyBoss : TutorialBase
{
	public static void register()
	{
		register_level_type<TutorialLevelTypeDestroyBoss>(LevelType.DestroyBoss);
	}
}
