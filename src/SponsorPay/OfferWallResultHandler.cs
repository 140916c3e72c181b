namespace SponsorPay
{
	/// <summary>
	/// Used to signify a user win from offerwall
	/// </summary>
	/// <param name="message">The message received from native code.</param>
	public delegate void OfferWallResultHandler(string message);
}
