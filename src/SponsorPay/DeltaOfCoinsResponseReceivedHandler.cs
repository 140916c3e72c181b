namespace SponsorPay
{
	/// <summary>
	/// Informs about available virtual currency reward.
	/// </summary>
	/// <param name="deltaOfCoins">The amount of virtual coins the user is eligible for.</param>
	public delegate void DeltaOfCoinsResponseReceivedHandler(double deltaOfCoins, string transactionId);
}
