/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum VisualEffectAnimEventType
{
	/// <summary>
	/// Invalid is -1. Each creature gets a block of five or ten.
	/// </summary>
	Invalid = -1,
	MinotaurSnort = 0,
	MinotaurStomp = 1,
	MinotaurEarthStrike = 2,
	MinotaurYell = 3,
	/// <summary>
	/// Value 4 is not used by any member, so the Slime starts at 5.
	/// </summary>
	SlimeSplit = 5,
	/// <summary>
	/// The Yeti uses 10-15 and the desert spider uses 20-21.
	/// </summary>
	YetiIceBlockLaunch = 10,
	YetiWalk = 11,
	YetiIntroLand = 12,
	YetiSteamEnraged = 13,
	YetiBreath = 14,
	YetiProjectileThrow = 15,
	DesertSpiderWalk = 20,
	DesertSpiderLeap = 21,
}
