/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum LevelType
{
	/// <summary>
	/// Invalid is -1 and UnlockLevel comes last: PopupBootstrap offers every value but these two.
	/// </summary>
	Invalid = -1,
	DestroyAll = 0,
	DestroyBoss = 1,
	DestroyMinions = 2,
	DestroyTargets = 3,
	RescueTargets = 4,
	UnlockLevel = 5,
}
