using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host: builds the main scene, steps the player loop at a fixed rate and reads one command a line
/// (wait S, touch X Y, drag X Y, release, click HANDLER, pip LEVEL, editor LEVEL [play], select, back, pause S, notification NAME,
/// offerwall N, video finished/aborted/none, show, quit).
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
			if (EngineHost.QuitRequested)
			{
				Console.WriteLine("the game quit");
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
			case "click":
				// A word after the handler that is no number is its argument: true/false or an enum member's name (the level editor's),
				// or, for a handler that takes none, the label of the button pressed.
				string[] arguments = parts.Length > 2 && !char.IsDigit(parts[2][0]) ? new string[] { parts[2] } : new string[0];
				Console.WriteLine(click(parts.Length > 1 ? parts[1] : "", arguments.Length > 0 ? 0 : (int)number(parts, 2), arguments) ? "clicked " + parts[1] : "no handler " + line);
				EngineHost.Step(STEP);
				break;
			case "pip": Console.WriteLine(HostScene.click_pip((int)number(parts, 1)) ? "picked level " + parts[1] : "no pip " + line); EngineHost.Step(STEP); break;
			case "editor": Console.WriteLine(HostScene.open_level_editor((int)number(parts, 1), parts.Length > 2 && parts[2] == "play") ? "level editor over level " + parts[1] : "no level " + line); EngineHost.Step(STEP); break;
			case "select": Console.WriteLine(HostScene.select_enemy() ? "selected the enemy under the pointer" : "no enemy under the pointer"); break;
			case "pause": pause(number(parts, 1)); break;
			case "notification": Console.WriteLine(pause(0f, parts.Length > 1 ? parts[1] : "") ? "opened " + parts[1] : "no notification " + line); break;
			// The ad stand-ins' side: points the player earns on the offer wall, and how the next videos go (finished, aborted, none).
			case "offerwall": Tapjoy.TapjoyPlugin.TapPoints += (int)number(parts, 1); break;
			case "video": video(parts.Length > 1 ? parts[1] : "finished"); break;
			case "show": Console.Write(HostScene.describe()); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + line); break;
		}
		return true;
	}

	/// <summary>
	/// Calls a handler by name on the top popup, else on a showing screen or HUD, as a wired NGUI button does;
	/// a handler of the UI's own widgets (such as a store entry's) goes to the index-th showing widget that has it;
	/// the showing toasts (the pre-launch power-ups) and an open level editor come last.
	/// </summary>
	public static bool click(string handler, int index = 0, params string[] arguments)
	{
		List<MonoBehaviour> showing = new List<MonoBehaviour>(HostScene.showing_ui());
		showing.AddRange(UnityEngine.Object.FindObjectsOfType<ToastBase>());
		showing.AddRange(UnityEngine.Object.FindObjectsOfType<LevelEditorCanvas>());
		foreach (MonoBehaviour ui in showing)
		{
			List<MonoBehaviour> targets = targets_of(ui, handler, arguments.Length);
			// A word after a handler that takes none presses the showing button of that label: a wired NGUI button
			// sets UIButton.current to itself.
			UIButton button = null;
			if (targets.Count == 0 && arguments.Length == 1)
			{
				button = Array.Find(ui.GetComponentsInChildren<UIButton>(), x => x.GetComponentInChildren<UILabel>() != null && x.GetComponentInChildren<UILabel>().text == arguments[0]);
				arguments = button != null ? new string[0] : arguments;
				targets = button != null ? targets_of(ui, handler, 0) : targets;
			}
			if (index < targets.Count)
			{
				MethodInfo method = handler_of(targets[index], handler, arguments.Length);
				ParameterInfo[] parameters = method.GetParameters();
				object[] values = new object[arguments.Length];
				for (int i = 0; i < values.Length; i++)
				{
					Type type = parameters[i].ParameterType;
					try
					{
						values[i] = type.IsEnum ? Enum.Parse(type, arguments[i]) : Convert.ChangeType(arguments[i], type, CultureInfo.InvariantCulture);
					}
					catch (Exception e) when (e is ArgumentException || e is FormatException)
					{
						return false;
					}
				}
				UIButton.current = button;
				method.Invoke(targets[index], values);
				UIButton.current = null;
				return true;
			}
		}
		return false;
	}

	static List<MonoBehaviour> targets_of(MonoBehaviour ui, string handler, int num_arguments)
	{
		return new List<MonoBehaviour>(ui.GetComponentsInChildren<MonoBehaviour>()).FindAll(x => handler_of(x, handler, num_arguments) != null);
	}

	static MethodInfo handler_of(MonoBehaviour target, string handler, int num_arguments)
	{
		MethodInfo method = target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
		return method != null && method.GetParameters().Length == num_arguments ? method : null;
	}

	/// <summary>
	/// The application goes to the background for the given seconds and comes back: only real time passes meanwhile.
	/// Given a scheduled notification's name, it stays there until the notification is delivered (its fire time on the
	/// machine's clock) and the player opens the app from it; false when none of that name is scheduled.
	/// </summary>
	public static bool pause(float seconds, string notification = null)
	{
		EngineHost.ApplicationPause(true);
		LocalNotificationsPlugin.ScheduledNotification delivered = LocalNotificationsPlugin.Scheduled.Find(x => x.Name == notification);
		if (delivered != null)
			seconds = Math.Max(0f, (float)(delivered.FireTime - DateTime.Now).TotalSeconds);
		float time_scale = Time.timeScale;
		Time.timeScale = 0f;
		EngineHost.Run(seconds, 1f);
		Time.timeScale = time_scale;
		bool opened = delivered != null && LocalNotificationsPlugin.open(notification);
		EngineHost.ApplicationPause(false);
		EngineHost.Step(STEP);
		return opened;
	}

	/// <summary>How the next videos go: watched to the end, closed early, or none to be had (a cached one still plays).</summary>
	static void video(string outcome)
	{
		SponsorPay.SponsorPayPlugin.OffersAvailable = outcome != "none";
		if (outcome != "none")
			SponsorPay.SponsorPayPlugin.AdsWatchedToEnd = outcome == "finished";
	}

	static float number(string[] parts, int index)
	{
		return parts.Length > index ? float.Parse(parts[index], CultureInfo.InvariantCulture) : 0f;
	}
}
