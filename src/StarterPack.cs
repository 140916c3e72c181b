/*
 * Tracks an eight-hour starter-pack offer through one saved end date, held by a single static
 * instance. setup subscribes to login and purchase events; the first login runs init, which starts
 * the window unless an IAP was already bought, and any successful IAP purchase deletes the date.
 * is_active first clears an expired date, then compares the confirmed current date against the
 * end.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class StarterPack
{
	#region Save Keys
	const string DATE_END_SAVE_KEY = "StarterPack::DateEnd";
	#endregion

	#region Consts
	const int NUM_HOURS_ACTIVE = 8;
	#endregion

	#region Static Events
	public static event Action on_starter_pack_initialized_event = null;
	#endregion

	#region Static Readonly
	private static StarterPack s_instance = new StarterPack();
	#endregion

	#region Properties
	public static StarterPack Instance
	{
		get { return s_instance; }
	}
	
	public TimeSpan TimeRemaining
	{
		// Negative once the window has passed, or when no end date is stored.
		get { return End - Main.LastConfirmedDate; }
	}
	public DateTime End
	{
		// A missing key reads as default(DateTime), which no confirmed date precedes, so the offer
		// counts as inactive.
		get { return SaveSystem.get_date(DATE_END_SAVE_KEY, default(DateTime)); }
		private set { SaveSystem.set_date(DATE_END_SAVE_KEY, value); }
	}
	#endregion

	public bool is_active()
	{
		check_for_end();
		return Main.LastConfirmedDate < End;
	}

	#region Helpers
	public void setup()
	{
		Main.on_login_event += on_main_login_listener;
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
	}

	/// <summary>
	/// The Conditional attributes drop calls to these methods unless DEBUG or UNITY_EDITOR is
	/// defined.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public void debug_start_early()
	{
		End = Main.LastConfirmedDate.AddHours(NUM_HOURS_ACTIVE);

		// Remove-then-add keeps one subscription even if the listener is still attached.
		IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
		
		if (on_starter_pack_initialized_event != null)
		{
			on_starter_pack_initialized_event();
		}
	}
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public void debug_end_early(float seconds)
	{
		End = Main.LastConfirmedDate.AddSeconds(seconds);
	}

	private void init()
	{
		if (ProductManager.Instance.HasPurchasedProductIAP)
		{
			SaveSystem.delete_key(DATE_END_SAVE_KEY);
			return;
		}
		
		check_for_end();
		
		// Runs after check_for_end, so an expired date is cleared first and a fresh window begins.
		if (!SaveSystem.has_key(DATE_END_SAVE_KEY))
		{
			End = Main.LastConfirmedDate.AddHours(NUM_HOURS_ACTIVE);
		}
		
		if (on_starter_pack_initialized_event != null)
		{
			on_starter_pack_initialized_event();
		}
	}

	private void check_for_end()
	{
		// The default check skips an absent date.
		if (End > default(DateTime) && End < Main.LastConfirmedDate)
		{
			SaveSystem.delete_key(DATE_END_SAVE_KEY);
		}
	}
	#endregion

	#region Event Listeners
	private void on_main_login_listener()
	{
		// Unsubscribes first, so init runs only on the first login.
		Main.on_login_event -= on_main_login_listener;
		init();
	}
	private void on_purchase_successful_listener(IAPOffer offer)
	{
		IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
		SaveSystem.delete_key(DATE_END_SAVE_KEY);
	}
	#endregion
}
