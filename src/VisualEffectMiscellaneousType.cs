/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum VisualEffectMiscellaneousType
{
	/// <summary>
	/// Invalid is -1. Value 0 is not used by any member, so the real values start at 1.
	/// </summary>
	Invalid = -1,
	WorldObjectSwap = 1,
	IceBlockImpact = 2,
	SlimeBossHeal = 3,
	PowerUpExplosiveBarrelProjectile = 4,
	/// <summary>
	/// LootCollected_00 sits apart from the rest, at 10.
	/// </summary>
	LootCollected_00 = 10,
}
