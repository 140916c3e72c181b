using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static HostSteps;

/// <summary>
/// Pause and quit, power-ups, tutorials and dynamic difficulty (a level played again after a loss is in
/// SceneLevelTests), played on the host's scene with example/Program's commands as a player would.
/// </summary>
public class ScenePlayTests
{
	static PowerUpBase power_up(PlayerResourceType type)
	{
		return MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(type);
	}

	[Fact]
	public void pause_holds_the_world_and_mutes_quit_leaves_the_level_for_the_map_and_back_on_the_map_asks_to_quit_the_game()
	{
		start_on_map();
		play(1);
		SoundManager sound = MonoBehaviourSingleton<SoundManager>.Instance;
		Assert.Contains("music MusicGameplay00", HostScene.describe());
		click("on_settings_click");
		Assert.True(Main.IsWorldPaused);
		click("on_music_click");
		click("on_sfx_click");
		Assert.True(sound.MuteMusic && sound.MuteSFX);
		Assert.DoesNotContain("music MusicGameplay00", HostScene.describe());
		click("on_settings_click");
		Assert.False(Main.IsWorldPaused);

		// Quit while a meteor falls: it is no longer counted as falling.
		PowerUpMeteor meteor = MonoBehaviourSingleton<ResourceManager>.Instance.create<PowerUpMeteor>(new ResourceID(230), null, false);
		Assert.True(meteor.spawn(LevelCells.get_cell(5, 10), 1f) > 1f);
		Assert.Equal(1, PowerUpMeteor.NumActiveMeteors);
		run("back");
		Assert.NotNull(showing<PopupQuitLevel>());
		click("on_quit_click");
		Assert.Null(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel);
		Assert.Equal(0, PowerUpMeteor.NumActiveMeteors);
		Assert.NotNull(showing<ScreenMap>());

		// Back on the map goes to the login screen, and back there asks to quit.
		for (int i = 0; i < 4 && showing<PopupQuitGame>() == null; i++)
			run("back", "wait 0.5");
		Assert.NotNull(showing<PopupQuitGame>());
		click("on_quit_game_click");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void pre_level_and_pre_launch_power_ups_are_queued_bought_spent_and_do_their_effect()
	{
		start_on_map();
		win_level_1();
		// Reaching level 2 gifts the power-ups it unlocks and tells of one.
		Assert.NotNull(showing<PopupPowerUpUnlocked>());
		Assert.Equal(1, amount(PlayerResourceType.PowerUpLevelBalls));
		run("back", "wait 0.5", "pip 2");

		// Level ready: the extra ball is queued; the meteor storm, none held, is bought for crystals and queues itself.
		click("on_toggle_click", 0);
		Assert.True(MonoBehaviourSingleton<PowerUpManager>.Instance.is_queued(power_up(PlayerResourceType.PowerUpLevelBalls)));
		int crystals = amount(PlayerResourceType.CurrencyPremium);
		click("on_add_click", 1);
		Assert.NotNull(showing<PopupPowerUpPreLevel>());
		click("on_purchase_click");
		click("on_confirm_click");
		Assert.True(amount(PlayerResourceType.CurrencyPremium) < crystals);
		Assert.True(MonoBehaviourSingleton<PowerUpManager>.Instance.is_queued<PowerUpMeteorStorm>());

		play(2);
		run("wait 3");
		Assert.Equal(0, amount(PlayerResourceType.PowerUpLevelBalls));
		Assert.Equal(0, amount(PlayerResourceType.PowerUpMeteorStorm));
		Assert.Equal(4, amount(PlayerResourceType.LevelBalls));
		Assert.True(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ObjectivesProgress > 0f);

		// The pre-launch toast: the fireball goes with the launch and the ball hits harder.
		Assert.Equal(BallState.PendingLaunch, MonoBehaviourSingleton<BallManager>.Instance.BallState);
		click("on_toggle_click", 0);
		launch();
		run("wait 0.2");
		Assert.Equal(0, amount(PlayerResourceType.PowerUpFireball));
		Assert.True(power_up(PlayerResourceType.PowerUpFireball).IsActive);
		Assert.Equal(2, MonoBehaviourSingleton<BallManager>.Instance.LaunchBall.DamageModifier);
	}

	[Fact]
	public void loot_power_ups_act_as_they_are_picked_up()
	{
		start_on_map();
		play(1);
		launch();
		run("wait 0.2");
		PlayerResourceManager resources = MonoBehaviourSingleton<PlayerResourceManager>.Instance;
		resources.add_amount(PlayerResourceType.PowerUpMultiBall, 1, PlayerResourceSource.Loot);
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Ball>().Length);
		resources.add_amount(PlayerResourceType.PowerUpSlowField, 1, PlayerResourceSource.Loot);
		Assert.True(power_up(PlayerResourceType.PowerUpSlowField).IsActive);
		// The missiles fly up from the paddle one after another and hit the bricks.
		List<ProjectileType> hits = new List<ProjectileType>();
		Action<DamageEventData> listener = x => { if (x.Culprit is ProjectileBase) hits.Add(((ProjectileBase)x.Culprit).ProjectileType); };
		WorldObjectBase.on_world_object_damage_event += listener;
		try
		{
			resources.add_amount(PlayerResourceType.PowerUpMagicMissile, 1, PlayerResourceSource.Loot);
			run("wait 0.02");
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<ProjectileBase>());
			Assert.True(power_up(PlayerResourceType.PowerUpMagicMissile).IsActive);
			run("wait 1.5");
		}
		finally
		{
			WorldObjectBase.on_world_object_damage_event -= listener;
		}
		Assert.Contains(ProjectileType.MagicMissile, hits);
		Assert.False(power_up(PlayerResourceType.PowerUpMagicMissile).IsActive);
		Assert.Equal(0, amount(PlayerResourceType.PowerUpMultiBall) + amount(PlayerResourceType.PowerUpSlowField) + amount(PlayerResourceType.PowerUpMagicMissile));
	}

	[Fact]
	public void the_first_level_shows_its_tutorials_once_holding_the_world_until_each_is_dismissed()
	{
		start_on_map();
		// The level's objective and the crystal sale show first; once they are closed the tutorials follow.
		run("pip 1", "click on_play_click", "wait 0.5");
		for (int i = 0; i < 4 && showing<TutorialBase>() == null; i++)
			run("back", "wait 0.3");
		Assert.NotNull(showing<TutorialLevelTypeDestroyAll>());
		Assert.True(Main.IsWorldPaused);
		click("on_dismiss_click");
		// Back closes a tutorial too, before it reaches the level.
		Assert.NotNull(showing<TutorialInputGesture>());
		run("back", "wait 0.3");
		Assert.Null(showing<TutorialBase>());
		Assert.Null(showing<PopupQuitLevel>());

		// The offers that follow close on back; then back asks to quit the level.
		for (int i = 0; i < 4 && showing<PopupQuitLevel>() == null; i++)
			run("back", "wait 0.3");
		click("on_quit_click");
		run("wait 1", "pip 1", "click on_play_click", "wait 1");
		Assert.NotNull(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel);
		Assert.False(MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active());
	}

	[Fact]
	public void a_difficulty_value_has_one_owner_starts_on_the_hard_side_and_improves_within_its_range_by_its_points()
	{
		EngineHost.Reset();
		MonoBehaviour owner = new GameObject("difficulty").AddComponent<DynamicDifficultyManager>();
		MonoBehaviour other = new GameObject("other").AddComponent<LootTableEntryData>();
		DynamicDifficultyFloat value = new DynamicDifficultyFloat("timer", 4, 60f, 20f);
		value.Value = 5f;
		Assert.Equal(0f, value.Value);

		value.register(owner);
		// A quarter of the range stays reserved for improving: 20 to 50.
		Assert.InRange(value.Value, 20f, 50f);
		float drawn = value.Value;
		value.register(other);
		Assert.Equal(drawn, value.Value);
		Assert.Equal(int.MaxValue, new DynamicDifficultyFloat("fixed", 4, 5f, 5f).improve(10));

		for (int i = 0; i < 20; i++)
		{
			float before = value.Value;
			Assert.InRange(value.improve(1), 0, 1);
			Assert.InRange(value.Value, before, 60f);
		}
		Assert.True(value.reset(owner));
		Assert.False(value.IsRegistered);
	}
}
