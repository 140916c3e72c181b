/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum WebRedirectSource
{
	/// <summary>
	/// Both sources are numbered from 0, and no Invalid member exists.
	/// </summary>
	FreeCurrencyPremium = 0,
	FreePlayerResourceLives = 1,
}
