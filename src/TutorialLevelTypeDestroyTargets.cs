/// <summary>
/// Hands this tutorial class to register_level_type for DestroyTargets levels.
/// </summary>
public class TutorialLevelTypeDestroyTargets : TutorialBase
{
	public static void register()
	{
		register_level_type<TutorialLevelTypeDestroyTargets>(LevelType.DestroyTargets);
	}
}
