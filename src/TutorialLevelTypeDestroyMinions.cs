/// <summary>
/// Hands this tutorial class to register_level_type for DestroyMinions levels.
/// </summary>
public class TutorialLevelTypeDestroyMinions : TutorialBase
{
	public static void register()
	{
		register_level_type<TutorialLevelTypeDestroyMinions>(LevelType.DestroyMinions);
	}
}
