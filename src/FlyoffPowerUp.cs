/// <summary>
/// Flyoff that carries a settable PowerUp reference.
/// </summary>
public class FlyoffPowerUp : FlyoffBase
{
	public PowerUpBase PowerUp { get; set; }
}
