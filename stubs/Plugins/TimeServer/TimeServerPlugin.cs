// Stands in for the network time server NetworkStateManager asks for the trusted date. No network:
// its clock is the machine's when the host started plus the time the host has let pass since
// (Time.realtimeSinceStartup, which wait and pause advance).
using System;
using UnityEngine;

public static class TimeServerPlugin
{
	static DateTime s_started;
	static float s_last_real_time = float.MaxValue;

	public static DateTime Now
	{
		get
		{
			// Real time back below its last reading means the host started over.
			if (Time.realtimeSinceStartup < s_last_real_time)
			{
				s_started = DateTime.Now.AddSeconds(-Time.realtimeSinceStartup);
			}
			s_last_real_time = Time.realtimeSinceStartup;
			return s_started.AddSeconds(Time.realtimeSinceStartup);
		}
	}
}
