using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static void set_field(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	static WorldObjectBrick place_brick(LevelBase level, int column, int row)
	{
		WorldObjectBrick brick = new GameObject("brick").AddComponent<WorldObjectBrick>();
		brick.transform.parent = level.transform;
		brick.transform.position = LevelCells.get_cell(column, row).Position;
		return brick;
	}

	[Fact]
	public void destroying_every_target_completes_the_level_once()
	{
		EngineHost.Reset();
		PlayerResourceManager resources = new GameObject("resources").AddComponent<PlayerResourceManager>();
		new GameObject("world").AddComponent<WorldObjectManager>();
		new GameObject("difficulty").AddComponent<DynamicDifficultyManager>();
		new GameObject("effects").AddComponent<VisualEffectsManager>();
		new GameObject("sound").AddComponent<SoundManager>();

		LevelBase level = new GameObject("level").AddComponent<LevelBase>();
		set_field(level, "m_starting_balls", 3);
		ObjectiveDestroyType objective = new GameObject("objective").AddComponent<ObjectiveDestroyType>();
		objective.transform.parent = level.transform;
		set_field(objective, "m_target_type", WorldObjectType.Brick);
		set_field(objective, "m_total_target_count", 2);
		WorldObjectBrick first = place_brick(level, 2, 8);
		WorldObjectBrick second = place_brick(level, 5, 8);

		List<ObjectiveBase> completions = new List<ObjectiveBase>();
		Action<ObjectiveBase> listener = x => completions.Add(x);
		LevelBase.on_all_objectives_complete_event += listener;
		try
		{
			MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(level);
			level.setup();
			Assert.Equal(3, resources.get_amount(PlayerResourceType.LevelBalls));

			first.apply_damage(new DamageEventData() { Amount = 1 });
			EngineHost.Step(0.02f);
			Assert.Empty(completions);
			Assert.Equal(0.5f, level.ObjectivesProgress, 3);

			second.apply_damage(new DamageEventData() { Amount = 1 });
			EngineHost.Step(0.02f);
			EngineHost.Step(0.02f);
			Assert.Equal(new ObjectiveBase[] { objective }, completions);
			Assert.Equal(1f, level.ObjectivesProgress, 3);
		}
		finally
		{
			LevelBase.on_all_objectives_complete_event -= listener;
		}
	}

	[Fact]
	public void the_score_definition_gives_the_highest_tier_reached()
	{
		LevelBase.ScoreTable score_definition = new LevelBase.ScoreTable();
		set_field(score_definition, "m_required_scores", new int[] { 100, 200, 300 });

		Assert.Equal(ScoreTier.Zero, score_definition.get_score_tier(99));
		Assert.Equal(ScoreTier.One, score_definition.get_score_tier(100));
		Assert.Equal(ScoreTier.Two, score_definition.get_score_tier(299));
		Assert.Equal(ScoreTier.Three, score_definition.get_score_tier(5000));
		Assert.Equal(200, score_definition.get_required_score(ScoreTier.Two));
		Assert.Equal(0, score_definition.get_required_score(ScoreTier.Zero));
	}

	[Fact]
	public void a_power_up_activates_only_when_one_is_held_and_spends_it()
	{
		EngineHost.Reset();
		PlayerResourceManager resources = new GameObject("resources").AddComponent<PlayerResourceManager>();
		PowerUpLevelBalls power_up = new GameObject("power_up").AddComponent<PowerUpLevelBalls>();
		set_field(power_up, "m_num_balls", 2);

		List<string> events = new List<string>();
		Action<PowerUpBase> start = x => events.Add("start");
		Action<PowerUpBase> complete = x => events.Add("complete");
		PowerUpBase.on_power_up_activation_start_event += start;
		PowerUpBase.on_power_up_activation_complete_event += complete;
		try
		{
			power_up.activate();
			Assert.Empty(events);

			resources.add_amount(PlayerResourceType.PowerUpLevelBalls, 1, PlayerResourceSource.Shop);
			power_up.activate();
			Assert.Equal(new string[] { "start", "complete" }, events);
			Assert.Equal(0, resources.get_amount(PlayerResourceType.PowerUpLevelBalls));
			Assert.Equal(2, resources.get_amount(PlayerResourceType.LevelBalls));
		}
		finally
		{
			PowerUpBase.on_power_up_activation_start_event -= start;
			PowerUpBase.on_power_up_activation_complete_event -= complete;
		}
	}
}
