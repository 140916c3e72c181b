/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum WorldObjectType
{
	/// <summary>
	/// Invalid is -1. Brick alone is 0, and special objects use 100-109.
	/// </summary>
	Invalid = -1,
	Brick = 0,
	AirJet = 100,
	Anisotropic = 101,
	Explosive = 102,
	Spawner = 103,
	Switch = 104,
	TreasureChest = 105,
	Turret = 106,
	Lock = 107,
	Rescue = 108,
	Elemental = 109,
	/// <summary>
	/// Enemies use 200, bosses 300-304 and Loot 400.
	/// </summary>
	Enemy = 200,
	BossMinotaur = 300,
	BossSlime = 301,
	BossSlimeDoppelganger = 302,
	BossSpider = 303,
	BossYeti = 304,
	Loot = 400,
	Tile_Background = 500,
}
