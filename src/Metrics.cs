using System.Collections.Generic;

/// <summary>
/// Generic analytics: hands events to the analytics provider with the global values attached.
/// Events tracked before initialize wait in a queue.
/// </summary>
public static class Metrics
{
	#region Constants
	const string KEY_PRIMARY_TYPE = "PrimaryType";
	const string KEY_SECONDARY_TYPE = "SecondaryType";
	#endregion

	#region Attributes
	static Dictionary<string, string> s_global_event_data = new Dictionary<string, string>();
	static Queue<MetricEventData> s_pending_events = new Queue<MetricEventData>();
	static bool s_initialized = false;
	static bool s_enabled = false;
	#endregion

	#region Public Methods
	/// <summary>
	/// Starts the provider's session for the advertiser id; with enabled false events are dropped.
	/// </summary>
	public static void initialize(string advertiser_id, bool enabled)
	{
		s_enabled = enabled;
		if (enabled)
			AnalyticsPlugin.start_session(advertiser_id);
		s_initialized = true;

		while (s_pending_events.Count > 0)
			send(s_pending_events.Dequeue());
	}
	/// <summary>
	/// Attached to every event sent from now on.
	/// </summary>
	public static void add_global_event_data(string key, string value)
	{
		s_global_event_data[key] = value;
	}
	/// <summary>
	/// The global values are taken as they are now, even for an event that waits.
	/// </summary>
	public static void track_event(MetricEventData data)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>(s_global_event_data);
		foreach (KeyValuePair<string, string> entry in data.AdditionalData)
			parameters[entry.Key] = entry.Value;
		data = new MetricEventData(data.EventName, data.PrimaryType, data.SecondaryType, parameters);

		if (!s_initialized)
		{
			s_pending_events.Enqueue(data);
			return;
		}
		send(data);
	}
	#endregion

	#region Private Methods
	static void send(MetricEventData data)
	{
		if (!s_enabled)
			return;

		Dictionary<string, string> parameters = data.AdditionalData;
		if (data.PrimaryType != null)
			parameters[KEY_PRIMARY_TYPE] = data.PrimaryType;
		if (data.SecondaryType != null)
			parameters[KEY_SECONDARY_TYPE] = data.SecondaryType;

		AnalyticsPlugin.log_event(data.EventName, parameters);
	}
	#endregion
}
