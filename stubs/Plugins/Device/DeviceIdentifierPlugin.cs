// Stands in for the native device plug-in behind DeviceUtilities that reads the advertising id.
// No device here: the id is a random one made once and kept in Application.persistentDataPath, as a
// device keeps its own; it is answered on the next frame as the native callback would be.
using System;
using System.IO;
using UnityEngine;

public static class DeviceIdentifierPlugin
{
	public static void request_advertiser_id(Action<string> on_obtained)
	{
		string path = Path.Combine(Application.persistentDataPath, "advertising-id");
		if (!File.Exists(path))
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(path, Guid.NewGuid().ToString());
		}
		string id = File.ReadAllText(path);
		PluginCallbacks.post(() => on_obtained(id));
	}
}
