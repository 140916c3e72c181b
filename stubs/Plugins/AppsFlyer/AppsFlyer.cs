// Stands in for the AppsFlyer install-attribution plug-in. Nothing is sent: the start is printed.
using UnityEngine;

public static class AppsFlyer
{
	public static void initialize(string advertiser_id)
	{
		Debug.Log("AppsFlyer: install attribution started for " + advertiser_id);
	}
}
