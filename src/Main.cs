/*
 * Boots the game and holds app-wide session state. Awake registers the singleton. Start increments
 * the session count, asks the network for the date, sets up and loads the global managers,
 * subscribes to game and app events, and shows the UI. Most of those events call save, which
 * writes every manager plus login, logout and play-time values. The network date arrives in
 * on_date_set_listener, which records it with the Time.time it came in, and LastConfirmedDate
 * extrapolates from that pair. Pausing uses a static list of requesters: the first add fires the
 * pause event and the last removal fires the unpause event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class Main : MonoBehaviourSingleton<Main>
{
	#region Constants
	public const float LOAD_DELAY = 0.1f;
	#endregion
	
	#region SaveData
	const string APP_VERSION_SAVE_KEY = "Main::Version";
	const string LAST_CHECK_IN_DATE_SAVE_KEY = "Main::LastCheckInDate";
	const string LOGIN_SAVE_KEY = "Main::LogInTime";
	const string LOGOUT_SAVE_KEY = "Main::LogOffTime";
	const string SESSION_SAVE_KEY = "Main::Session";
	const string PLAY_TIME_SECONDS_SAVE_KEY = "Main::PlayTimeSeconds";
	const string NOTIFICATIONS_SAVE_KEY = "Main::Notifications";
	const string VIBRATION_SAVE_KEY = "Main::Vibration";
	#endregion
	
	#region Events
	public static event Action on_login_event = null;
	public static event Action on_date_changed_event = null;
	public static event Action on_world_pause_event = null;
	public static event Action on_world_unpause_event = null;
	#endregion
	
	#region Editor Serialized Fields
	[SerializeField]
	Transform m_recycling_bin;
	#endregion
	
	#region Attributes
	/// <summary>
	/// Network date at login, or the saved logout date until a network date arrives.
	/// </summary>
	DateTime m_login_date = new DateTime();
	/// <summary>
	/// Time.time at which m_login_date was set; LastConfirmedDate advances the date from here.
	/// </summary>
	float m_time_date_aqcuired;
	bool m_network_required_plugins_setup;
	/// <summary>
	/// Each requester appears at most once; the world counts as paused while the list is non-empty.
	/// </summary>
	static List<MonoBehaviour> s_pause_requests = new List<MonoBehaviour>();
	static float s_time_playtime_queried = 0f;
	static float s_play_time_seconds = 0f;
	#endregion
	
	#region Properties
	public static Camera Camera { get; private set; }
	public static TimeSpan TimeSinceLastLogin { get; private set; }
	public static bool IsLoginDateSet { get; private set; }
	public static bool IsSavingEnabled { get; set; }
	public static bool IsQuitting { get; set; }
	public static float SaveSystemDataAppVersion { get { return SaveSystem.get_float(APP_VERSION_SAVE_KEY, 0f); } private set { SaveSystem.set_float(APP_VERSION_SAVE_KEY, value); } }
	public static int Session { get { return SaveSystem.get_int(SESSION_SAVE_KEY); } private set { SaveSystem.set_int(SESSION_SAVE_KEY, value); } }
	public static bool IsFirstSession { get { return Session == 1; } }
	public static float PlayTimeSeconds
	{
		get
		{
			// Play time accumulates lazily, so each read adds the time since the previous read.
			// Example: total 100 s, last queried at Time.time 20, now 50 returns 130, and 50
			// becomes the new baseline.
			s_play_time_seconds += Time.time - s_time_playtime_queried;
			s_time_playtime_queried = Time.time;
			return s_play_time_seconds;
		}
		private set
		{
			// Resetting the baseline keeps time elapsed before the set from being counted.
			s_play_time_seconds = value;
			s_time_playtime_queried = Time.time;
		}
	}
	public static bool NotificationsOn
	{
		get
		{
			return SaveSystem.get_bool(NOTIFICATIONS_SAVE_KEY, true);
		}
		set
		{
			SaveSystem.set_bool(NOTIFICATIONS_SAVE_KEY, value);
			// The preference is stored first; a failure pushing it to NotificationsManager is
			// swallowed, so the saved value still stands.
			try
			{
				NotificationsManager.Instance.NotificationsEnabled = value;
			}
			catch (Exception) { }
		}
	}
	public static bool VibrationOn
	{
		get
		{
			return SaveSystem.get_bool(VIBRATION_SAVE_KEY, true);
		}
		set
		{
			SaveSystem.set_bool(VIBRATION_SAVE_KEY, value);
		}
	}
	
	/// <summary>
	/// Adds whole seconds, floored, since the date was acquired. Example: login 12:00:00 acquired
	/// at Time.time 10.0, read at 75.9, gives 65 s, so 12:01:05.
	/// </summary>
	public static DateTime LastConfirmedDate { get { return MonoBehaviourSingleton<Main>.Instance.m_login_date.Add(new TimeSpan(0, 0, Mathf.FloorToInt(Time.time - MonoBehaviourSingleton<Main>.Instance.m_time_date_aqcuired))); } }
	/// <summary>
	/// Prunes destroyed or inactive requesters before counting, so reading this can fire the
	/// unpause event.
	/// </summary>
	public static bool IsWorldPaused { get { validate_disable_input_requests(); return s_pause_requests.Count > 0; } }
	public Transform RecyclingBin { get { return m_recycling_bin; } }
	#endregion

	#region Public Interface
	public static void pause_world(MonoBehaviour requester)
	{
		// Null and duplicate requests are ignored, so one unpause call from a requester releases
		// it.
		if (requester == null || s_pause_requests.Contains(requester))
			return;

		System.GC.Collect();
		s_pause_requests.Add(requester);
		// Fires only on the change from no requesters to one.
		if (s_pause_requests.Count == 1 && on_world_pause_event != null)
			on_world_pause_event();
	}
	public static void unpause_world(MonoBehaviour requester)
	{
		if (requester == null || !s_pause_requests.Contains(requester))
			return;

		System.GC.Collect();
		s_pause_requests.Remove(requester);
		// Fires only when the last requester leaves.
		if (s_pause_requests.Count == 0 && on_world_unpause_event != null)
			on_world_unpause_event();
	}
	public static void validate_disable_input_requests()
	{
		if (s_pause_requests.Count == 0)
			return;

		// The null pass runs first so the next line never reads gameObject on a destroyed
		// requester.
		s_pause_requests.RemoveAll(x => x == null);
		s_pause_requests.RemoveAll(x => !x.gameObject.activeInHierarchy);

		// Fires unpause only if pruning emptied a list that had entries.
		if (s_pause_requests.Count == 0 && on_world_unpause_event != null)
			on_world_unpause_event();
	}
	#endregion
	
	#region Debug
	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public void debug_save()
	{
		save();
	}
	#endregion

	#region Helpers
	void setup_network_required_plugins()
	{
		// Runs at most once per app run and only while connected; on_connected_listener and
		// on_date_set_listener retry it.
		if (m_network_required_plugins_setup || !NetworkStateManager.isConnected)
			return;

		if (!Application.isEditor)
		{
			try
			{
				AdSystem.request_profile(Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "GooglePlay");
			}
			catch (Exception) { }
		}

		// Creates an IAP manager only when none exists in the scene.
		if (Platforms.IsAmazon && FindObjectOfType<AmazonIAPManager>() == null)
		{
			GameObject iap = new GameObject();
			iap.AddComponent<AmazonIAPManager>();
		}

		GCTapjoy.Instance.setup();
		GCVideoAds.Instance.setup();
		SocialManager.Instance.setup();

		try
		{
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch (Exception) { }

		// The flag is set only after every step, so an exception in the unguarded setup calls
		// leaves it false and a later call retries.
		m_network_required_plugins_setup = true;
	}
	void setup_listeners()
	{
		LevelManager.on_level_setup_start_event += on_level_setup_start_listener;
		LevelManager.on_level_progression_event += on_level_progression_listener;
		LevelManager.on_level_quit_event += on_level_quit_listener;
		SaveSystem.on_load_game_state_finished_event += on_load_game_state_finished_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		PlayerResource.on_currency_premium_changed_event += on_currency_premium_changed_listener;
		NetworkStateManager.OnConnectedEvent += on_connected_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
	}
	
	void on_advertiser_id_obtained_listener(string id)
	{
		if (Application.isEditor)
			return;

		AppsFlyer.initialize(id);
	}
	void save()
	{
		// In this file saving is switched on only after a successful load, so defaults never
		// overwrite stored data before loading.
		if (!IsSavingEnabled || IsQuitting)
			return;

		SaveSystemDataAppVersion = AppInfo.Instance.Version;
		PlayerResourceManager.Instance.save();
		ProductManager.Instance.save();
		SocialManager.Instance.save();
		AdManager.Instance.save();
		SoundManager.Instance.save();

		SaveSystem.set_date(LOGIN_SAVE_KEY, m_login_date);
		// The extrapolated current date becomes the logout stamp, which the next login subtracts
		// to get TimeSinceLastLogin.
		SaveSystem.set_date(LOGOUT_SAVE_KEY, LastConfirmedDate);
		// Reading PlayTimeSeconds here also folds in time since its last query.
		SaveSystem.set_float(PLAY_TIME_SECONDS_SAVE_KEY, PlayTimeSeconds);
		SaveSystem.save_game_state("BoASave");
		System.GC.Collect();
	}

	void on_level_setup_start_listener()
	{
		save();
	}
	void on_level_progression_listener(int current_index, int delta)
	{
		save();
	}
	void on_level_quit_listener(LevelQuitSource source)
	{
		save();
	}
	void on_network_connected_listener(bool is_connected)
	{
		if (is_connected)
		{
			// Unsubscribes itself on the first connection, so each offline wait triggers
			// setup_date once.
			NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;
			setup_date();
		}
	}
	void on_application_resume_listener(bool is_new_session_on_return)
	{
		if (is_new_session_on_return)
		{
			// A new session clears the flag so a fresh network date must arrive.
			IsLoginDateSet = false;
			Session++;
		}

		setup_date();
	}
	void on_application_pause_listener(bool is_new_session_on_return)
	{
		NetworkStateManager.stop();
		save();
	}
	void on_application_quit_listener()
	{
		StopAllCoroutines();
		NetworkStateManager.stop();
		save();
	}
	void on_gpgp_social_authenticated_listener(bool success)
	{
		save();
	}
	void on_currency_premium_changed_listener(int amount, int delta, PlayerResourceSource source)
	{
		save();
	}
	void on_popup_show_listener(PopupBase popup)
	{
		if (popup is PopupQuitGame)
			save();
	}

	void setup_date()
	{
		// Offline: wait for a connection. Remove-then-add keeps a single subscription across
		// repeated calls, and the time since last login reads as zero meanwhile.
		if (!NetworkStateManager.isConnected)
		{
			NetworkStateManager.OnConnectedEvent -= on_network_connected_listener;
			NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
			TimeSinceLastLogin = new TimeSpan();
			return;
		}

		// Same remove-then-add guard, so one query produces one handled callback.
		NetworkStateManager.on_date_set_event -= on_date_set_listener;
		NetworkStateManager.on_date_set_event += on_date_set_listener;
		NetworkStateManager.query_network_date();
	}
	void setup_global_managers()
	{
		Camera = Camera.main;
		Statistics.on_setup();

		GameMetrics.Instance.setup();
		AdManager.Instance.setup();
		LevelManager.Instance.setup();
		KingdomManager.Instance.setup();
		PlayerResourceManager.Instance.setup();
		SoundManager.Instance.setup();
		ProductManager.Instance.setup();
		UIManager.Instance.setup();
	}
	void load_global_managers()
	{
		// Restores saved play time and resets its baseline to now.
		PlayTimeSeconds = SaveSystem.get_float(PLAY_TIME_SECONDS_SAVE_KEY);
		// Only before a network date has arrived; once one is set it takes precedence over the
		// saved logout date.
		if (!IsLoginDateSet)
			m_login_date = SaveSystem.get_date(LOGOUT_SAVE_KEY);

		SocialManager.Instance.load();
		PlayerResourceManager.Instance.load();
		SoundManager.Instance.load();
		ProductManager.Instance.load();
		AdManager.Instance.load();
	}

	void on_date_set_listener(DateTime date)
	{
		NetworkStateManager.on_date_set_event -= on_date_set_listener;
		setup_network_required_plugins();

		m_login_date = date;
		m_time_date_aqcuired = Time.time;
		// Example: saved logout 10:00 and network date 13:30 give 3 h 30 min.
		TimeSinceLastLogin = m_login_date.Subtract(SaveSystem.get_date(LOGOUT_SAVE_KEY, date));
		IsLoginDateSet = true;
		
		IAPHelper.process_sales();
		// The new-date check is deferred through GameHelper.wait_to_call rather than run inline.
		GameHelper.wait_to_call(this, check_for_new_date);
		if (on_login_event != null)
			on_login_event();
	}
	void check_for_new_date()
	{
		// Compared with the stored check-in date, so on_date_changed_event fires once per distinct
		// check-in date.
		DateTime check_in_date = LastConfirmedDate.convert_to_check_in_date();
		// Don't check for new date if they are on the same check-in date
		if (check_in_date == SaveSystem.get_date(LAST_CHECK_IN_DATE_SAVE_KEY))
			return;
		
		// Otherwise notify and save
		SaveSystem.set_date(LAST_CHECK_IN_DATE_SAVE_KEY, check_in_date);
		
		if (on_date_changed_event != null)
			on_date_changed_event();
	}

	void on_connected_listener(bool connected)
	{
		if (connected)
			setup_network_required_plugins();
	}
	void on_load_game_state_finished_listener(bool success)
	{
		// A failed load, or a save written by a newer app version, leaves saving disabled, so that
		// save data is not overwritten.
		if (!success || SaveSystemDataAppVersion > AppInfo.Instance.Version)
			return;

		load_global_managers();
		IsSavingEnabled = true;
	}
	void Start()
	{
		// Frame cap applies only outside the editor.
		if (!Application.isEditor)
			Application.targetFrameRate = 60;

		Input.multiTouchEnabled = false;

		// IsFirstSession is true when this increment yields 1.
		Session++;
		setup_date();
		// Managers are set up before load_global_managers fills them from saved data.
		setup_global_managers();
		setup_network_required_plugins();
		load_global_managers();
		setup_listeners();
		UIManager.Instance.show();

		GameHelper.wait_to_call(this, () => UnityEngine.Debug.Log("--- Game Initialized ---", this), 0f);
	}
	void Awake()
	{
		// Set in Awake so other components' Start methods can already reach Instance.
		MonoBehaviourSingleton<Main>.Instance = this;
	}
	#endregion
}
