using UnityEngine;

/// <summary>
/// Asks for the ad profile of the store the game was built for, once the network is up. No ad
/// server is reached here: the request is logged.
/// </summary>
public static class AdSystem
{
	public static void request_profile(string platform)
	{
		Debug.Log("AdSystem: requesting the " + platform + " ad profile");
	}
}
