namespace SponsorPay
{
	/// <summary>
	/// Handler for notifying the UI about an interstital closure.
	/// </summary>
	/// <param name="closeReason">The reason for the closure (can be "complete" to signify
	/// that the interstitial completed or "cancel" otherwise).</param>
	public delegate void InterstitialStatusCloseHandler(string closeReason);
}
