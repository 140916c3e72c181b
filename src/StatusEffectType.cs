/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum StatusEffectType
{
	/// <summary>
	/// Invalid is -1. The four effects are numbered 0 to 3.
	/// </summary>
	Invalid = -1,
	Stun = 0,
	Knockback = 1,
	Slow = 2,
	Damage = 3,
}
