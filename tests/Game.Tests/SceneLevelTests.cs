/*
 * Drives the full scene the way a player's commands would, through statically imported helpers
 * such as run, showing, labels, play and launch. Outcomes are checked through singletons, resource
 * amounts, HUD labels and the text HostScene.describe returns. Each test starts from the folder
 * new_save_folder gives. A restart with EngineHost.Quit and then HostScene.start on the same
 * folder checks what the save kept. Listeners added to static events are removed in finally
 * blocks, so a failed assertion leaves no handler behind for later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static HostSteps;

/// <summary>
/// The host's main scene, typed as a player would act (example/Program's commands): start, the map, a level played,
/// won and lost, and the dynamic difficulty of a level played again after a loss.
/// </summary>
public class SceneLevelTests
{
	[Fact]
	public void start_loads_the_save_counts_the_session_and_shows_the_login_screen_then_the_map()
	{
		string folder = new_save_folder();
		HostScene.start(folder);
		// Half a second of frames lets start finish before the checks.
		run("wait 0.5");

		// A new folder counts as session 1. The restart at the end reads 2 from the same folder.
		Assert.Equal(1, Main.Session);
		Assert.True(Main.IsLoginDateSet);
		Assert.True(Main.IsSavingEnabled);
		Assert.NotNull(showing<ScreenLogin>());
		Assert.NotNull(showing<HUDTop>());

		// Each command string is one step: a click on the named handler, then a one-second wait
		// for the map to come up.
		run("click on_play_click", "wait 1");
		Assert.Null(showing<ScreenLogin>());
		Assert.True(showing<ScreenMap>().IsShowing);
		Assert.Contains("music MusicOverworld00", HostScene.describe());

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
		// The map text lists each level with its type and state. On a new save only level 1 is
		// open.
		Assert.Contains("level 1 DestroyAll: open", map);
		Assert.Contains("level 2 DestroyAll: locked", map);

		// Tapping the locked level 2 pip shows a message naming the level that unlocks it.
		// Dismissing it and tapping pip 1 opens the ready popup with the level's name and its
		// objective text, which is built from the level type and kingdom.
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
		// The save holds one key, a tab and a value per line. This single line records 30 as the
		// highest level completed.
		File.WriteAllText(Path.Combine(folder, "GameState.sav"), "LevelManager::MaxLevelCompleted\t30\n");
		HostScene.start(folder);
		run("click on_play_click", "wait 1");
		// Loading must be over before the map text is read.
		Assert.False(ScreenMap.IsLoading);
		string map = HostScene.describe();
		Assert.Contains("ScreenMap | level 30 DestroyAll: open | level 31 DestroyAll: locked", map);
		// The hero stands at 0% of the Mushroom path, on that kingdom's first level.
		Assert.Contains("hero at 0% of the Mushroom path", map);
	}

	[Fact]
	public void playing_spends_a_life_places_the_bricks_and_the_launched_ball_breaks_them()
	{
		start_on_map();
		// Play pressed twice before the popup closes loads the level once.
		run("pip 1");
		PopupLevelReady ready = showing<PopupLevelReady>();
		// Both clicks land before any frame runs, so the popup is still open for the second one.
		ready.on_play_click();
		ready.on_play_click();
		run("wait 0.5");
		clear_popups();
		Assert.NotNull(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel);
		BallManager balls = MonoBehaviourSingleton<BallManager>.Instance;
		// 4 is one fewer than the 5 the win test sees once the life is given back, so one life was
		// spent to play.
		Assert.Equal(4, amount(PlayerResourceType.Lives));
		Assert.Equal(3, amount(PlayerResourceType.LevelBalls));
		// The level places 3 bricks and gives 3 balls, and the ball waits at the paddle's launch
		// centre; positions compare with the stub's tolerance.
		Assert.Equal(3, MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(WorldObjectType.Brick).Count);
		Assert.Equal(BallState.PendingLaunch, balls.BallState);
		Assert.Equal(MonoBehaviourSingleton<Paddle>.Instance.LaunchTransformCenter.position, balls.LaunchBall.Position);
		// The HUD's objective opens the objective popup; aiming shows the pips of the ball's path.
		Assert.Contains("0%", labels(showing<HUDTop>()));
		click("on_click");
		Assert.NotNull(showing<PopupLevelObjective>());
		// back closes the objective popup. A touch at screen point (320, 800), held for 0.1 s,
		// starts aiming, and the path shows between 1 and 5 pips.
		run("back", "touch 320 800", "wait 0.1");
		Assert.Matches("aim pips [1-5]", HostScene.describe());

		// Releasing the touch launches the ball. The state turns InPlay, and the count drops from
		// 3 to 2 at launch.
		run("release");
		Assert.Equal(BallState.InPlay, balls.BallState);
		Assert.Equal(2, amount(PlayerResourceType.LevelBalls));
		run("wait 0.4");
		// 0.4 s later one of the three bricks is gone: the score is 100, progress 1/3 shows as
		// 33%, and the ball is below y = -3.
		Assert.Equal(2, MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(WorldObjectType.Brick).Count);
		Assert.Equal(100, amount(PlayerResourceType.LevelScore));
		Assert.Contains("33%", labels(showing<HUDTop>()));
		Assert.True(balls.LaunchBall.Position.y < -3f);

		// A touch at x 500 moves the paddle right, past x = 3, within 0.2 s.
		run("touch 500 300", "wait 0.2");
		Assert.True(MonoBehaviourSingleton<Paddle>.Instance.transform.position.x > 3f);
	}

	[Fact]
	public void a_broken_brick_s_score_flies_to_the_hud_counter_in_the_flyoff_its_size_picks()
	{
		start_on_map();
		play(1);
		// Each brick gets its own score. Three different flyoff class names show that the three
		// sizes pick three different flyoffs.
		int[] scores = { 100, 200, 500 };
		List<WorldObjectBase> bricks = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(WorldObjectType.Brick);
		for (int i = 0; i < bricks.Count; i++)
			HostScene.set(bricks[i], "m_score", scores[i]);
		Transform destination = UIManager.HUDTop.get_widget(PlayerResourceType.LevelScore).FlyoffDestination;
		List<string> landed = new List<string>();
		// Counts only player-resource flyoffs dismissed exactly on the score widget's destination;
		// == on positions allows this Vector3's small tolerance.
		Action<FlyoffBase> listener = x => { if (x is FlyoffPlayerResource && x.transform.position == destination.position) landed.Add(x.GetType().Name); };
		FlyoffBase.on_dismiss_event += listener;
		try
		{
			launch();
			run("wait 3");
		}
		finally
		{
			FlyoffBase.on_dismiss_event -= listener;
		}
		// The names are sorted so the check does not depend on which flyoff lands first.
		landed.Sort();
		Assert.Equal(new List<string> { "FlyoffScreenLevelScore00", "FlyoffScreenLevelScore01", "FlyoffScreenLevelScore02" }, landed);
	}

	[Fact]
	public void winning_celebrates_shows_the_score_tier_gives_the_life_back_and_opens_the_next_level()
	{
		string folder = new_save_folder();
		start_on_map(folder);
		play(1);
		launch();
		// Two seconds let the ball clear level 1's three bricks. The win starts the celebration,
		// records progression index 1, shows 100% and brings lives from 4 back to 5.
		run("wait 2");
		Assert.True(LevelCelebration.IsPlaying);
		Assert.Equal(1, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		Assert.Contains("100%", labels(showing<HUDTop>()));
		Assert.Equal(5, amount(PlayerResourceType.Lives));

		// The two balls left fly off, each for a crystal, and end the celebration before its 10 s timeout.
		run("wait 6");
		Assert.False(LevelCelebration.IsPlaying);
		// 102 is the fresh save's 100 plus one crystal for each of the two balls left.
		Assert.Equal(102, amount(PlayerResourceType.CurrencyPremium));
		run("wait 6");
		// Level 1's score lands in tier Two of three, shown as two stars with the complete popup.
		Assert.Equal(ScoreTier.Two, MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions[0].ScoreTier);
		Assert.NotNull(showing<PopupLevelComplete>());
		Assert.Contains("stars 2/3", HostScene.describe());

		run("click on_continue_click", "wait 2");
		// Continue returns to the map. Level 2 is now open, and no objective text is left over.
		Assert.Contains("level 2 DestroyAll: open", HostScene.describe());
		Assert.DoesNotContain("Objective:", HostScene.describe());
		// The hero has walked on to level 2's pip; once the popup on top closes, level 2 opens.
		Assert.Contains("hero at 3% of the Forest path", HostScene.describe());
		run("back", "wait 1");
		Assert.Contains("The Wall", labels(showing<PopupLevelReady>()));
		// Restarting on the same folder still gives progression index 1, so the win was saved.
		EngineHost.Quit();
		HostScene.start(folder);
		Assert.Equal(1, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
	}

	[Fact]
	public void the_next_level_starts_from_set_score_and_balls_and_quitting_it_closes_its_toasts()
	{
		start_on_map();
		win_level_1();
		clear_popups();
		play(2);
		// Set, not spent: the HUD shows the level's score at once, and flies off no loss.
		Assert.Equal(0, Statistics.get_num_spent(PlayerResourceType.LevelScore));
		Assert.Equal(0, UIManager.HUDTop.get_widget(PlayerResourceType.LevelScore).DisplayValue);
		Assert.DoesNotContain(" Points", HostScene.describe());
		// The pre-launch power-up toast is up, and quitting must close it.
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<ToastPowerUpPreLaunch>());

		// The offers over the level close on back; then back asks to quit it.
		for (int i = 0; i < 4 && showing<PopupQuitLevel>() == null; i++)
			run("back", "wait 0.3");
		run("click on_quit_click", "wait 1");
		Assert.NotNull(showing<ScreenMap>());
		// After quitting, no power-up toast or ball toast is left in the scene.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ToastPowerUpPreLaunch>());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ToastLevelBalls>());
	}

	[Fact]
	public void losing_every_ball_offers_more_then_fails_the_level_and_played_again_it_eases_the_ball_speed_timer_and_its_dynamic_brick()
	{
		start_on_map();
		win_level_1();
		clear_popups();
		// The ball speed timer as BallManager draws it at the setup start, and after the setup; level 2's top brick is dynamic.
		List<float> drawn = new List<float>();
		List<float> eased = new List<float>();
		List<Vitality> top_brick = new List<Vitality>();
		List<PopupBase> shown = new List<PopupBase>();
		// At setup start the timer is recorded as drawn. At setup end it is recorded again, along
		// with the vitality of level 2's top brick at cell (6, 13).
		Action on_start = () => drawn.Add(MonoBehaviourSingleton<BallManager>.Instance.BallAccelerationTime.Value);
		Action on_complete = () =>
		{
			eased.Add(MonoBehaviourSingleton<BallManager>.Instance.BallAccelerationTime.Value);
			top_brick.Add(LevelCells.get_cell(6, 13).WorldObject.Vitality);
		};
		Action<PopupBase> on_show = x => shown.Add(x);
		LevelManager.on_level_setup_start_event += on_start;
		LevelManager.on_level_setup_complete_event += on_complete;
		PopupBase.on_popup_show_event += on_show;
		try
		{
			play(2);
			// The ball count checked on each turn goes 3, 2, 1, since each launch spends one.
			for (int ball = 3; ball > 0; ball--)
			{
				// Launch straight up, then hold the paddle far right so the ball falls past it.
				Assert.Equal(ball, amount(PlayerResourceType.LevelBalls));
				launch();
				run("touch 560 300", "wait 6", "release");
			}
			Assert.Equal(0, amount(PlayerResourceType.LevelBalls));
			Assert.Equal(BallState.Idle, MonoBehaviourSingleton<BallManager>.Instance.BallState);
			// With no balls left, the manager goes Idle and offers more balls before the level
			// fails.
			Assert.NotNull(showing<PopupOutOfBalls>());

			// Within the 5 s after declining, the lose popup comes and goes, so it is caught
			// through the show event rather than through showing.
			run("click on_decline_click", "wait 5");
			Assert.Contains(shown, x => x is PopupLevelLose);
			Assert.Contains("music MusicGameOver00", HostScene.describe());
			Assert.NotNull(showing<PopupLevelFailed>());
			// Retry reopens the ready popup without loading the level. Cancel returns to the map
			// with progression still at 1, so the loss did not advance it.
			run("click on_retry_click");
			Assert.NotNull(showing<PopupLevelReady>());
			Assert.Null(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel);
			run("click on_cancel_click", "wait 1");
			Assert.NotNull(showing<ScreenMap>());
			Assert.Equal(1, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
			// The level is played again inside try, so the listeners still record the second
			// setup.
			play(2);
		}
		finally
		{
			LevelManager.on_level_setup_start_event -= on_start;
			LevelManager.on_level_setup_complete_event -= on_complete;
			PopupBase.on_popup_show_event -= on_show;
		}
		DynamicDifficultyManager difficulty = MonoBehaviourSingleton<DynamicDifficultyManager>.Instance;
		// One fail earns assist points. On the first play the timer stays as drawn; on the second
		// it comes out longer, and the top brick drops from Three to One.
		Assert.Equal(1, difficulty.CurrentLevelNumFails);
		Assert.True(difficulty.CurrentLevelAssistPoints > 0);
		Assert.Equal(2, eased.Count);
		Assert.Equal(drawn[0], eased[0]);
		Assert.True(eased[1] > drawn[1]);
		Assert.Equal(new List<Vitality> { Vitality.Three, Vitality.One }, top_brick);
		// A dynamic record turned into another object saves that object's id.
		WorldObjectSaveData record = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.WorldObjects.Find(x => x.DynamicDifficultyData != null);
		// The record is turned into a Brick with resource id 401, which is then read back from its
		// private field.
		record.change_world_object_type(new ResourceID(401), WorldObjectType.Brick, Vitality.Two);
		Assert.Equal(401, HostScene.get(record, "m_resource_id"));
	}
}
