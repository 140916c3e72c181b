namespace SponsorPay
{
	/// <summary>
	/// Used to signify that a request for an offerwall returned with an error.
	/// </summary>
	/// <param name="message">The message received from native code.</param>
	public delegate void BrandEngageRequestErrorReceivedHandler(string message);
}
