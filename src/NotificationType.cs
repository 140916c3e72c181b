/* ------------------------------------------------------------------------------------------------
 * NOTE:
 * This is an auto generated file. DO NOT MODIFY THIS FILE because it will get stomped, or if you
 * have anything important in here you will lose it.
 * ---------------------------------------------------------------------------------------------- */

public enum NotificationType
{
	/// <summary>
	/// Invalid is -1 because 0 is taken by PlayerLapsed00.
	/// </summary>
	Invalid = -1,
	/// <summary>
	/// The lapsed entries use a two-digit suffix that matches their value, from 00 = 0 to 12 = 12.
	/// </summary>
	PlayerLapsed00 = 0,
	PlayerLapsed01 = 1,
	PlayerLapsed02 = 2,
	PlayerLapsed03 = 3,
	PlayerLapsed04 = 4,
	PlayerLapsed05 = 5,
	PlayerLapsed06 = 6,
	PlayerLapsed07 = 7,
	PlayerLapsed08 = 8,
	PlayerLapsed09 = 9,
	PlayerLapsed10 = 10,
	PlayerLapsed11 = 11,
	PlayerLapsed12 = 12,
	/// <summary>
	/// These entries follow straight on after the lapsed range, at 13 and up.
	/// </summary>
	PlayerLapsingPrimary = 13,
	PlayerLapsingSecondary = 14,
	Sale = 15,
}
