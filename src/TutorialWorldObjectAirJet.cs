/// <summary>
/// Hands this tutorial class to register_world_object for AirJet world objects.
/// </summary>
public class TutorialWorldObjectAirJet : TutorialBase
{
	public static void register()
	{
		register_world_object<TutorialWorldObjectAirJet>(WorldObjectType.AirJet);
	}
}
