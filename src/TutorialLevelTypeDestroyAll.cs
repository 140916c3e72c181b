/// <summary>
/// Hands this tutorial class to register_level_type for DestroyAll levels.
/// </summary>
public class TutorialLevelTypeDestroyAll : TutorialBase
{
	public static void register()
	{
		register_level_type<TutorialLevelTypeDestroyAll>(LevelType.DestroyAll);
	}
}
