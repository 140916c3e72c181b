using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Reads the OS version out of SystemInfo.operatingSystem ("Android OS 4.4.2 / API-19", "iPhone OS 8.1").
/// </summary>
public static class SystemInfoHelper
{
	#region Public Methods
	/// <summary>
	/// False when no version is found in the OS text.
	/// </summary>
	public static bool is_os_version_greater_or_equal_to_this_version(string version)
	{
		Match match = Regex.Match(SystemInfo.operatingSystem, @"\d+(\.\d+)*");
		if (!match.Success)
			return false;

		int[] os_parts = parse(match.Value);
		int[] wanted_parts = parse(version);
		for (int i = 0; i < Math.Max(os_parts.Length, wanted_parts.Length); i++)
		{
			int os_part = i < os_parts.Length ? os_parts[i] : 0;
			int wanted_part = i < wanted_parts.Length ? wanted_parts[i] : 0;
			if (os_part != wanted_part)
				return os_part > wanted_part;
		}
		return true;
	}
	#endregion

	#region Private Methods
	static int[] parse(string version)
	{
		string[] parts = version.Split('.');
		int[] numbers = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			int.TryParse(parts[i], out numbers[i]);
		return numbers;
	}
	#endregion
}
