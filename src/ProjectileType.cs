/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum ProjectileType
{
	/// <summary>
	/// The turrets use 0-4. Each boss gets a block of ten from 100, and player spells start at 500.
	/// </summary>
	Invalid = -1,
	Turret_00 = 0,
	Turret_01 = 1,
	Turret_02 = 2,
	Turret_03 = 3,
	Turret_04 = 4,

	/// <summary>
	/// The Minotaur uses 100-102, the Slime 110s, the Spider 120s and the Yeti 130s.
	/// </summary>
	MinotaurCrack = 100,
	MinotaurCharge = 101,
	MinotaurReturn = 102,

	SlimeMinion = 110,
	SlimeSpit = 111,

	SpiderMinion = 120,
	SpiderWeb = 121,
	SpiderLeap = 122,
	SpiderReturn = 123,

	YetiIceBlock = 130,
	Snowball = 131,

	MagicMissile = 500,
}
