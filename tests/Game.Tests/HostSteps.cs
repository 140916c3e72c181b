using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Steps the job tests share: host commands typed as a player would, and what shows.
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

	public static T showing<T>() where T : UIBase
	{
		return (T)HostScene.showing_ui().Find(x => x is T);
	}

	public static List<string> labels(Component ui)
	{
		return new List<UILabel>(ui.GetComponentsInChildren<UILabel>()).ConvertAll(x => x.text);
	}

	public static int amount(PlayerResourceType type)
	{
		return MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(type);
	}
}
