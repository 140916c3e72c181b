/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum SaveKeyType
{
	/// <summary>
	/// Other is 0, so a zeroed value reads as Other.
	/// </summary>
	Other = 0,
	BitArray = 1,

	/// <summary>
	/// Types 2-6 come after the first group.
	/// </summary>
	Vector3 = 2,
	Transform = 3,
	Position = 4,
	Rotation = 5,
	Scale = 6,
}
