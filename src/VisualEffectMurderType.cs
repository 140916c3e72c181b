/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum VisualEffectMurderType
{
	/// <summary>
	/// Invalid is -1. Groups sit in blocks of ten, and Loot starts at 100.
	/// </summary>
	Invalid = -1,
	Default = 0,
	Explosion_00 = 1,
	Explosion_01 = 2,
	SlimeMinion_00 = 3,
	SlimeMinion_01 = 4,
	SpiderMinion_00 = 5,
	Stone_00 = 10,
	Stone_01 = 11,
	Spawner_00 = 20,
	Spawner_01 = 21,
	Switch_00 = 30,
	Lock_00 = 31,
	Lock_01 = 32,
	/// <summary>
	/// The AB and AC switch and lock variants follow on at 33-38, after Lock_01.
	/// </summary>
	Switch_00_AB = 33,
	Switch_00_AC = 34,
	Lock_00_AB = 35,
	Lock_00_AC = 36,
	Lock_01_AB = 37,
	Lock_01_AC = 38,
	/// <summary>
	/// Each boss is followed by its exit entry, one above it.
	/// </summary>
	MinotaurBoss = 40,
	MinotaurBossExit = 41,
	SlimeBoss = 42,
	SlimeBossExit = 43,
	SpiderBoss = 44,
	SpiderBossExit = 45,
	YetiBoss = 46,
	YetBossExit = 47,
	/// <summary>
	/// The projectile murders use 80-84.
	/// </summary>
	Projectile_00 = 80,
	Projectile_01 = 81,
	Projectile_02 = 82,
	Projectile_03 = 83,
	Projectile_04 = 84,
	Loot_00 = 100,
}
