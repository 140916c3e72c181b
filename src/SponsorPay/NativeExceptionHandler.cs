namespace SponsorPay
{
    /// <summary>
    /// Handler for notifying the UI about a native code error.
    /// </summary>
    /// <param name="message">The message received from native code.</param>
    public delegate void NativeExceptionHandler (string message);
}
