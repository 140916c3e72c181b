namespace SponsorPay
{
	/// <summary>
	/// Connection model to enumerates the possible values for the connection model
	/// to be passed as an argument to the SPDirectCurrencyRequest model class.
	/// </summary>
    public enum SPUserConnection {
        /// <summary>
        /// Members are numbered 0 and 1 in order, so the default value is wifi.
        /// </summary>
        wifi, three_g
    };
}
