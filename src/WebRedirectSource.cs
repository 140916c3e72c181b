/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum WebRedirectSource
{
	/// <summary>
	/// Undefined is -1, and both sources are numbered from 0.
	/// </summary>
	Undefined = -1,
	FreeCurrencyPremium = 0,
	FreePlayerResourceLives = 1,
}
