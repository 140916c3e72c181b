using System;

/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum ProjectileTargetType
{
	/// <summary>
	/// Invalid is -1 and None is 0. These are separate values.
	/// </summary>
	Invalid = -1,
	None = 0,
	Player = 1,
	WorldObjectType = 2,
	Random = 3,
	PlayerPositionAtLaunch = 4,
}
