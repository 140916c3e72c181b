/// <summary>
/// Hands this tutorial class to register_power_up for the PowerUpMeteorStorm resource.
/// </summary>
public class TutorialPowerUpMeteorStorm : TutorialBase
{
	public static void register()
	{
		register_power_up<TutorialPowerUpMeteorStorm>(PlayerResourceType.PowerUpMeteorStorm);
	}
}
