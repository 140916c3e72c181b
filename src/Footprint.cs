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
/// Columns x rows. Real footprints sit between the _Invalid and _Last sentinels.
/// </summary>
public enum Footprint
{
	Invalid = -1,
	_Invalid = -1,
	_1x1 = 0,
	_1x2 = 1,
	_2x1 = 2,
	_2x2 = 3,
	_2x3 = 4,
	_3x2 = 5,
	_3x3 = 6,
	_Last = 7,
}
