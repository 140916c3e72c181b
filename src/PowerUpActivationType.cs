/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum PowerUpActivationType
{
	/// <summary>
	/// Invalid is -1. The activation points are numbered from 0.
	/// </summary>
	Invalid = -1,
	PreLevel = 0,
	PreLaunch = 1,
	Loot = 2,
	Channeling = 3,
}
