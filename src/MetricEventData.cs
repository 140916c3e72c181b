using System.Collections.Generic;

/// <summary>
/// One analytics event: its name, its types (primary, secondary, tertiary), a value and its key/value
/// payload. Value int.MaxValue means the event carries none.
/// </summary>
public class MetricEventData
{
	#region Constants
	public const int NO_VALUE = int.MaxValue;
	#endregion

	#region Properties
	public string EventName { get; private set; }
	public string PrimaryType { get; private set; }
	public string SecondaryType { get; private set; }
	public string TertiaryType { get; private set; }
	public int Value { get; private set; }
	public Dictionary<string, string> AdditionalData { get; private set; }
	#endregion

	#region Constructors
	public MetricEventData(string event_name, string primary_type) : this(event_name, primary_type, null, null)
	{
	}
	public MetricEventData(string event_name, string primary_type, Dictionary<string, string> additional_data) : this(event_name, primary_type, null, additional_data)
	{
	}
	public MetricEventData(string event_name, string primary_type, string secondary_type, Dictionary<string, string> additional_data)
	{
		EventName = event_name;
		PrimaryType = primary_type;
		SecondaryType = secondary_type;
		Value = NO_VALUE;
		AdditionalData = additional_data ?? new Dictionary<string, string>();
	}
	#endregion
}
