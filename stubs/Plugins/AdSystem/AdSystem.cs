// Stands in for the ad service that Main asks for the ad profile of the store the game was built
// for, once the network is up. No ad server is reached: the request is logged.
using UnityEngine;

public static class AdSystem
{
	public static void request_profile(string platform)
	{
		Debug.Log("AdSystem: requesting the " + platform + " ad profile");
	}
}
