namespace SponsorPay
{
	/// <summary>
	/// Enumerates the possible values for the education level value to be passed as an argument to <see cref="SPUserProfile"/>.
	/// </summary>
    public enum SPUserEducation {
        /// <summary>
        /// Members are numbered 0 to 8 in order, so the default value is other.
        /// </summary>
        other, none, high_school, in_college, some_college, associates, bachelors, masters, doctorate
    };
}
