// Stands in for the native device plug-in behind DeviceUtilities that reads the advertising id.
// No device here: the id is a random one made once per process, answered on the next frame as the
// native callback would be.
using System;

public static class DeviceIdentifierPlugin
{
	static string s_advertiser_id;

	public static void request_advertiser_id(Action<string> on_obtained)
	{
		if (s_advertiser_id == null)
		{
			s_advertiser_id = Guid.NewGuid().ToString();
		}
		string id = s_advertiser_id;
		PluginCallbacks.post(() => on_obtained(id));
	}
}
