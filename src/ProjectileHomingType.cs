/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum ProjectileHomingType
{
	/// <summary>
	/// Invalid is -1. There are only two homing modes, 0 and 1.
	/// </summary>
	Invalid = -1,
	PinPoint = 0,
	Approximately = 1,
}
