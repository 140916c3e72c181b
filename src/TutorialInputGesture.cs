/// <summary>
/// Shows how to launch and steer on the first level played.
/// </summary>
public class TutorialInputGesture : TutorialBase
{
	public static void register()
	{
		register_level<TutorialInputGesture>(() => true);
	}
}
