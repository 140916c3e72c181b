/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum WebRedirectDestination
{
	/// <summary>
	/// Both destinations are numbered from 0.
	/// </summary>
	Tapjoy = 0,
	VideoProvider = 1,
}
