namespace SponsorPay
{
	/// <summary>
	/// Enumerates the possible values for the sexual orientation to be passed as an argument to <see cref="SPUserProfile"/>.
	/// </summary>
	public enum SPUserSexualOrientation {
		/// <summary>
		/// Members are numbered 0 to 3 in order, so the default value is straight.
		/// </summary>
		straight, bisexual, gay, unknown
	};
}
