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

public enum DamageType
{
	Impact = 0,
	Projectile = 1,
	FriendlyFire = 2,
}
