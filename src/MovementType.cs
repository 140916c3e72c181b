/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum MovementType
{
	/// <summary>
	/// Invalid is -1 so that the default value 0 never names a real movement.
	/// </summary>
	Invalid = -1,
	/// <summary>
	/// The values start at 1, so no movement uses 0.
	/// </summary>
	Patrol = 1,
	EightDirectionWander = 2,
	FourDirectionWander = 3,
}
