namespace SponsorPay
{
	/// <summary>
	/// Enumerates the possible values for the ethnicity to be passed as an argument to <see cref="SPUserProfile"/>.
	/// </summary>
	public enum SPUserEthnicity
	{
		/// <summary>
		/// Members are numbered 0 to 8 in order, so other comes last here.
		/// </summary>
		asian, black, hispanic, indian, middle_eastern, native_american, pacific_islander, white, other
	};
}
