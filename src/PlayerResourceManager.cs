/*
 * Keeps one PlayerResource per tracked type in a dictionary built in Awake, and passes every get,
 * add and remove through it; untracked types read as zero and ignore changes. load fills amounts
 * from SaveSystem with configured defaults, and save writes them back under per-type keys. setup
 * subscribes to logins so time spent away refills lives, while Update refills them with frame
 * time; both go through refill_lives and share one countdown that is also saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every player resource, saves and loads them, and refills lives over time up to
/// ABVariables.PLAYER_RESOURCE_LIVES_MAX: during play by frame time, and on each login by the time
/// since the last one.
/// </summary>
public class PlayerResourceManager : MonoBehaviourSingleton<PlayerResourceManager>
{
	#region Constants
	public const float LIFE_REFILL_SECONDS = 1800f;
	const string AMOUNT_SAVE_KEY = "PlayerResourceManager::{0}";
	const string LIFE_REFILL_SECONDS_SAVE_KEY = "PlayerResourceManager::LifeRefillSeconds";
	#endregion

	#region Events
	public static event Action on_player_resources_loaded_event;
	#endregion

	#region Editor Serialized Fields
	/// <summary>
	/// Highest amount held of a type; types not listed have no limit.
	/// </summary>
	[SerializeField]
	private PlayerResourceChangeData[] m_limits = new PlayerResourceChangeData[0];
	/// <summary>
	/// Amounts on the first load; lives start full.
	/// </summary>
	[SerializeField]
	private PlayerResourceChangeData[] m_starting_amounts = new PlayerResourceChangeData[0];
	#endregion

	#region Attributes
	private Dictionary<PlayerResourceType, PlayerResource> m_resources;
	/// <summary>
	/// Seconds left until the next life; carried over between calls and, through save and load,
	/// between sessions.
	/// </summary>
	private float m_life_refill_seconds = LIFE_REFILL_SECONDS;
	#endregion

	#region Unity Methods
	private void Awake()
	{
		Instance = this;

		m_resources = new Dictionary<PlayerResourceType, PlayerResource>();
		foreach (PlayerResourceType type in Enum.GetValues(typeof(PlayerResourceType)))
		{
			// Only types after Coins, other than PowerUpInvalid, are tracked.
			if (type > PlayerResourceType.Coins && type != PlayerResourceType.PowerUpInvalid)
			{
				PlayerResourceChangeData limit = Array.Find(m_limits, x => x.PlayerResourceType == type);
				// With no limit entry the cap is int.MaxValue.
				m_resources[type] = new PlayerResource(type, limit != null ? limit.ChangeAmount : int.MaxValue);
			}
		}
	}

	private void Update()
	{
		refill_lives(Time.deltaTime);
	}

	private void OnDestroy()
	{
		Main.on_login_event -= on_login_listener;
	}
	#endregion

	#region Public Methods
	public void setup()
	{
		Main.on_login_event += on_login_listener;
	}

	public int get_amount(PlayerResourceType type)
	{
		PlayerResource resource;
		// Unknown types read as 0, so has_amount with an amount of 0 or less is always true for
		// them.
		return m_resources.TryGetValue(type, out resource) ? resource.Amount : 0;
	}

	public bool has_amount(PlayerResourceType type, int amount)
	{
		return get_amount(type) >= amount;
	}

	public void add_amount(PlayerResourceType type, int amount, PlayerResourceSource source)
	{
		PlayerResource resource;
		if (m_resources.TryGetValue(type, out resource))
		{
			resource.add(amount, source);
		}
	}

	public void add_amount(PlayerResourceChangeData change, PlayerResourceSource source)
	{
		add_amount(change.PlayerResourceType, change.ChangeAmount, source);
	}

	/// <summary>
	/// False, and nothing is taken, when less is held than asked.
	/// </summary>
	public bool remove_amount(PlayerResourceType type, int amount, PlayerResourceSource source)
	{
		PlayerResource resource;
		// Short-circuits: an untracked type returns false without calling remove.
		return m_resources.TryGetValue(type, out resource) && resource.remove(amount, source);
	}

	public bool remove_amount(PlayerResourceChangeData change, PlayerResourceSource source)
	{
		return remove_amount(change.PlayerResourceType, change.ChangeAmount, source);
	}

	public bool is_amount_maxed(PlayerResourceType type)
	{
		PlayerResource resource;
		return m_resources.TryGetValue(type, out resource) && resource.IsMaxed;
	}

	public bool is_any_amount_maxed()
	{
		foreach (PlayerResource resource in m_resources.Values)
		{
			if (resource.IsMaxed)
			{
				return true;
			}
		}
		return false;
	}

	public void load()
	{
		foreach (KeyValuePair<PlayerResourceType, PlayerResource> pair in m_resources)
		{
			PlayerResourceChangeData start = Array.Find(m_starting_amounts, x => x.PlayerResourceType == pair.Key);
			int amount = start != null ? start.ChangeAmount : 0;
			if (pair.Key == PlayerResourceType.Lives)
			{
				// Lives ignore m_starting_amounts and default to the current maximum.
				amount = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
			}
			// The key holds the enum name, for example PlayerResourceManager::Lives; the computed
			// amount is the fallback passed to SaveSystem.
			pair.Value.Amount = SaveSystem.get_int(string.Format(AMOUNT_SAVE_KEY, pair.Key), amount);
		}
		m_life_refill_seconds = SaveSystem.get_float(LIFE_REFILL_SECONDS_SAVE_KEY, LIFE_REFILL_SECONDS);

		if (on_player_resources_loaded_event != null)
		{
			on_player_resources_loaded_event();
		}
	}

	public void save()
	{
		foreach (KeyValuePair<PlayerResourceType, PlayerResource> pair in m_resources)
		{
			SaveSystem.set_int(string.Format(AMOUNT_SAVE_KEY, pair.Key), pair.Value.Amount);
		}
		SaveSystem.set_float(LIFE_REFILL_SECONDS_SAVE_KEY, m_life_refill_seconds);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// A life comes back every LIFE_REFILL_SECONDS while fewer than the maximum are held; at the
	/// maximum the wait starts over.
	/// </summary>
	private void refill_lives(float seconds)
	{
		int max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
		int lives = get_amount(PlayerResourceType.Lives);
		int refilled = 0;

		m_life_refill_seconds -= seconds;
		// Example with max 5, 2 lives, 600 seconds left and 4000 passed: -3400 becomes -1600 and
		// then 200 as two lives come back; the loop stops once the countdown is positive or the
		// maximum would be reached.
		while (m_life_refill_seconds <= 0f && lives + refilled < max)
		{
			refilled++;
			m_life_refill_seconds += LIFE_REFILL_SECONDS;
		}

		// At or above the maximum the countdown is reset, so with 4 lives in the example above one
		// life returns and the next wait is a full 1800 seconds.
		if (lives + refilled >= max)
		{
			m_life_refill_seconds = LIFE_REFILL_SECONDS;
		}

		if (refilled > 0)
		{
			add_amount(PlayerResourceType.Lives, refilled, PlayerResourceSource.LifeRegen);
		}
	}
	#endregion

	#region Event Listeners
	private void on_login_listener()
	{
		// Clamped so a negative gap since the last login refills nothing and does not lengthen the
		// countdown.
		refill_lives(Mathf.Max(0f, (float)Main.TimeSinceLastLogin.TotalSeconds));
	}
	#endregion
}
