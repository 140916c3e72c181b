using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static HostSteps;

/// <summary>
/// Jobs 1 to 5 from the host's main scene, typed as a player would act (example/Program's commands).
/// </summary>
public class JobTests
{
	/// <summary>Past the story panels and tutorials that show on entering a level.</summary>
	static void dismiss_story_and_tutorials()
	{
		for (int i = 0; i < 6 && (showing<TutorialBase>() != null || showing<PopupStoryProgression>() != null); i++)
			run(showing<TutorialBase>() != null ? "click on_dismiss_click" : "click on_next_click", "wait 0.2");
	}

	/// <summary>Boots to the map and plays level 1 up to the ball waiting on the paddle.</summary>
	static void play_level_1(string folder)
	{
		HostScene.start(folder);
		run("click on_play_click", "wait 1", "pip 1", "click on_play_click", "wait 0.5");
		dismiss_story_and_tutorials();
	}

	/// <summary>Level 1's bricks stand straight above the paddle: a straight launch breaks them all (the offers on top closed first).</summary>
	static void win_level_1(string folder)
	{
		play_level_1(folder);
		run("click dismiss", "click dismiss", "touch 320 800", "wait 0.1", "release", "wait 2");
	}

	[Fact]
	public void start_loads_the_save_counts_the_session_and_shows_the_login_screen_then_the_map()
	{
		string folder = new_save_folder();
		HostScene.start(folder);
		run("wait 0.5");

		Assert.Equal(1, Main.Session);
		Assert.True(Main.IsLoginDateSet);
		Assert.True(Main.IsSavingEnabled);
		Assert.NotNull(showing<ScreenLogin>());
		Assert.NotNull(showing<HUDTop>());

		run("click on_play_click", "wait 1");
		Assert.Null(showing<ScreenLogin>());
		Assert.True(showing<ScreenMap>().IsShowing);

		EngineHost.Quit();
		HostScene.start(folder);
		Assert.Equal(2, Main.Session);
	}

	[Fact]
	public void the_map_shows_locked_and_open_levels_and_a_pip_opens_the_level_with_its_objective()
	{
		HostScene.start(new_save_folder());
		run("click on_play_click", "wait 1");
		string map = HostScene.describe();
		Assert.Contains("level 1 DestroyAll: open", map);
		Assert.Contains("level 2 DestroyAll: locked", map);

		run("pip 2");
		Assert.Contains("Unlocks at Level 2", labels(showing<PopupGenericMessage>()));
		run("click dismiss", "pip 1");
		PopupLevelReady ready = showing<PopupLevelReady>();
		Assert.Contains("First Steps", labels(ready));
		Assert.Contains(StringDefinitions.build_description(LevelType.DestroyAll, KingdomType.Forest), labels(ready));
	}

	[Fact]
	public void the_map_loads_in_the_second_kingdom_with_the_hero_on_its_first_level()
	{
		string folder = new_save_folder();
		File.WriteAllText(Path.Combine(folder, "GameState.sav"), "LevelManager::MaxLevelCompleted\t3\n");
		HostScene.start(folder);
		run("click on_play_click", "wait 1");
		Assert.False(ScreenMap.IsLoading);
		Assert.Contains("level 3 DestroyAll: open | level 4 DestroyBoss: locked | hero at 0% of the Mushroom path", HostScene.describe());
	}

	[Fact]
	public void playing_spends_a_life_places_the_bricks_and_the_launched_ball_breaks_them()
	{
		play_level_1(new_save_folder());
		BallManager balls = MonoBehaviourSingleton<BallManager>.Instance;
		Assert.Equal(4, amount(PlayerResourceType.Lives));
		Assert.Equal(3, amount(PlayerResourceType.LevelBalls));
		Assert.Equal(3, MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(WorldObjectType.Brick).Count);
		Assert.Equal(BallState.PendingLaunch, balls.BallState);
		Assert.Equal(MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position, balls.LaunchBall.Position);

		run("touch 320 800", "wait 0.1", "release");
		Assert.Equal(BallState.InPlay, balls.BallState);
		Assert.Equal(2, amount(PlayerResourceType.LevelBalls));
		run("wait 0.4");
		Assert.Equal(2, MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(WorldObjectType.Brick).Count);
		Assert.Equal(100, amount(PlayerResourceType.LevelScore));
		Assert.True(balls.LaunchBall.Position.y < -3f);

		run("touch 500 300", "wait 0.5");
		Assert.True(MonoBehaviourSingleton<Paddle>.Instance.transform.position.x > 3f);
	}

