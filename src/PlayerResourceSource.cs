/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum PlayerResourceSource
{
	/// <summary>
	/// Invalid is -1, and the real sources run from 0 with no gaps.
	/// </summary>
	Invalid = -1,
	/// <summary>
	/// Every member has a fixed number, so moving or renaming a member does not change the value of
	/// any other.
	/// </summary>
	AdOfferWall = 0,
	AdVideo = 1,
	BallLaunch = 2,
	DebugMenu = 3,
	Facebook = 4,
	IAP = 5,
	LevelSetup = 6,
	LevelAbandoned = 7,
	LevelComplete = 8,
	LevelFailed = 9,
	LevelRetry = 10,
	LifeRegen = 11,
	Loot = 12,
	OutOfBalls = 13,
	Notifications = 14,
	Objective = 15,
	PowerUpActivation = 16,
	Shop = 17,
	Tutorial = 18,
	UnlockLevel = 19,
	WorldObject = 20,
	PowerUpBounceBall = 21,
	PowerUpBumperPenalty = 22,
	SetBase = 23,
}
