/*
 * Turns resource types, amounts, level goals, the build version and ratios into display text.
 * Names come from tables keyed by resource type, singular and plural, and build_plurality picks
 * between them by count; the amount formatters sit on top of it. Numbers are formatted with the
 * invariant culture, so separators do not change with the device language.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// User-facing text: resource names and descriptions, and the formatters built on them.
/// </summary>
public static class StringDefinitions
{
	#region Constants
	/// <summary>
	/// Types absent here fall back to their enum name in build_plurality.
	/// </summary>
	public static readonly Dictionary<PlayerResourceType, string> DISPLAY_NAMES_PLAYER_RESOURCE = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyPremium,			"Crystal" },
		{ PlayerResourceType.LevelBalls,				"Ball" },
		{ PlayerResourceType.LevelScore,				"Point" },
		{ PlayerResourceType.Lives,						"Life" },
		{ PlayerResourceType.PowerUpExplosiveBarrel,	"Explosive Barrel" },
		{ PlayerResourceType.PowerUpFireball,			"Fireball" },
		{ PlayerResourceType.PowerUpMultiBall,			"Multi-Ball" },
		{ PlayerResourceType.PowerUpLightningBall,		"Lightning Ball" },
		{ PlayerResourceType.PowerUpMagnetPaddle,		"Magnet Paddle" },
		{ PlayerResourceType.PowerUpMeteorStorm,		"Meteor Storm" },
		{ PlayerResourceType.PowerUpMagicMissile,		"Magic Missile" },
		{ PlayerResourceType.PowerUpLevelBalls,			"Extra Ball" },
		{ PlayerResourceType.PowerUpSlowField,			"Slow Field" },
	};
	public static readonly Dictionary<PlayerResourceType, string> DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyPremium,			"Crystals" },
		{ PlayerResourceType.LevelBalls,				"Balls" },
		{ PlayerResourceType.LevelScore,				"Points" },
		{ PlayerResourceType.Lives,						"Lives" },
		{ PlayerResourceType.PowerUpExplosiveBarrel,	"Explosive Barrels" },
		{ PlayerResourceType.PowerUpFireball,			"Fireballs" },
		{ PlayerResourceType.PowerUpMultiBall,			"Multi-Balls" },
		{ PlayerResourceType.PowerUpLightningBall,		"Lightning Balls" },
		{ PlayerResourceType.PowerUpMagnetPaddle,		"Magnet Paddles" },
		{ PlayerResourceType.PowerUpMeteorStorm,		"Meteor Storms" },
		{ PlayerResourceType.PowerUpMagicMissile,		"Magic Missiles" },
		{ PlayerResourceType.PowerUpLevelBalls,			"Extra Balls" },
		{ PlayerResourceType.PowerUpSlowField,			"Slow Fields" },
	};
	/// <summary>
	/// Looked up directly by type; types absent here have no description.
	/// </summary>
	public static readonly Dictionary<PlayerResourceType, string> DESCRIPTIONS_PLAYER_RESOURCE = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyPremium,			"Crystals buy lives, balls and power-ups." },
		{ PlayerResourceType.LevelBalls,				"Each ball lost costs one. Lose them all and the level is failed." },
		{ PlayerResourceType.LevelScore,				"Points earned this level decide its stars." },
		{ PlayerResourceType.Lives,						"Starting a level costs a life; winning gives it back. Lives refill over time." },
		{ PlayerResourceType.PowerUpExplosiveBarrel,	"Drops a barrel that blows up the bricks around it." },
		{ PlayerResourceType.PowerUpFireball,			"Sets the ball ablaze to burn through bricks." },
		{ PlayerResourceType.PowerUpMultiBall,			"Splits the ball into several." },
		{ PlayerResourceType.PowerUpLightningBall,		"Charges the ball to strike the bricks it passes." },
		{ PlayerResourceType.PowerUpMagnetPaddle,		"The paddle catches the ball so you can aim again." },
		{ PlayerResourceType.PowerUpMeteorStorm,		"Calls down meteors across the level." },
		{ PlayerResourceType.PowerUpMagicMissile,		"Fires missiles at the nearest targets." },
		{ PlayerResourceType.PowerUpLevelBalls,			"Starts the level with an extra ball." },
		{ PlayerResourceType.PowerUpSlowField,			"Slows every ball inside its field." },
	};
	#endregion

	#region Public Methods
	/// <summary>
	/// "5 Crystals"; show_sign 1 gives "+5 Crystals" for a gain.
	/// </summary>
	public static string build_string(PlayerResourceType type, int amount, int show_sign = 0)
	{
		// N0 groups thousands with commas and shows no decimals, so 1500 becomes 1,500.
		string number = amount.ToString("N0", CultureInfo.InvariantCulture);
		// Only positive amounts get a plus; a negative number already carries its minus, and zero
		// stays bare, as in 0 Crystals.
		if (show_sign != 0 && amount > 0)
			number = "+" + number;
		return number + " " + build_plurality(type, amount);
	}
	public static string build_string(PlayerResourceChangeData change)
	{
		return build_string(change.PlayerResourceType, change.ChangeAmount);
	}
	public static string build_bonus_string(PlayerResourceType type, int amount)
	{
		// For LevelScore and 250 this gives Bonus +250 Points!
		return "Bonus " + build_string(type, amount, 1) + "!";
	}
	/// <summary>
	/// The singular name for a count of one (either sign), else the plural.
	/// </summary>
	public static string build_plurality(PlayerResourceType type, int count)
	{
		// Counts of 1 and -1 are singular; everything else, including 0, is plural.
		Dictionary<PlayerResourceType, string> names = (count == 1 || count == -1) ? DISPLAY_NAMES_PLAYER_RESOURCE : DISPLAY_NAMES_PLAYER_RESOURCE_PLURAL;
		string name;
		return names.TryGetValue(type, out name) ? name : type.ToString();
	}
	public static string build_description(LevelType level_type, KingdomType kingdom_type)
	{
		switch (level_type)
		{
		case LevelType.DestroyAll:		return "Destroy all the bricks!";
		// Invalid and ComingSoon have no boss name to show, so a generic line is used; other
		// kingdoms print their enum name.
		case LevelType.DestroyBoss:		return (kingdom_type == KingdomType.Invalid || kingdom_type == KingdomType.ComingSoon) ? "Defeat the boss!" : string.Format("Defeat the boss of the {0}!", kingdom_type);
		case LevelType.DestroyMinions:	return "Destroy all the minions!";
		case LevelType.DestroyTargets:	return "Destroy all the targets!";
		case LevelType.RescueTargets:	return "Rescue all the captives!";
		case LevelType.UnlockLevel:		return "Unlock the road ahead!";
		// Level types without a line give an empty string, never null.
		default:						return string.Empty;
		}
	}
	public static string build_version_number()
	{
		// 0.0# keeps one decimal and shows a second only when there is one: 1.0 gives 1.0, and
		// 1.25 gives 1.25.
		return "Version " + AppInfo.Instance.Version.ToString("0.0#", CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// 0.5 gives "50% FREE".
	/// </summary>
	public static string build_percent_free(float share_free)
	{
		// Rounds to the nearest whole percent, so 0.333 gives 33% FREE; halves round to even, so
		// 0.125 gives 12.
		return Mathf.RoundToInt(share_free * 100f).ToString(CultureInfo.InvariantCulture) + "% FREE";
	}
	public static string build_progress(ObjectiveBase objective)
	{
		// A null objective gives an empty string.
		if (objective == null)
			return string.Empty;

		// Progress is clamped to 0..1 and floored, so 0.999 shows 99% rather than rounding up to
		// 100%, and 1.2 shows 100%.
		return Mathf.FloorToInt(Mathf.Clamp01(objective.Progress) * 100f).ToString(CultureInfo.InvariantCulture) + "%";
	}
	#endregion
}
