/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum VisualEffectStatusType
{
	/// <summary>
	/// Remove, Shake and Add each take a block of ten, in the same order within each block.
	/// </summary>
	Invalid = -1,
	RemoveSlime = 0,
	RemoveWeb = 1,
	RemoveSnow = 2,
	RemoveSpider = 3,
	RemoveStun = 4,
	ShakeSlime = 10,
	ShakeWeb = 11,
	ShakeSnow = 12,
	ShakeSpider = 13,
	ShakeStun = 14,
	AddSlime = 20,
	AddWeb = 21,
	AddSnow = 22,
	AddSpider = 23,
	AddStun = 24,
	/// <summary>
	/// AddKnockback has no Remove or Shake entry to match it.
	/// </summary>
	AddKnockback = 25,
}
