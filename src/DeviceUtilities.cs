using System;

/// <summary>
/// Obtains the device's advertising id from the device plug-in. A handler subscribing after the id
/// arrived is called at once.
/// </summary>
public static class DeviceUtilities
{
	#region Attributes
	static Action<string> s_on_advertiser_id_obtained;
	static string s_advertiser_id;
	#endregion

	#region Events
	public static event Action<string> OnAdvertiserIDObtained
	{
		add
		{
			s_on_advertiser_id_obtained += value;
			if (s_advertiser_id != null)
				value(s_advertiser_id);
			else
				DeviceIdentifierPlugin.request_advertiser_id(on_advertiser_id_obtained_listener);
		}
		remove
		{
			s_on_advertiser_id_obtained -= value;
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Only the first answer is passed on; later ones repeat it.
	/// </summary>
	static void on_advertiser_id_obtained_listener(string id)
	{
		if (s_advertiser_id != null || string.IsNullOrEmpty(id))
			return;

		s_advertiser_id = id;
		if (s_on_advertiser_id_obtained != null)
			s_on_advertiser_id_obtained(id);
	}
	#endregion
}
