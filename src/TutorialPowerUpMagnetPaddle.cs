/// <summary>
/// Hands this tutorial class to register_power_up for the PowerUpMagnetPaddle resource.
/// </summary>
public class TutorialPowerUpMagnetPaddle : TutorialBase
{
	public static void register()
	{
		register_power_up<TutorialPowerUpMagnetPaddle>(PlayerResourceType.PowerUpMagnetPaddle);
	}
}
