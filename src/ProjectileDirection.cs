using System;

/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum ProjectileDirection
{
	/// <summary>
	/// Invalid is -1.
	/// </summary>
	Invalid = -1,
	Direct = 0,
	Dumbfire = 1,
	Homing = 2,
	/// <summary>
	/// This value is 4, not 3. Number 3 is not used by any member.
	/// </summary>
	Random = 4,
}
