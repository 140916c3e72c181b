using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Steps the scene tests share: host commands typed as a player would, and what shows.
/// </summary>
public static class HostSteps
{
	public static string new_save_folder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	public static void run(params string[] commands)
	{
		foreach (string command in commands)
			Assert.True(Program.run_command(command), command);
	}

	public static void click(string handler, int index = 0)
	{
		Assert.True(Program.click(handler, index), handler);
		run("wait 0.3");
	}

	public static T showing<T>() where T : UIBase
	{
		return (T)HostScene.showing_ui().Find(x => x is T);
	}

	public static List<string> labels(Component ui)
	{
		return new List<UILabel>(ui.GetComponentsInChildren<UILabel>()).ConvertAll(x => x.text);
	}

	/// <summary>Whether the target's handler is on the type's static event.</summary>
	public static bool listens(Type type, string name, object target)
	{
		Delegate handlers = (Delegate)type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
		return handlers != null && Array.Exists(handlers.GetInvocationList(), x => x.Target == target);
	}

	public static int amount(PlayerResourceType type)
	{
		return MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(type);
	}

	/// <summary>The story panels, tutorials and offers that stand in the way, passed as a player would.</summary>
	public static void clear_popups()
	{
		for (int i = 0; i < 10 && HostScene.showing_ui().Exists(x => x is PopupBase || x is TutorialBase); i++)
			run(showing<TutorialBase>() != null ? "click on_dismiss_click" : showing<PopupStoryProgression>() != null ? "click on_next_click" : "back", "wait 0.3");
	}

	/// <summary>From the login screen to the map, past what shows over it.</summary>
	public static void to_map()
	{
		run("click on_play_click", "wait 3");
		clear_popups();
	}

	/// <summary>Boots on the save folder, a fresh one if none is given, and goes to the map.</summary>
	public static void start_on_map(string folder = null)
	{
		HostScene.start(folder ?? new_save_folder());
		to_map();
	}

	/// <summary>Picks the level on the map and plays it, past what shows over it: the ball waits on the paddle.</summary>
	public static void play(int level)
	{
		run("pip " + level, "click on_play_click", "wait 0.5");
		clear_popups();
		Assert.NotNull(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel);
	}

	/// <summary>A touch above the paddle and release: the ball goes straight up.</summary>
	public static void launch()
	{
		run("touch 320 800", "wait 0.1", "release");
	}

	/// <summary>Level 1's bricks stand straight above the paddle: a straight launch wins it; back on the map after.</summary>
	public static void win_level_1()
	{
		play(1);
		launch();
		run("wait 16", "click on_continue_click", "wait 3");
		Assert.Equal(1, MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
	}
}
