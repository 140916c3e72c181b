namespace SponsorPay
{
	/// <summary>
	/// Used to signify that a request for an interstitial offer returned with an error.
	/// </summary>
	/// <param name="message">The message received from the native code.</param>
	public delegate void InterstitialRequestErrorReceivedHandler(string message);
}
