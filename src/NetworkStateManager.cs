using System;
using UnityEngine;

/// <summary>
/// Connectivity from Application.internetReachability, with an event when it changes, and the
/// trusted date, answered from the time server after a round trip. A hidden object polls.
/// </summary>
public static class NetworkStateManager
{
	#region Constants
	const float ROUND_TRIP_SECONDS = 0.1f;
	#endregion

	#region Attributes
	static Action<bool> s_on_connected;
	static bool s_date_query_pending;
	static float s_date_query_time;
	static Poller s_poller;
	#endregion

	#region Events
	public static event Action<bool> OnConnectedEvent { add { ensure_poller(); s_on_connected += value; } remove { s_on_connected -= value; } }
	public static event Action<DateTime> on_date_set_event;
	#endregion

	#region Properties
	public static bool isConnected { get { return Application.internetReachability != NetworkReachability.NotReachable; } }
	#endregion

	#region Public Methods
	public static void query_network_date()
	{
		ensure_poller();
		s_date_query_pending = true;
		s_date_query_time = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// Drops a date query still waiting for its answer.
	/// </summary>
	public static void stop()
	{
		s_date_query_pending = false;
	}
	#endregion

	#region Private Methods
	static void ensure_poller()
	{
		if (s_poller == null)
			s_poller = new GameObject("NetworkStateManager").AddComponent<Poller>();
	}
	#endregion

	class Poller : MonoBehaviour
	{
		bool m_was_connected;

		void Awake()
		{
			m_was_connected = isConnected;
		}
		void Update()
		{
			bool connected = isConnected;
			if (connected != m_was_connected)
			{
				m_was_connected = connected;
				if (s_on_connected != null)
					s_on_connected(connected);
			}

			if (s_date_query_pending && connected && Time.realtimeSinceStartup - s_date_query_time >= ROUND_TRIP_SECONDS)
			{
				s_date_query_pending = false;
				if (on_date_set_event != null)
					on_date_set_event(TimeServerPlugin.Now);
			}
		}
	}
}
