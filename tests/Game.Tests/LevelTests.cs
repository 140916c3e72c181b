/*
 * Checks level rules on objects whose private fields are set by reflection: how a score maps to a
 * tier, and that a ball power-up adds nothing when none is held.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Writes a non-public instance field by name. A wrong name makes GetField return null, and the
	/// SetValue call then throws.
	/// </summary>
	static void set_field(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	[Fact]
	public void the_score_definition_gives_the_highest_tier_reached()
	{
		LevelBase.ScoreTable score_definition = new LevelBase.ScoreTable();
		// The thresholds 100, 200 and 300 belong to tiers One to Three. 99 misses the first, 100
		// reaches it exactly, 299 stops at Two, and 5000 caps at Three. Tier Two needs index 1's
		// value of 200, and Zero needs 0.
		set_field(score_definition, "m_required_scores", new int[] { 100, 200, 300 });

		Assert.Equal(ScoreTier.Zero, score_definition.get_score_tier(99));
		Assert.Equal(ScoreTier.One, score_definition.get_score_tier(100));
		Assert.Equal(ScoreTier.Two, score_definition.get_score_tier(299));
		Assert.Equal(ScoreTier.Three, score_definition.get_score_tier(5000));
		Assert.Equal(200, score_definition.get_required_score(ScoreTier.Two));
		Assert.Equal(0, score_definition.get_required_score(ScoreTier.Zero));
	}

	[Fact]
	public void a_power_up_with_none_held_does_not_activate()
	{
		EngineHost.Reset();
		PlayerResourceManager resources = new GameObject("resources").AddComponent<PlayerResourceManager>();
		// The resources manager is created but never set up or loaded before the power-up runs.
		PowerUpLevelBalls power_up = new GameObject("power_up").AddComponent<PowerUpLevelBalls>();
		set_field(power_up, "m_num_balls", 2);

		// Activated, it would add its two balls.
		power_up.activate();
		Assert.Equal(0, resources.get_amount(PlayerResourceType.LevelBalls));
	}
}
