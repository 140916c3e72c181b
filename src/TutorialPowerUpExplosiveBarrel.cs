/// <summary>
/// Hands this tutorial class to register_power_up for the PowerUpExplosiveBarrel resource.
/// </summary>
public class TutorialPowerUpExplosiveBarrel : TutorialBase
{
	public static void register()
	{
		register_power_up<TutorialPowerUpExplosiveBarrel>(PlayerResourceType.PowerUpExplosiveBarrel);
	}
}
