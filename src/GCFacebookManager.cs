/*
 * Drives the Facebook SDK and reports each outcome through static events, so listeners need no
 * instance. setup starts the SDK; once it is ready with a session already open, or after a login
 * with no error, the friend list is requested and Friends is rebuilt before
 * on_friends_loaded_event fires. logout clears Friends at once and raises its event right away.
 * Feed posts and app requests hand their callbacks' results straight to their events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps the Facebook SDK: login and logout, the friends who play, feed posts and app requests,
/// each result raised as a static event.
/// </summary>
public class GCFacebookManager : MonoBehaviourSingleton<GCFacebookManager>
{
	#region Constants
	/// <summary>
	/// Permissions asked for at login, as one comma-separated string.
	/// </summary>
	const string SCOPE = "email,user_likes,publish_actions";
	#endregion

	#region Events
	public static event Action on_initialize_complete_event;
	public static event Action on_login_complete_event;
	public static event Action<string> on_login_failed_event;
	public static event Action on_logout_complete_event;
	public static event Action on_friends_loaded_event;
	public static event Action on_feed_post_successful_event;
	public static event Action<string> on_feed_post_failed_event;
	public static event Action<List<string>, string> on_app_request_completed_event;
	#endregion

	#region Properties
	public bool IsLoggedIn
	{
		get { return FacebookSdk.IsLoggedIn; }
	}
	/// <summary>
	/// Null until a friend list has arrived, and null again after logout.
	/// </summary>
	public Dictionary<string, GCFacebookFriend> Friends { get; private set; }
	#endregion

	#region Public Methods
	public void setup()
	{
		FacebookSdk.init(on_initialize_complete_listener);
	}

	public void login()
	{
		FacebookSdk.login(SCOPE, on_login_listener);
	}

	public void logout()
	{
		FacebookSdk.logout();
		Friends = null;
		if (on_logout_complete_event != null)
		{
			on_logout_complete_event();
		}
	}

	/// <summary>
	/// Entries: link, picture, name, caption and description.
	/// </summary>
	public void post_to_feed(Dictionary<string, string> entries)
	{
		FacebookSdk.feed(entries, on_feed_post_listener);
	}

	/// <summary>
	/// With no recipients the request goes to the friends the player picks.
	/// </summary>
	public void send_app_request(string message, string title, string[] to)
	{
		FacebookSdk.app_request(message, title, to, on_app_request_listener);
	}
	#endregion

	#region Event Listeners
	/// <summary>
	/// A session already open skips login and goes straight to loading friends.
	/// </summary>
	private void on_initialize_complete_listener()
	{
		if (on_initialize_complete_event != null)
		{
			on_initialize_complete_event();
		}
		if (IsLoggedIn)
		{
			FacebookSdk.request_friends(on_friends_listener);
		}
	}

	/// <summary>
	/// A null error is success; any error stops here, and friends are not requested.
	/// </summary>
	private void on_login_listener(string error)
	{
		if (error != null)
		{
			if (on_login_failed_event != null)
			{
				on_login_failed_event(error);
			}
			return;
		}

		if (on_login_complete_event != null)
		{
			on_login_complete_event();
		}
		FacebookSdk.request_friends(on_friends_listener);
	}

	/// <summary>
	/// Replaces the whole dictionary rather than merging, so friends dropped since the last load
	/// disappear; each key gets a fresh GCFacebookFriend.
	/// </summary>
	private void on_friends_listener(Dictionary<string, string> friends)
	{
		Friends = new Dictionary<string, GCFacebookFriend>();
		foreach (KeyValuePair<string, string> friend in friends)
		{
			Friends[friend.Key] = new GCFacebookFriend();
		}
		if (on_friends_loaded_event != null)
		{
			on_friends_loaded_event();
		}
	}

	/// <summary>
	/// Same null-means-success rule as login.
	/// </summary>
	private void on_feed_post_listener(string error)
	{
		if (error == null)
		{
			if (on_feed_post_successful_event != null)
			{
				on_feed_post_successful_event();
			}
		}
		else if (on_feed_post_failed_event != null)
		{
			on_feed_post_failed_event(error);
		}
	}

	private void on_app_request_listener(List<string> friend_ids, string request_id)
	{
		if (on_app_request_completed_event != null)
		{
			on_app_request_completed_event(friend_ids, request_id);
		}
	}
	#endregion

	#region Unity Methods
	private void Awake()
	{
		Instance = this;
	}
	#endregion
}
