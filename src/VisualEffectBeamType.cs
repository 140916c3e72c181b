/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum VisualEffectBeamType
{
	/// <summary>
	/// Invalid is -1. The two beams are numbered 0 and 1.
	/// </summary>
	Invalid = -1,
	Lightning = 0,
	FireLightning = 1,
}