	[Fact]
	public void a_broken_brick_s_score_flies_to_the_hud_counter_in_the_flyoff_its_size_picks()
	{
		play_level_1(new_save_folder());
		int[] scores = { 100, 200, 500 };
		List<WorldObjectBase> bricks = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(WorldObjectType.Brick);
		for (int i = 0; i < bricks.Count; i++)
			HostScene.set(bricks[i], "m_score", scores[i]);
		Transform destination = UIManager.HUDTop.get_widget(PlayerResourceType.LevelScore).FlyoffDestination;
		List<string> landed = new List<string>();
		Action<FlyoffBase> listener = x => { if (x is FlyoffPlayerResource && x.transform.position == destination.position) landed.Add(x.GetType().Name); };
		FlyoffBase.on_dismiss_event += listener;
		try
		{
			run("touch 320 800", "wait 0.1", "release", "wait 3");
		}
		finally
		{
			FlyoffBase.on_dismiss_event -= listener;
		}
		landed.Sort();
		Assert.Equal(new List<string> { "FlyoffScreenLevelScore00", "FlyoffScreenLevelScore01", "FlyoffScreenLevelScore02" }, landed);
	}

	[Fact]
	public void winning_celebrates_shows_the_score_tier_gives_the_life_back_and_opens_the_next_level()
	{
		string folder = new_save_folder();
		win_level_1(folder);
		Assert.True(LevelCelebration.IsPlaying);
		Assert.Equal(1, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		Assert.Equal(5, amount(PlayerResourceType.Lives));

		// The two balls left fly off, each for a crystal, and end the celebration before its 10 s timeout.
		run("wait 6");
		Assert.False(LevelCelebration.IsPlaying);
		Assert.Equal(102, amount(PlayerResourceType.CurrencyPremium));
		run("wait 6");
		Assert.Equal(ScoreTier.Two, MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions[0].ScoreTier);
		Assert.NotNull(showing<PopupLevelComplete>());
		Assert.Contains("stars 2/3", HostScene.describe());

		run("click on_continue_click", "wait 2");
		Assert.Contains("level 2 DestroyAll: open", HostScene.describe());
		// The hero has walked on to level 2's pip; once the popup on top closes, level 2 opens.
		Assert.Contains("hero at 50% of the Forest path", HostScene.describe());
		run("back", "wait 1");
		Assert.Contains("The Wall", labels(showing<PopupLevelReady>()));
		EngineHost.Quit();
		HostScene.start(folder);
		Assert.Equal(1, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
	}

	[Fact]
	public void the_next_level_starts_from_set_score_and_balls_and_quitting_it_closes_its_toasts()
	{
		win_level_1(new_save_folder());
		run("wait 12", "click on_continue_click", "wait 2", "pip 2", "click on_play_click", "wait 0.5");
		dismiss_story_and_tutorials();
		// Set, not spent: the HUD shows the level's score at once.
		Assert.Equal(0, Statistics.get_num_spent(PlayerResourceType.LevelScore));
		Assert.Equal(0, UIManager.HUDTop.get_widget(PlayerResourceType.LevelScore).DisplayValue);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<ToastPowerUpPreLaunch>());

		// The offers over the level close on back; then back asks to quit it.
		for (int i = 0; i < 4 && showing<PopupQuitLevel>() == null; i++)
			run("back", "wait 0.3");
		run("click on_quit_click", "wait 1");
		Assert.NotNull(showing<ScreenMap>());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ToastPowerUpPreLaunch>());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ToastLevelBalls>());
	}

	[Fact]
	public void losing_every_ball_offers_more_then_fails_the_level_with_retry_and_back_to_the_map()
	{
		win_level_1(new_save_folder());
		run("wait 12", "click on_continue_click", "wait 2", "pip 2", "click on_play_click", "wait 0.5");
		dismiss_story_and_tutorials();
		for (int ball = 3; ball > 0; ball--)
		{
			// Launch straight up, then hold the paddle far right so the ball falls past it.
			Assert.Equal(ball, amount(PlayerResourceType.LevelBalls));
			run("touch 320 800", "wait 0.1", "release", "touch 560 300", "wait 6", "release");
		}
		Assert.Equal(0, amount(PlayerResourceType.LevelBalls));
		Assert.Equal(BallState.Idle, MonoBehaviourSingleton<BallManager>.Instance.BallState);
		Assert.NotNull(showing<PopupOutOfBalls>());

		List<PopupBase> shown = new List<PopupBase>();
		Action<PopupBase> listener = x => shown.Add(x);
		PopupBase.on_popup_show_event += listener;
		try
		{
			run("click on_decline_click", "wait 5");
		}
		finally
		{
			PopupBase.on_popup_show_event -= listener;
		}
		Assert.Contains(shown, x => x is PopupLevelLose);
		Assert.NotNull(showing<PopupLevelFailed>());
		run("click on_retry_click");
		Assert.NotNull(showing<PopupLevelReady>());
		Assert.Null(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel);

		run("click on_cancel_click", "wait 1");
		Assert.NotNull(showing<ScreenMap>());
		Assert.Equal(1, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
	}
}
