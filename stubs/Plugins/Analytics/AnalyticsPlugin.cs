// Stands in for the analytics provider behind Metrics. Nothing is sent: events are kept in memory
// (RecordedEvents) and printed.
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsPlugin
{
	public class RecordedEvent
	{
		public string Name;
		public Dictionary<string, string> Parameters;
	}

	public static string UserID { get; private set; }
	public static List<RecordedEvent> RecordedEvents { get; private set; } = new List<RecordedEvent>();

	public static void start_session(string user_id)
	{
		UserID = user_id;
	}

	public static void log_event(string name, Dictionary<string, string> parameters)
	{
		RecordedEvents.Add(new RecordedEvent { Name = name, Parameters = new Dictionary<string, string>(parameters) });
		Debug.Log("Analytics: " + name + " (" + parameters.Count + " values)");
	}
}
