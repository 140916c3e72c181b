/*
 * Declares an internal enum of five states, numbered from zero in the order listed.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
