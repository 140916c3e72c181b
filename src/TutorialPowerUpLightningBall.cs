/// <summary>
/// Hands this tutorial class to register_power_up for the PowerUpLightningBall resource.
/// </summary>
public class TutorialPowerUpLightningBall : TutorialBase
{
	public static void register()
	{
		register_power_up<TutorialPowerUpLightningBall>(PlayerResourceType.PowerUpLightningBall);
	}
}
