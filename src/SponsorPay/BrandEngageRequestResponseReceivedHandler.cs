namespace SponsorPay
{
    /// <summary>
    /// Used to signify that the request was successful and the boolean value tells you if the offerwall
    /// has offers or not.
    /// </summary>
    /// <param name="offersAvailable">If set to <c>true</c> offers are available.</param>
    public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
}
