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

public enum VisualVariant
{
	Invalid = -1,
	A = 0,
	B = 1,
	C = 2,
	D = 3,
}
