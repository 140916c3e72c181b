using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host: builds the main scene, steps the player loop at a fixed rate and reads one command a line
/// (wait S, touch X Y, drag X Y, release, click HANDLER, pip LEVEL, back, show, quit).
/// </summary>
public static class Program
{
	public const float STEP = 1f / 60f;

	public static void Main(string[] args)
	{
		HostScene.start(args.Length > 0 ? args[0] : null);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!run_command(line.Trim()))
			{
				break;
			}
		}
		EngineHost.Quit();
	}

	public static bool run_command(string line)
	{
		string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#"))
		{
			return true;
		}
		switch (parts[0])
		{
			case "wait": EngineHost.Run(number(parts, 1), STEP); break;
			case "touch": EngineHost.TouchBegin(new Vector2(number(parts, 1), number(parts, 2))); EngineHost.Step(STEP); break;
			case "drag": EngineHost.TouchMove(new Vector2(number(parts, 1), number(parts, 2))); EngineHost.Step(STEP); break;
			case "release": EngineHost.TouchEnd(); EngineHost.Step(STEP); break;
			case "back": EngineHost.KeyPress(KeyCode.Escape); EngineHost.Step(STEP); break;
			case "click": Console.WriteLine(click(parts.Length > 1 ? parts[1] : "") ? "clicked " + parts[1] : "no handler " + line); EngineHost.Step(STEP); break;
			case "pip": Console.WriteLine(HostScene.click_pip((int)number(parts, 1)) ? "picked level " + parts[1] : "no pip " + line); EngineHost.Step(STEP); break;
			case "show": Console.Write(HostScene.describe()); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + line); break;
		}
		return true;
	}

	/// <summary>
	/// Calls a handler by name on the top popup, else on a showing screen or HUD, as a wired NGUI button does.
	/// </summary>
	public static bool click(string handler)
	{
		foreach (UIBase ui in HostScene.showing_ui())
		{
			MethodInfo method = ui.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
			if (method != null && method.GetParameters().Length == 0)
			{
				method.Invoke(ui, null);
				return true;
			}
		}
		return false;
	}

	static float number(string[] parts, int index)
	{
		return parts.Length > index ? float.Parse(parts[index], CultureInfo.InvariantCulture) : 0f;
	}
}
