namespace SponsorPay
{
    /// <summary>
    /// Handler for notifying the UI that Fyber interstitial SDK internally displayed an error.
    /// </summary>
    /// <param name="message">The message received from native code.</param>
    public delegate void InterstitialStatusErrorHandler(string message);
}
