/* --------------------------------------------------
 * NOTE:
 * If you get a compilation error here then you are
 * creating enums in two different places for some
 * reason.  For example, if you are changing this
 * enum you should be doing that in the ENUMS excel
 * sheet in Tools.  If you are creating a new enum
 * then create it in the ENUMS excel sheet in Tools
 *
 * DO NOT EDIT THIS DIRECTLY!!!
 * --------------------------------------------------
 */

/// <summary>
/// Named states, then generic letters that each enemy maps to its own meaning.
/// </summary>
public enum AIStateType
{
	Invalid = -1,
	Idle = 0,
	UsePreviousState = 1,
	Moving = 2,
	LaunchProjectile = 3,
	Hit = 4,
	Taunt = 5,
	RecoverLaunchProjectile = 6,
	A = 100,
	B = 101,
	C = 102,
	D = 103,
	E = 104,
	F = 105,
	G = 106,
	H = 107,
	I = 108,
}
