/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum StatusEffectSource
{
	/// <summary>
	/// Invalid is -1. The real sources run 0-9 with no gaps.
	/// </summary>
	Invalid = -1,
	Basic = 0,
	Damage = 1,
	MinotaurCharge = 2,
	Slime = 3,
	Web = 4,
	SpiderLeap = 5,
	Spiderling = 6,
	Ice = 7,
	MinotaurCrack = 8,
	YetiIceBlock = 9,
	/// <summary>
	/// NumSources is 10, one above the last real source. Any new source must go before it, and
	/// NumSources must be raised to match.
	/// </summary>
	NumSources = 10,
}
