using System;

namespace SponsorPay
{
	/// <summary>
	/// Delegate to receive information about native Unity code errors. Note that native Android and iOS code
	/// errors do not trigger this delegate.
	/// </summary>
	/// <param name="error">Information about the native code error.</param>
	public delegate void ErrorHandler (RequestError error);
}
