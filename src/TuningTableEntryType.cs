/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum TuningTableEntryType
{
	/// <summary>
	/// Invalid is -1. The entry kinds are numbered 0 to 3 with no gaps.
	/// </summary>
	Invalid = -1,
	BallAcceleration = 0,
	DynamicFloat = 1,
	Loot = 2,
	WorldObject = 3,
}
