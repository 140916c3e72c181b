namespace SponsorPay
{
	/// <summary>
	/// Used to signify that the request was sucessful. The boolean value tells
	/// your app if there is an offer available or not.
	/// </summary>
	/// <param name="offersAvailable">If set to <c>true</c> the offers are available.</param>
	public delegate void InterstitialRequestResponseReceivedHandler(bool offersAvailable);
}
