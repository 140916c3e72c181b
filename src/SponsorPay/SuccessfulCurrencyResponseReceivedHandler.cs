namespace SponsorPay
{
	/// <summary>
	/// Used to signify that the currency request was successful.
	/// </summary>
	/// <param name="response">Response.</param>
	public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
}
