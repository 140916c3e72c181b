/// <summary>
/// Hands this tutorial class to register_power_up for the PowerUpFireball resource.
/// </summary>
public class TutorialPowerUpFireball : TutorialBase
{
	public static void register()
	{
		register_power_up<TutorialPowerUpFireball>(PlayerResourceType.PowerUpFireball);
	}
}
