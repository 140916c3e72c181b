namespace SponsorPay
{
	/// <summary>
	/// Enumerates the possible values for the gender value to be passed as an argument to <see cref="SPUserProfile"/>.
	/// </summary>
    public enum SPUserGender {
        /// <summary>
        /// Members are numbered 0 to 2 in order, so the default value is male.
        /// </summary>
        male, female, other
    };
}
