/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum PlayerResourceType
{
	/// <summary>
	/// Invalid is -1, and Coins is 0, below every other type.
	/// </summary>
	Invalid = -1,
	Coins = 0,
	CurrencyPremium = 1,
	LevelBalls = 2,
	LevelScore = 3,
	Lives = 4,

	/// <summary>
	/// Power-ups start at 100 with their own Invalid entry, so a value of 100 or more marks a
	/// power-up type.
	/// </summary>
	PowerUpInvalid = 100,
	PowerUpExplosiveBarrel = 101,
	PowerUpFireball = 102,
	PowerUpMultiBall = 103,
	PowerUpLightningBall = 104,
	PowerUpMagnetPaddle = 105,
	PowerUpMeteorStorm = 106,
	PowerUpMagicMissile = 107,
	PowerUpLevelBalls = 108,
	PowerUpSlowField = 109,
}
