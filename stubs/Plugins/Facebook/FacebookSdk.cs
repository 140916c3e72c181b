// Stands in for the Facebook SDK under GCFacebookManager. No network: a local account that logs in
// at once, has the friends listed in Friends (none unless the stand-in's caller adds some), and
// prints the feed posts and app requests it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookSdk
{
	static int s_requests;

	public static bool IsLoggedIn { get; private set; }

	/// <summary>The local account's friends who play, by id, with their names.</summary>
	public static Dictionary<string, string> Friends { get; private set; } = new Dictionary<string, string>();

	public static void init(Action on_complete)
	{
		PluginCallbacks.post(on_complete);
	}

	/// <summary>Answers with an error text, or null when logged in.</summary>
	public static void login(string scope, Action<string> on_result)
	{
		PluginCallbacks.post(() =>
		{
			IsLoggedIn = true;
			on_result(null);
		});
	}

	public static void logout()
	{
		IsLoggedIn = false;
	}

	public static void request_friends(Action<Dictionary<string, string>> on_result)
	{
		Dictionary<string, string> friends = new Dictionary<string, string>(Friends);
		PluginCallbacks.post(() => on_result(friends));
	}

	/// <summary>Answers with an error text, or null when posted.</summary>
	public static void feed(Dictionary<string, string> entries, Action<string> on_result)
	{
		string error = IsLoggedIn ? null : "Not logged in";
		if (error == null)
		{
			Debug.Log("Facebook: posted \"" + entries["name"] + "\"");
		}
		PluginCallbacks.post(() => on_result(error));
	}

	/// <summary>Sends to the given ids, or else to every friend; answers with the ids and the request id.</summary>
	public static void app_request(string message, string title, string[] to, Action<List<string>, string> on_result)
	{
		List<string> recipients = new List<string>(to != null ? to : new List<string>(Friends.Keys).ToArray());
		string request_id = "request-" + (++s_requests);
		Debug.Log("Facebook: \"" + title + "\" sent to " + recipients.Count + " friends");
		PluginCallbacks.post(() => on_result(recipients, request_id));
	}
}
