/// <summary>
/// Hands this tutorial class to register_level_type for RescueTargets levels.
/// </summary>
public class TutorialLevelTypeRescueTargets : TutorialBase
{
	public static void register()
	{
		register_level_type<TutorialLevelTypeRescueTargets>(LevelType.RescueTargets);
	}
}
