/*
 * Holds a timed lock on a level, with its unlock date and friends count saved under keys built
 * from a unique id. setup must run first, since every saved-value key depends on that id; it
 * stores a wait deadline once, then polls each second until the deadline passes. Paying the
 * premium price through unlock ends the wait at once, and both paths raise
 * on_level_lock_unlocked_event.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;

public class LevelLock : MonoBehaviour, IPoolResource
{
	public static event Action<LevelLock> on_level_lock_unlocked_event;

	#region Private Serialized Variables

		[SerializeField] private int m_price   = 0;
		[SerializeField] private int m_friends = 0;

	#endregion

	#region Private Variables

		private string m_unique_id;

	#endregion

	#region Accessors

		public int ResourceID
		{
			get; set;
		}

		public int Price
		{
			get { return m_price; }
		}

		public int FriendsNeeded
		{
			get
			{
				return SaveSystem.get_int(save_key_friends_needed, m_friends);
			}
			private set
			{
				SaveSystem.set_int(save_key_friends_needed, value);
			}
		}

		/// <summary>
		/// Never negative: an unlock date 90 seconds after the last confirmed date gives 90, and
		/// any past date gives 0.
		/// </summary>
		public float TimeRemainingSeconds
		{
			get
			{
				return Mathf.Max(0, (float)(DateUnlocked - Main.LastConfirmedDate).TotalSeconds);
			}
		}

		public DateTime DateUnlocked
		{
			get
			{
				// With no saved key this returns new DateTime(), the earliest date, so the lock
				// reads as already open.
				return SaveSystem.get_date(save_key_date_unlocked, new DateTime());
			}
			private set
			{
				SaveSystem.set_date(save_key_date_unlocked, value);
			}
		}

		string save_key_base
		{
			get { return string.Format("LevelLock[{0}]::", m_unique_id); }
		}

		string save_key_date_unlocked
		{
			get { return save_key_base + "TimeRemaining"; }
		}

		string save_key_friends_needed
		{
			get { return save_key_base + "FriendsNeeded"; }
		}
		
	#endregion

	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public void debug_reset(string unique_id)
	{
		m_unique_id = unique_id;
		// Deleting the keys makes setup write a fresh deadline instead of reusing the saved one.
		SaveSystem.delete_key(save_key_date_unlocked);
		SaveSystem.delete_key(save_key_friends_needed);

		setup(unique_id);
	}
	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public void debug_end_early(float seconds)
	{
		DateUnlocked = Main.LastConfirmedDate.AddSeconds(seconds);
	}

	public void setup(string unique_id)
	{
		// Stops any earlier poller so that a second setup does not leave two coroutines raising
		// the event.
		StopAllCoroutines();

		m_unique_id = unique_id;

		if (!SaveSystem.has_key(save_key_date_unlocked))
		{
			DateUnlocked = Main.LastConfirmedDate.AddSeconds(ABVariables.ROADBLOCK_TIME_TO_WAIT.Value);
		}

		StartCoroutine(poll_date_coroutine());
	}

	public void unlock()
	{
		// Unlocks only if the currency removal reports success. Polling is stopped first, so the
		// event is raised once, from here.
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.CurrencyPremium, Price, PlayerResourceSource.UnlockLevel))
		{
			StopAllCoroutines();

			DateUnlocked = Main.LastConfirmedDate;
			if (on_level_lock_unlocked_event != null)
				on_level_lock_unlocked_event(this);
		}
	}

	IEnumerator poll_date_coroutine()
	{
        while (DateUnlocked > Main.LastConfirmedDate)
		{
			yield return new WaitForSeconds(1f);
		}

		if (on_level_lock_unlocked_event != null)
			on_level_lock_unlocked_event(this);
    }
}
