/*
 * Drives the host scene through the HostSteps helpers and checks the services a player touches:
 * local notifications, analytics events, social login and sharing, the rate prompt, saved
 * settings, the kingdom story popups and session counting. Each test starts from a new save folder
 * through start, which boots HostScene and empties the recorded analytics, so later lookups see
 * only that test's events. Tests that restart call EngineHost.Quit and then start again on the
 * same folder, so the second run reads what the first one saved. Static state on FacebookSdk and
 * on popup flags is reset before or after use, because it outlives a single test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static HostSteps;

/// <summary>
/// Notifications, metrics, social, settings, kingdoms and story, save and resume,
/// played on the host's scene as a player would.
/// </summary>
public class SceneServicesTests
{
	/// <summary>
	/// Clearing RecordedEvents after HostScene.start but before the one-second wait drops events
	/// raised while booting and keeps those raised during the wait.
	/// </summary>
	static void start(string folder)
	{
		HostScene.start(folder);
		AnalyticsPlugin.RecordedEvents.Clear();
		run("wait 1");
	}

	/// <summary>
	/// Collects the text of every UILabel under ui that is active in the hierarchy and not empty,
	/// in GetComponentsInChildren order. Hidden button rows and blank labels are skipped, and the
	/// bootstrap test compares the whole sequence, so the order matters.
	/// </summary>
	static List<string> visible_labels(Component ui)
	{
		List<string> texts = new List<string>();
		foreach (UILabel label in ui.GetComponentsInChildren<UILabel>())
			if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
				texts.Add(label.text);
		return texts;
	}

	/// <summary>
	/// FindLast returns the most recent event with that name, or null when none was recorded. The
	/// tests use it both to read parameters and to assert that an event never happened.
	/// </summary>
	static AnalyticsPlugin.RecordedEvent last_event(string name)
	{
		return AnalyticsPlugin.RecordedEvents.FindLast(x => x.Name == name);
	}

	[Fact]
	public void pausing_schedules_the_notifications_within_the_daily_limits_and_none_once_turned_off_in_settings()
	{
		start(new_save_folder());
		int gems = amount(PlayerResourceType.CurrencyPremium);
		EngineHost.ApplicationPause(true);
		// Pausing is what schedules the notifications. The list is copied because opening
		// notifications below changes LocalNotificationsPlugin.Scheduled.
		List<LocalNotificationsPlugin.ScheduledNotification> scheduled = new List<LocalNotificationsPlugin.ScheduledNotification>(LocalNotificationsPlugin.Scheduled);
		Assert.Equal(new[] { "Notification00", "Notification01", "Notification13", "Notification14", "Notification15" }, scheduled.ConvertAll(x => x.Name).ToArray());
		foreach (LocalNotificationsPlugin.ScheduledNotification notification in scheduled)
		{
			// Every notification must share its calendar day with no more than
			// NOTIFICATIONS_MAX_PER_DAY notifications and fire between 8:00 and 21:59 local time.
			// It must also lie in the future and sit at least NOTIFICATIONS_MIN_HOURS_BETWEEN
			// hours from the others that day. For example, with a two-hour minimum, one at 9:00
			// and one at 10:30 on the same day fail.
			List<LocalNotificationsPlugin.ScheduledNotification> same_day = scheduled.FindAll(x => x.FireTime.Date == notification.FireTime.Date);
			Assert.InRange(same_day.Count, 1, ABVariables.NOTIFICATIONS_MAX_PER_DAY.Value);
			Assert.InRange(notification.FireTime.Hour, 8, 21);
			Assert.True(notification.FireTime > DateTime.Now);
			foreach (LocalNotificationsPlugin.ScheduledNotification other in same_day)
				Assert.True(other == notification || Math.Abs((other.FireTime - notification.FireTime).TotalHours) >= ABVariables.NOTIFICATIONS_MIN_HOURS_BETWEEN.Value);
		}

		// The player opens one without a reward, then the rewarded one: the app comes back, the schedule is cleared and
		// the reward is paid.
		Assert.True(LocalNotificationsPlugin.open("Notification00"));
		Assert.True(LocalNotificationsPlugin.open("Notification01"));
		// The empty schedule and the paid reward are checked only after the resume and a short
		// wait, not right after the notifications are opened.
		EngineHost.ApplicationPause(false);
		run("wait 0.1");
		Assert.Empty(LocalNotificationsPlugin.Scheduled);
		Assert.Equal(gems + 10, amount(PlayerResourceType.CurrencyPremium));

		// Notifications start switched on, so one click in settings turns them off, and the next
		// pause schedules nothing.
		click("on_settings_click");
		click("on_notifications_click");
		Assert.False(Main.NotificationsOn);
		EngineHost.ApplicationPause(true);
		Assert.Empty(LocalNotificationsPlugin.Scheduled);
		EngineHost.ApplicationPause(false);
	}

	[Fact]
	public void level_starts_quits_completions_and_popups_are_handed_to_metrics()
	{
		start(new_save_folder());
		to_map();
		play(1);
		AnalyticsPlugin.RecordedEvent started = last_event("LevelStarted");
		Assert.Equal("Level01", started.Parameters["Level"]);
		Assert.Equal("Progression", started.Parameters["PrimaryType"]);
		// ProgressionIndex is reported as 0 when level 1 starts and as 1 in LevelCompleted after
		// it is won.
		Assert.Equal("0", started.Parameters["ProgressionIndex"]);
		Assert.Contains(AnalyticsPlugin.RecordedEvents, x => x.Name == "ShowUI" && x.Parameters["Name"] == "PopupLevelReady");
		Assert.Contains(AnalyticsPlugin.RecordedEvents, x => x.Name == "DismissUI" && x.Parameters["Name"] == "PopupLevelReady");

		// Going back from the level offers a quit. Quitting records LevelQuit and no
		// LevelCompleted.
		run("back");
		click("on_quit_click");
		Assert.Equal("Level01", last_event("LevelQuit").Parameters["Level"]);
		Assert.Null(last_event("LevelCompleted"));

		run("wait 1");
		play(1);
		launch();
		// Fourteen seconds after the launch, the level has ended in the complete popup. Continuing
		// records LevelCompleted with no balls lost.
		run("wait 14");
		Assert.NotNull(showing<PopupLevelComplete>());
		click("on_continue_click");
		AnalyticsPlugin.RecordedEvent completed = last_event("LevelCompleted");
		Assert.Equal("Level01", completed.Parameters["Level"]);
		Assert.Equal("1", completed.Parameters["ProgressionIndex"]);
		Assert.Equal("0", completed.Parameters["BallsLost"]);
	}

	[Fact]
	public void connecting_grants_the_reward_once_and_a_share_and_an_invite_go_out()
	{
		// Login state and the friend list on FacebookSdk are static, so they are cleared before
		// the test and again in finally to keep other tests independent.
		FacebookSdk.logout();
		FacebookSdk.Friends.Clear();
		FacebookSdk.Friends["1"] = "Ann";
		FacebookSdk.Friends["2"] = "Bob";
		try
		{
			start(new_save_folder());
			int gems = amount(PlayerResourceType.CurrencyPremium);
			// Connecting from the settings closes them for the invite.
			click("on_settings_click");
			click("on_login_click");
			run("wait 3");
			Assert.Null(showing<PopupSettings>());
			SocialManager social = MonoBehaviourSingleton<SocialManager>.Instance;
			Assert.True(MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn);
			Assert.True(social.HasCollectedFacebookLoginReward);
			Assert.Equal(gems + 50, amount(PlayerResourceType.CurrencyPremium));
			// Both friends added above are counted, which gives HighestAppUserFriendCount 2.
			Assert.Equal(2, social.HighestAppUserFriendCount);
			Assert.NotNull(showing<PopupFacebookInvite>());

			// Logging out and in again must not pay the 50 a second time, because
			// HasCollectedFacebookLoginReward stays set.
			run("back");
			click("on_logout_click");
			click("on_login_click", 1);
			run("wait 3");
			Assert.Equal(gems + 50, amount(PlayerResourceType.CurrencyPremium));

			// The share popup picks up PendingOptions within the short wait. Confirming posts,
			// leaves the world running and records Share with the FeedPostType name.
			PopupFacebookShare.PendingOptions = new PopupFacebookShare.Options { PictureName = "level01.png", PostName = "Level 1 done!", Description = "Three bricks down.", Type = FeedPostType.LevelComplete };
			run("wait 0.2");
			click("on_confirm_click");
			Assert.False(Main.IsWorldPaused);
			Assert.Equal("LevelComplete", last_event("Share").Parameters["Name"]);

			// InvitesSent reports how many friends the request went to, which is both of them
			// here.
			social.send_app_request();
			run("wait 0.1");
			Assert.Equal("2", last_event("InvitesSent").Parameters["Amount"]);
		}
		finally
		{
			FacebookSdk.logout();
			FacebookSdk.Friends.Clear();
		}
	}

	[Fact]
	public void a_share_missing_a_text_is_not_posted_and_a_failed_one_still_resumes_the_world()
	{
		FacebookSdk.logout();
		start(new_save_folder());
		SocialManager social = MonoBehaviourSingleton<SocialManager>.Instance;
		Assert.False(Main.IsWorldPaused);
		// With the description empty, nothing is posted and the world is never paused.
		social.post_to_feed("level01.png", "Level 1 done!", "", FeedPostType.LevelComplete);
		Assert.False(Main.IsWorldPaused);
		Assert.Null(last_event("Share"));

		// With every text present, the world pauses for the post. Logged out, the post fails, and
		// the world resumes within a tenth of a second anyway.
		social.post_to_feed("level01.png", "Level 1 done!", "Three bricks down.", FeedPostType.LevelComplete);
		Assert.True(Main.IsWorldPaused);
		run("wait 0.1");
		Assert.False(Main.IsWorldPaused);
	}

	[Fact]
	public void the_rate_us_prompt_opens_the_store_page_once_per_progression_point()
	{
		start(new_save_folder());
		to_map();
		// On a fresh save, check_status leaves the prompt not pending.
		PopupRateUs.check_status();
		Assert.False(PopupRateUs.Pending);

		// Forcing Pending shows the prompt. Rating opens MarketURL as the only URL and records
		// RateGame.
		PopupRateUs.Pending = true;
		Assert.True(PopupRateUs.show_if_pending());
		click("on_rate_us_click");
		Assert.Null(showing<PopupRateUs>());
		Assert.Equal(new List<string> { MonoBehaviourSingleton<SocialManager>.Instance.MarketURL }, EngineHost.OpenedUrls);
		Assert.NotNull(last_event("RateGame"));

		// Once rated, a second pending request shows nothing. Pending is reset afterwards so the
		// static flag does not carry into other tests.
		PopupRateUs.Pending = true;
		Assert.False(PopupRateUs.show_if_pending());
		PopupRateUs.Pending = false;
	}

	[Fact]
	public void settings_toggles_are_saved_the_version_is_shown_and_the_links_open()
	{
		string folder = new_save_folder();
		start(folder);
		click("on_settings_click");
		Assert.Contains("Version 1.0", labels(showing<PopupSettings>()));
		// Each handler is clicked in turn. The first two turn notifications and vibration off, and
		// the other four open their links in click order.
		foreach (string handler in new[] { "on_notifications_click", "on_vibration_click", "on_privacy_click", "on_terms_of_service_click", "on_tips_hints_click", "on_feedback_click" })
			click(handler);
		Assert.Equal(new List<string> { "https://example.com/privacy", "https://example.com/terms", "https://example.com/tips", "mailto:support@example.com" }, EngineHost.OpenedUrls);
		run("back");
		click("on_music_click");
		click("on_sfx_click");

		// Quitting and starting on the same folder reloads the save, so each toggle must read as
		// off or muted.
		EngineHost.Quit();
		start(folder);
		SoundManager sound = MonoBehaviourSingleton<SoundManager>.Instance;
		Assert.False(Main.NotificationsOn);
		Assert.False(Main.VibrationOn);
		Assert.True(sound.MuteMusic);
		Assert.True(sound.MuteSFX);
	}

	[Fact]
	public void the_first_kingdom_shows_its_story_panel_by_panel_once_and_the_bootstrap_popup_lists_kingdoms_then_level_types()
	{
		string folder = new_save_folder();
		start(folder);
		// Playing on a fresh save shows the first kingdom's story. m_displays is read through
		// HostScene.get, each next click moves the active panel on, and the second click closes
		// the popup.
		run("click on_play_click", "wait 3");
		PopupStoryProgression story = showing<PopupStoryProgression>();
		GameObject[] panels = (GameObject[])HostScene.get(story, "m_displays");
		Assert.True(panels[0].activeSelf && !panels[1].activeSelf);
		click("on_next_click");
		Assert.True(!panels[0].activeSelf && panels[1].activeSelf);
		click("on_next_click");
		Assert.Null(showing<PopupStoryProgression>());

		// After a restart on the same folder no story shows, so having seen it is stored in the
		// save.
		EngineHost.Quit();
		start(folder);
		run("click on_play_click", "wait 3");
		Assert.Null(showing<PopupStoryProgression>());
		clear_popups();

		// Play on the level editor's scene: the bootstrap popup picks the level's kingdom, then its level type, and the
		// edited level plays with its own world objects as that type in that kingdom.
		run("editor 4 play", "wait 1");
		PopupBootstrap bootstrap = showing<PopupBootstrap>();
		// The bootstrap popup first shows a header and one button per kingdom. After Desert is
		// chosen, it shows a header and one button per level type.
		Assert.Equal(new List<string> { "Kingdom Type", "Forest", "Mushroom", "Desert", "Tundra" }, visible_labels(bootstrap));
		run("click on_button_click Desert");
		Assert.Equal(new List<string> { "Level Type", "DestroyAll", "DestroyBoss", "DestroyMinions", "DestroyTargets", "RescueTargets" }, visible_labels(bootstrap));
		run("click on_button_click DestroyBoss", "wait 0.5");
		Assert.Null(showing<PopupBootstrap>());
		Assert.Contains("Defeat the boss of the Desert!", labels(showing<PopupLevelObjective>()));
		// describe reports the edited level as level -1 of type DestroyBoss with five boss pips
		// lit, and three seconds after the launch one pip has gone out.
		Assert.Contains("level -1 (DestroyBoss): objectives 0%", HostScene.describe());
		Assert.Contains("boss pips lit 5", HostScene.describe());
		clear_popups();
		Assert.Equal(BallState.PendingLaunch, MonoBehaviourSingleton<BallManager>.Instance.BallState);
		launch();
		run("wait 3");
		Assert.Contains("boss pips lit 4", HostScene.describe());
	}

	[Fact]
	public void the_next_kingdom_s_story_follows_the_win_that_enters_it_and_the_ending_shows_once()
	{
		string folder = new_save_folder();
		// The save file holds one tab-separated key and value per line. With MaxLevelCompleted at
		// 29, level 29 is played, the win moves CurrentProgressionIndex to 30 and the story opens
		// at panel index 2.
		File.WriteAllText(Path.Combine(folder, "GameState.sav"), "LevelManager::MaxLevelCompleted\t29\n");
		start(folder);
		to_map();
		play(29);
		launch();
		run("wait 16", "click on_continue_click", "wait 3");
		Assert.Equal(30, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		Assert.True(((GameObject[])HostScene.get(showing<PopupStoryProgression>(), "m_displays"))[2].activeSelf);

		// Every level done: the ending shows over the closing map, and not again when the map is back.
		folder = new_save_folder();
		// With MaxLevelCompleted at 100, play shows panel index 5. After next, back and play, the
		// map shows with no story.
		File.WriteAllText(Path.Combine(folder, "GameState.sav"), "LevelManager::MaxLevelCompleted\t100\n");
		start(folder);
		run("click on_play_click", "wait 3");
		Assert.True(((GameObject[])HostScene.get(showing<PopupStoryProgression>(), "m_displays"))[5].activeSelf);
		run("click on_next_click", "back", "wait 0.5", "click on_play_click", "wait 3");
		Assert.NotNull(showing<ScreenMap>());
		Assert.Null(showing<PopupStoryProgression>());
	}

	[Fact]
	public void resources_and_progress_survive_a_restart_and_only_a_long_pause_counts_a_new_session()
	{
		string folder = new_save_folder();
		start(folder);
		// Logging in first grants the reward whose flag must survive the restart.
		click("on_login_click", 1);
		run("wait 3", "back");
		to_map();
		int gems = amount(PlayerResourceType.CurrencyPremium);
		Assert.Equal(1, Main.Session);

		// A 60-second pause keeps session 1. A pause one second longer than NEW_SESSION_SECONDS
		// counts session 2, and the restart below counts 3.
		run("pause 60");
		Assert.Equal(1, Main.Session);
		run("pause " + (SessionManager.NEW_SESSION_SECONDS + 1f));
		Assert.Equal(2, Main.Session);

		EngineHost.Quit();
		// Logging out before the restart shows that the reward flag and the balance come from the
		// save, not from a live login.
		FacebookSdk.logout();
		start(folder);
		Assert.Equal(3, Main.Session);
		Assert.Equal(gems, amount(PlayerResourceType.CurrencyPremium));
		Assert.True(MonoBehaviourSingleton<SocialManager>.Instance.HasCollectedFacebookLoginReward);
		run("click on_play_click", "wait 3");
		Assert.Null(showing<PopupStoryProgression>());
	}
}
