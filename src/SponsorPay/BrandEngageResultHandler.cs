namespace SponsorPay
{
	/// <summary>
	/// Used to signify a user win from on offerwall or video ad
	/// </summary>
	/// <param name="message">The message received from native code.</param>
	public delegate void BrandEngageResultHandler(string message);
}
