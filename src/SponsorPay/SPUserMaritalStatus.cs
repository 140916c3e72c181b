namespace SponsorPay
{
	/// <summary>
	/// Enumerates the possible values for the marital status to be passed as an argument to <see cref="SPUserProfile"/>.
	/// </summary>
    public enum SPUserMaritalStatus {
        /// <summary>
        /// Members are numbered 0 to 4 in order, so the default value is single.
        /// </summary>
        single, relationship, married, divorced, engaged
    };
}
